using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using RenveDex.Audio;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using RenveDex.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RenveDex.Tests
{
    /// <summary>
    /// The meeting tests' data: me (Ann, id 5, an unpaid account) in meeting 70, whose call 80 holds my
    /// participation 31 (present) and Bob's 32 (invited).
    /// </summary>
    public abstract class MeetingTestBase : AppTest
    {
        // An unpaid account: role permissions on, the paywall settings of a free account, no paid features.
        protected const string MeJson = "{'id':5,'email':'ann@example.com','full_name':'Ann Lee','display_name':'Ann','registered?':true," +
            "'bridge_passcode':'1234567890','meeting_join_url':'http://127.0.0.1/j/1234567890','toll_dialin':'+1 555 0100','vanity_name':'ann','features':[]," +
            "'permissions':{'enable_attachments':true,'enable_contacts':true,'enable_hyperlinks':true,'enable_messaging':true,'enable_screen_sharing':true,'enable_start_meeting':true,'enable_video_sharing':true}," +
            "'paywall_settings':{'disable_install_plugin':true,'disable_schedule_meeting':true,'disable_vanity_url':true}}";

        /// <summary>
        /// Bob's attendance prefers the U.K. number, and only the U.S. dial-in has a toll-free
        /// number. The dial-in tests rely on both, and on participation 31 being mine (profile 5)
        /// and carrying the passcode.
        /// </summary>
        protected const string MeetingJson = "{'id':70,'channel':'meeting-70','klass':'AdHocMeeting','bridge_locked?':false,'lock_version':3,'summary':'Ann, Bob'," +
            "'passcode':'5550001111','meeting_id_for_display':'5550001111','organizer':{'id':5},'attendees':[{'id':5},{'id':6,'full_name':'Bob Ray'}]," +
            "'attendances':[{'profile_id':6,'preferred_dialin':'+44 20 7946 0000'}],'international_dialin_info_url':'http://127.0.0.1/intl'," +
            "'dialins':[{'country_code':'gb','display_country_name':'United Kingdom','toll_number':'+44 20 7946 0000'},{'country_code':'us','display_country_name':'United States','toll_number':'+1 555 0100','toll_free_number':'+1 800 555 0100'}]," +
            "'call':{'id':80,'channel':'call-80','participations':[{'id':31,'status':'present','passcode':'5550001111','profile':{'id':5}},{'id':32,'status':'invited','profile':{'id':6,'full_name':'Bob Ray'}}]}}";

        /// <summary>JSON written with single quotes.</summary>
        protected static string J(string json)
        {
            // Every single quote becomes a double quote, so JSON passed through here can't hold an
            // apostrophe in a value.
            return json.Replace('\'', '"');
        }

        /// <summary>Asserts a request body is the JSON expected (written with single quotes), whatever its keys' order.</summary>
        protected static void AssertJson(string expected, string body)
        {
            // Both sides are parsed and compared as trees, so key order and spacing don't matter,
            // but array order and value types do. An empty body fails to parse, so bodiless
            // actions must still send "{}". The body is the failure message, to show what went
            // out.
            Assert.True(JToken.DeepEquals(JToken.Parse(J(expected)), JToken.Parse(body)), body);
        }

        /// <summary>A model as the program reads it from the server.</summary>
        protected static T Wire<T>(string json)
        {
            // This goes through the program's own serializer, so keys like 'registered?' and
            // 'noisy?' map as they do for real responses.
            return EvmevoSerialization.Instance.FromWire<T>(J(json));
        }

        protected static Meeting NewMeeting()
        {
            return Wire<Meeting>(MeetingJson);
        }

        /// <summary>Signs me in with the session the server hands out (json: my profile).</summary>
        protected Profile SignIn(string json = MeJson)
        {
            // The profile set here is the current user that IsCurrentUser and the per-profile
            // lookups compare against.
            UserManager.Instance.Session = new Session { Profile = Wire<Profile>(json) };
            return UserManager.Instance.GetUser();
        }

        /// <summary>
        /// Signs me in with my device as the sign-in leaves them, and takes the push handles as the main window does.
        /// (UserManager keeps the device in a private field.)
        /// </summary>
        protected void SignInWithDevice()
        {
            var device = Wire<WindowsDevice>("{'id':9,'device_token':'dt','channel':'device-9'}");
            device.Profile = SignIn();
            // The field is private, so it is set by name. If the field is renamed, GetField
            // returns null and SetValue throws here.
            typeof(UserManager).GetField("_currentDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UserManager.Instance, device);
            // The answer is registered before AccquireHandles runs. Waiting for the request
            // ensures the handles are taken before any test pushes on device-9.
            Server.Respond("POST", "/profiles/5/windows_devices/9/available", 200, "{}");
            UserManager.Instance.AccquireHandles();
            Server.WaitFor("POST", "/profiles/5/windows_devices/9/available");
        }

        /// <summary>Runs a model call and waits for its answer; returns the error, if any.</summary>
        protected static IEvmevoRepositoryError Await(Action<Action, Action<IEvmevoRepositoryError>> call)
        {
            bool done = false;
            IEvmevoRepositoryError error = null;
            // The error is stored before done is set, so the waiting side sees it. A null result
            // means the success callback ran.
            call(() => done = true, e => { error = e; done = true; });
            Wait.Until(() => done);
            return error;
        }
    }

    public class MeetingTests : MeetingTestBase
    {
        // The meeting window's participant list: the meeting's people, then the roster pushed on the call's channel.
        [Fact]
        public void TheParticipantListFollowsTheRosterPushedOnTheCall()
        {
            SignIn();
            var meeting = NewMeeting();
            Roster roster = null;
            // The handler is added before the push; a roster pushed earlier would not be seen.
            meeting.Call.AddCreateUpdateAction<Roster>(r => roster = r);

            Assert.True(meeting.IsMultipersonOrScheduled);
            Assert.Equal(31, meeting.ParticipationForCurrentUser.Id);
            Assert.True(meeting.Organizer.IsCurrentUser);
            // Cy (participation 34, profile 7) is in neither the attendees nor the participations
            // of the meeting JSON. Only this roster brings him in.
            Push.Push("call-80", "update", "Roster", J("{'revision':2,'participants':[" +
                "{'id':31,'participant_id':5,'participant_type':'Profile','full_name':'Ann Lee','status':'present'}," +
                "{'id':32,'participant_id':6,'participant_type':'Profile','full_name':'Bob Ray','status':'running_late'}," +
                "{'id':34,'participant_id':7,'participant_type':'Profile','full_name':'Cy Dee','status':'declined','messaging?':true}]}"));

            Assert.Equal(2, roster.Revision);
            // The push only hands the roster over. Assigning it to the call is what replaces
            // CallParticipations, in the roster's order.
            meeting.Call.Roster = roster;
            Assert.Equal(new[] { CallParticipationStatus.present, CallParticipationStatus.running_late, CallParticipationStatus.declined },
                meeting.Call.CallParticipations.Select(p => p.Status).ToArray());
            // After the roster replaces the list, my participation is still found by profile 5.
            Assert.Equal(31, meeting.ParticipationForCurrentUser.Id);
            var cy = meeting.GetParticipationForProfile(new Profile { Id = 7 }).Profile;
            Assert.Equal("Cy Dee", cy.FullName);
            Assert.True(cy.IsRegistered);
        }

        // Muting a participant goes to his participation, "mute all" to the call; a mute by another shows who did it.
        [Fact]
        public void MutingAParticipantOrEveryoneReachesTheServer()
        {
            SignIn();
            var meeting = NewMeeting();
            Server.Respond("POST", "/call_participation/32/mute", 200, "{}")
                  .Respond("POST", "/calls/80/mute_others", 200, "{}");

            // Participations[1] is Bob's, participation 32.
            Assert.Null(Await((ok, err) => meeting.Call.Participations[1].SendMuteToServer(ok, err)));
            Assert.Null(Await((ok, err) => meeting.Call.SendMuteAll(ok, err)));
            Server.WaitFor("POST", "/call_participation/32/mute");
            Server.WaitFor("POST", "/calls/80/mute_others");

            Call pushed = null;
            meeting.Call.AddUpdateAction(c => pushed = c);
            Push.Push("call-80", "update", "Call", J("{'id':80,'participations':[{'id':31,'status':'present','pots?':false,'profile':{'id':5},'muter':{'id':6,'full_name':'Bob Ray'}}]}"));
            // The pushed call replaces the meeting's call, so the muter is read from the pushed
            // participation.
            meeting.Call = pushed;
            var muter = meeting.ParticipationForCurrentUser.Muter;
            Assert.Equal("Bob Ray", muter.FullName);
            Assert.False(muter.IsCurrentUser);
        }

        // Host controls: recording starts (and its push is told), the meeting locks, Event Mode saves the settings and mutes on join.
        [Fact]
        public void HostControlsReachTheServerAndTheirResultsComeBack()
        {
            SignIn();
            var meeting = NewMeeting();
            Server.Respond("POST", "/calls/80/start_recording", 200, "{}")
                  .Respond("PUT", "/meetings/70/lock", 200, "{}")
                  .Respond("POST", "/meetings/70/settings", 200, J("{'id':70,'disable_record_meeting':true,'disable_remote_mute':true,'disable_attendee_unmute':false}"))
                  .Respond("POST", "/calls/80/enable_mute_on_join", 200, "{}");
            RecordingEvent recording = null;
            meeting.AddCreateUpdateAction<RecordingEvent>(e => recording = e);

            Assert.Null(Await((ok, err) => EvmevoRepository<StartRecording>.Instance.Create(new StartRecording { Call = meeting.Call }, r => ok(), err)));
            // The push goes on the meeting's channel, not the call's. Action 1 must read back as
            // STARTED.
            Push.Push("meeting-70", "create", "RecordingEvent", J("{'call_id':80,'action':1,'performed_by_id':5}"));
            Assert.Equal(RecordingActions.STARTED, recording.Action);
            Assert.Equal(meeting.Call.Id, recording.CallId);

            Assert.Null(Await((ok, err) => meeting.Lock(true, ok, err)));

            MeetingSettings saved = null;
            Assert.Null(Await((ok, err) => EvmevoRepository<MeetingSettings>.Instance.Create(
                new MeetingSettings { Meeting = meeting, DisableRecordMeeting = true, DisableRemoteMute = true, DisableAttendeeUnmute = meeting.DisableAttendeeUnmute },
                s => { saved = s; ok(); }, err)));
            // The flags are read from the meeting in the server's answer, not from the object
            // sent.
            Assert.True(saved.Meeting.DisableRecordMeeting && saved.Meeting.DisableRemoteMute);
            Assert.Null(Await((ok, err) => EvmevoRepository<EnableMuteOnJoin>.Instance.Create(new EnableMuteOnJoin { Call = meeting.Call }, r => ok(), err)));
            Assert.Contains("\"disable_record_meeting\":true", Server.WaitFor("POST", "/meetings/70/settings").Body);
        }

        // Add a caller to the meeting; add presenters chosen among the call's non-speakers.
        [Fact]
        public void AddingACallerAndPresenters()
        {
            SignIn();
            var meeting = NewMeeting();
            Server.Respond("POST", "/meetings/70/attendances", 201, J("{'id':40,'profile_id':7}"))
                  .Respond("GET", "/calls/80/non_speakers", 200, J("[{'id':32,'profile':{'id':6}},{'id':34,'profile':{'id':7}}]"))
                  .Respond("POST", "/calls/80/add_speakers", 200, "{}");

            Assert.Null(Await((ok, err) => EvmevoRepository<MeetingAddCallerAction>.Instance.Create(
                new MeetingAddCallerAction { Meeting = meeting, Profile = new Profile { Id = 7 } }, a => ok(), err)));
            AssertJson("{'attendance':{'profile_id':7}}", Server.WaitFor("POST", "/meetings/70/attendances").Body);

            IList<CallNonSpeakers> nonSpeakers = null;
            Assert.Null(Await((ok, err) => EvmevoRepository<CallNonSpeakers>.Instance.Load(new CallNonSpeakers { Call = meeting.Call }, null, l => { nonSpeakers = l; ok(); }, err)));
            var chosen = new[] { new Profile { Id = 7 } };
            // Chosen profiles map to participation ids through the non-speakers list; profile 7
            // gives participation 34. First throws if a chosen profile is not a non-speaker.
            var ids = chosen.Select(p => nonSpeakers.First(n => n.Profile.Id == p.Id).Id).ToList();
            Assert.Null(Await((ok, err) => EvmevoRepository<CallAddSpeakers>.Instance.Create(new CallAddSpeakers { Call = meeting.Call, ParticipationIds = ids }, a => ok(), err)));
            AssertJson("{'participation_ids':[34]}", Server.WaitFor("POST", "/calls/80/add_speakers").Body);
        }

        // The meeting's dial-in numbers and PINs, and sending the dial-in info to a participant.
        [Fact]
        public void DialInInfoOfTheMeetingAndSendingIt()
        {
            SignIn();
            var meeting = NewMeeting();
            var bob = new Profile { Id = 6 };
            Server.Respond("POST", "/meetings/70/passcode_reminders", 201, "{}");

            // The default is the U.S. dial-in even though the U.K. one comes first in the list.
            Assert.Equal("+1 555 0100", meeting.DefaultDialInNumber);
            Assert.Equal("+1 800 555 0100", meeting.DefaultDialIn.TollFreeNumber);
            Assert.True(meeting.HasPremiumPotsEnabled);
            Assert.Equal("+44 20 7946 0000", meeting.GetDialInForProfile(bob));
            Assert.Equal("+1 555 0100", meeting.GetDialInForProfile(UserManager.Instance.GetUser()));
            Assert.Equal("5550001111", meeting.GetPasscodeForProfile(UserManager.Instance.GetUser()));
            // Ten digits are grouped four, two, four: "5550001111" gives "5550 00 1111".
            Assert.Equal("5550 00 1111", MeetingPinHelper.GetFormattedPIN(meeting.MeetingIdForDisplay));

            new PasscodeReminder { Meeting = meeting, Profile = bob }.Create();
            AssertJson("{'passcode_reminder':{'profile_id':6}}", Server.WaitFor("POST", "/meetings/70/passcode_reminders").Body);
        }

        // Ending the meeting; when another ends it the push names him, and the call feedback carries the call and its rating.
        [Fact]
        public void EndingTheMeetingAndLeavingFeedback()
        {
            SignIn();
            var meeting = NewMeeting();
            Server.Respond("POST", "/meetings/70/end", 200, "{}")
                  .Respond("POST", "/feedbacks", 201, "{}");
            Meeting ended = null;
            meeting.AddUpdateAction(m => ended = m);

            Meeting endedByMe = null;
            // End hands back the same meeting instance, not a copy read from the answer.
            meeting.End(m => endedByMe = m, null);
            Wait.Until(() => endedByMe != null);
            Assert.Same(meeting, endedByMe);
            Server.WaitFor("POST", "/meetings/70/end");

            // lock_version 4 against the meeting's 3 is what makes the pushed meeting newer.
            Push.Push("meeting-70", "update", "Meeting", J("{'id':70,'lock_version':4,'ended_at':'2024-05-01T10:00:00Z','ender':{'id':6,'display_name':'Bob'}}"));
            Assert.True(ended.IsNewerThan(meeting) && ended.EndedAt.HasValue);
            Assert.False(ended.Ender.IsCurrentUser);
            Assert.Equal("Bob", ended.EnderDisplayName);

            FeedbackHelper.SendFeedBack("Clear audio", false, "80", "5");
            // The body is form-encoded. It is decoded first so the brackets and the space in the
            // comment match.
            var feedback = WebUtility.UrlDecode(Server.WaitFor("POST", "/feedbacks").Body);
            Assert.Contains("feedback[call_id]=80", feedback);
            Assert.Contains("feedback[call_rating]=5", feedback);
            Assert.Contains("feedback[comments]=Clear audio", feedback);
        }

        // Computer audio starts once, with the saved devices that are still there (else the system's), and stops on leaving.
        [Fact]
        public void TheAudioSessionStartsWithTheAvailableDevicesAndStops()
        {
            var manager = new AudioSessionManager();
            var session = new AudioSessionStandIn();
            manager.SetMockSession(session);
            // "unplugged" is not among the devices the session reports, so it must be dropped.
            // "hs-out" is there and must be kept.
            var info = new AudioSessionInfo { callId = 80, host = "127.0.0.1", port = 5000, mic_device_id = "unplugged", spk_device_id = "hs-out" };
            bool started = false;
            AudioClient.audio_client_session_failure_code? failure = null;

            manager.StartSession(5, info, e => { }, v => { }, q => { }, () => started = true, (code, m) => failure = code, null, null);
            // The session calls ok at once, so no wait is needed before checking.
            Assert.True(started);
            Assert.Same(session, manager.CurrentSession);
            Assert.Null(session.Started.mic_device_id);
            Assert.Equal("hs-out", session.Started.spk_device_id);

            manager.StartSession(5, info, e => { }, v => { }, q => { }, () => { }, (code, m) => failure = code, null, null);
            // A second start while a session is current fails with BAD_STATE instead of starting
            // again.
            Assert.Equal(AudioClient.audio_client_session_failure_code.BAD_STATE, failure);

            bool stopped = false;
            manager.StopSession(() => stopped = true, e => { });
            Assert.True(stopped);
            // Stopping must clear the current session, so the next start isn't refused.
            Assert.Null(manager.CurrentSession);
        }

        // Video and screen share can't run here: VideoClient and ScreenClient need MediaClient.dll and
        // ScreenClient.dll, and their view models (VideoClientViewModel, VideoImageViewModel, ScreenClientViewModel,
        // PresenterControlsViewModel) and RosterViewModel have WPF-typed fields. Their permission checks are in PermissionTests.

        /// <summary>The native audio client's place: it has a headset output and nothing else.</summary>
        private class AudioSessionStandIn : IAudioSession
        {
            /// <summary>
            /// Keeps the info the manager passed on, so the test can see which device ids survived.
            /// </summary>
            public AudioSessionInfo Started;
            public bool Muted { get; set; }

            public AudioDevice[] GetAudioDevices()
            {
                // One output and no input, so no saved microphone can be found.
                return new[] { new AudioDevice("Headset", "hs-out", AudioDevice.deviceType.AUDIO_OUTPUT) };
            }

            public void StartSession(long currentUserId, AudioSessionInfo sess, Action ok, Action<AudioClient.audio_client_session_failure_code, string> error)
            {
                Started = sess;
                ok();
            }

            public void StopSession(Action ok, Action<string> error) { ok(); }
            public void PlayAudioCue(AudioCue cueId, bool loop = false) { }
            public void StopAudioCue(AudioCue cueId) { }
        }
    }
}
