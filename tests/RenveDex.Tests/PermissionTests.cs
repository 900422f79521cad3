/*
 * Checks how the signed-in account's role permissions and paywall settings gate features, how the
 * server's refusals are sorted into error kinds, which request each meeting-window action sends,
 * and how archived calls and ticked dial-ins are kept. Most tests sign in through
 * MeetingTestBase.SignIn, which parses MeJson or an edited copy of it, and build meeting 70 with
 * call 80 through NewMeeting. A canned answer is set with Server.Respond before the model call is
 * made. The asynchronous request is then awaited with Await, Server.WaitFor or Wait.Until before
 * anything is asserted.
 */
using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    public class PermissionTests : MeetingTestBase
    {
        // Rule: each role permission of the account gates its own feature (PermissionEnum); an account sent without permissions has them all.
        [Theory]
        [InlineData(PermissionEnum.Attachments, "enable_attachments")]
        [InlineData(PermissionEnum.Contacts, "enable_contacts")]
        [InlineData(PermissionEnum.Hyperlinks, "enable_hyperlinks")]
        [InlineData(PermissionEnum.Messaging, "enable_messaging")]
        [InlineData(PermissionEnum.ScreenSharing, "enable_screen_sharing")]
        [InlineData(PermissionEnum.StartMeeting, "enable_start_meeting")]
        [InlineData(PermissionEnum.VideoSharing, "enable_video_sharing")]
        public void ARolePermissionTurnedOffDisablesOnlyItsFeature(PermissionEnum permission, string key)
        {
            // Only the one key is flipped: for "enable_messaging", the text
            // 'enable_messaging':true becomes 'enable_messaging':false, and the other six keys in
            // MeJson stay true.
            var me = SignIn(MeJson.Replace("'" + key + "':true", "'" + key + "':false"));

            // Walking every PermissionEnum member checks both halves of the rule: the flipped
            // permission reads disabled, and each other member reads enabled.
            foreach (PermissionEnum p in typeof(PermissionEnum).GetEnumValues())
            {
                Assert.Equal(p != permission, me.IsPermissionEnabled(p));
            }
            // A profile whose JSON has no permissions object reports the permission as enabled.
            Assert.True(Wire<Profile>("{'id':5}").IsPermissionEnabled(permission));
        }

        // Rule: the paywall settings of an unpaid account disable their Pro features; a paid account's (or none) leave them on.
        [Theory]
        [InlineData(PaywallSettingEnum.InstallPlugin, "disable_install_plugin")]
        [InlineData(PaywallSettingEnum.ScheduleMeeting, "disable_schedule_meeting")]
        [InlineData(PaywallSettingEnum.VanityUrl, "disable_vanity_url")]
        public void APaywallSettingDisablesOnlyItsFeature(PaywallSettingEnum setting, string key)
        {
            var unpaid = SignIn();
            // MeJson sends all three disable_* keys as true, so the unpaid account has every
            // inline setting disabled.
            Assert.True(unpaid.IsPaywallSettingDisabled(setting));

            // Only one paywall key is sent. The loop below expects just that setting to be
            // disabled, and the two keys that are absent to read as not disabled.
            var partly = Wire<Profile>("{'id':5,'paywall_settings':{'" + key + "':true}}");
            foreach (PaywallSettingEnum s in typeof(PaywallSettingEnum).GetEnumValues())
            {
                Assert.Equal(s == setting, partly.IsPaywallSettingDisabled(s));
            }
            // With no paywall_settings at all, nothing is disabled.
            Assert.False(Wire<Profile>("{'id':5}").IsPaywallSettingDisabled(setting));
        }

        // Rule: an upgrade pushed on my device channel (ProfileSettingsUpdate) lifts the paywall at once.
        [Fact]
        public void APaywallUpdatePushedOnMyDeviceLiftsThePaywall()
        {
            // The signed-in device has channel device-9, and its handles are taken here, so the
            // push below reaches this account's profile.
            SignInWithDevice();
            Assert.True(UserManager.Instance.GetUser().IsPaywallSettingDisabled(PaywallSettingEnum.ScheduleMeeting));

            // The pushed ProfileSettingsUpdate turns all three disable_* flags to false.
            Push.Push("device-9", "create", "ProfileSettingsUpdate", J("{'paywall_settings':{'disable_install_plugin':false,'disable_schedule_meeting':false,'disable_vanity_url':false}}"));

            // The profile returned by GetUser and the profile on GetDevice are both checked, each
            // for a different setting.
            Assert.False(UserManager.Instance.GetUser().IsPaywallSettingDisabled(PaywallSettingEnum.ScheduleMeeting));
            Assert.False(UserManager.Instance.GetDevice().Profile.IsPaywallSettingDisabled(PaywallSettingEnum.VanityUrl));
        }

        // Rule: the server's refusals reach the meeting code told apart: the paywall (10001/10002 on attendees), the role
        // permissions (8001/8002/8003 on permissions) and the personalized link's (9101-9104); only with 422 and the right key.
        [Theory]
        [InlineData(422, 10001, "attendees", "paywall")]
        [InlineData(422, 10002, "attendees", "paywall for host")]
        [InlineData(422, 8001, "permissions", "role")]
        [InlineData(422, 8002, "permissions", "recipient role")]
        [InlineData(422, 8003, "permissions", "attachments")]
        [InlineData(422, 9101, "display_vanity_name", "link too short")]
        [InlineData(422, 9102, "display_vanity_name", "link syntax")]
        [InlineData(422, 9103, "display_vanity_name", "link taken")]
        [InlineData(422, 9104, "display_vanity_name", "link bridge disabled")]
        [InlineData(422, 10001, "permissions", null)]
        [InlineData(422, 8001, "attendees", null)]
        [InlineData(403, 10001, "attendees", null)]
        public void ServerRefusalsAreToldApart(int status, int code, string key, string expected)
        {
            // Maps each expected label to its classifier. The assertion collects the labels whose
            // classifier holds, so either exactly the expected one matches or, when expected is
            // null, none does.
            var tests = new Dictionary<string, System.Func<IEvmevoRepositoryError, bool>>
            {
                { "paywall", e => e.IsPaywallDisabledError() },
                { "paywall for host", e => e.IsPaywallDisabledForHostError() },
                { "role", e => e.IsRolePermissionDisabled() },
                { "recipient role", e => e.IsRecipientRolePermissionDisabled() },
                { "attachments", e => e.IsAttachmentPermissionDisabled() },
                { "link too short", VanityName.IsVanityNameTooShortError },
                { "link syntax", VanityName.IsVanityNameInvalidSyntaxError },
                { "link taken", VanityName.IsVanityNameTakenEror },
                { "link bridge disabled", VanityName.IsVanityNameConferenceBridgeDisabledError },
            };
            SignIn();
            // After J the answer reads, for example, {"errors":{"attendees":[{"code":10001}]}},
            // and it is sent with the case's HTTP status.
            Server.Respond("POST", "/ad_hoc_meetings", status, J("{'errors':{'" + key + "':[{'code':" + code + "}]}}"));

            // Creating an ad-hoc meeting with Bob (id 6) as attendee posts to /ad_hoc_meetings and
            // receives the canned refusal.
            var error = Await((ok, err) => new AdHocMeeting { Attendees = new List<Profile> { new Profile { Id = 6 } } }.Create(m => ok(), err));

            // The error's Code carries the HTTP status, 422 or 403 here.
            Assert.Equal(status, error.Code);
            // Worked case: 403 with code 10001 under attendees makes no classifier hold, so the
            // result is an empty array. A matching code under the wrong key, such as 10001 under
            // permissions, also gives none.
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, tests.Where(t => t.Value(error)).Select(t => t.Key).ToArray());
        }

        // Rule: the meeting window's actions on the call, the meeting and the participations: verb, URL and body.
        [Theory]
        [InlineData("mute", "POST", "/call_participation/32/mute", "{}")]
        [InlineData("mute all", "POST", "/calls/80/mute_others", "{}")]
        [InlineData("decline", "POST", "/call_participation/31/decline", "{}")]
        [InlineData("running late", "POST", "/call_participation/31/running_late_actions", "{'running_late_action':{'seconds':600}}")]
        [InlineData("end", "POST", "/meetings/70/end", "{}")]
        [InlineData("lock", "PUT", "/meetings/70/lock", "{}")]
        [InlineData("unlock", "PUT", "/meetings/70/unlock", "{}")]
        [InlineData("start recording", "POST", "/calls/80/start_recording", "{}")]
        [InlineData("stop recording", "POST", "/calls/80/stop_recording", "{}")]
        [InlineData("mute on join", "POST", "/calls/80/enable_mute_on_join", "{}")]
        [InlineData("no mute on join", "POST", "/calls/80/disable_mute_on_join", "{}")]
        [InlineData("attendee unmute off", "POST", "/meetings/70/settings", "{'settings':{'disable_attendee_unmute':true,'disable_record_meeting':false,'disable_remote_mute':false}}")]
        [InlineData("add speakers", "POST", "/calls/80/add_speakers", "{'participation_ids':[32]}")]
        [InlineData("remove speakers", "POST", "/calls/80/remove_speakers", "{'participation_ids':[32]}")]
        [InlineData("add caller", "POST", "/meetings/70/attendances", "{'attendance':{'profile_id':6}}")]
        [InlineData("dial-in info", "POST", "/meetings/70/passcode_reminders", "{'passcode_reminder':{'profile_id':6}}")]
        public void MeetingActionsSendTheirRequest(string action, string verb, string path, string body)
        {
            SignIn();
            var meeting = NewMeeting();
            var call = meeting.Call;
            // Participation 32 is Bob's, invited in MeetingJson; the speaker cases send his id,
            // 32.
            var bob = call.Participations[1];
            var speakers = new List<long?> { bob.Id };
            // Only the case's own verb and path get an answer; WaitFor below then reads the body
            // that was sent there.
            Server.Respond(verb, path, 200, "{}");

            // Each label triggers one model call. Most calls pass no callbacks or empty ones, so
            // the outcome is checked only through the request the server recorded.
            switch (action)
            {
                case "mute": bob.SendMuteToServer(); break;
                case "mute all": call.SendMuteAll(); break;
                case "decline": call.SendDeclineToServer(); break;
                // The 600 seconds become the body's running_late_action.seconds.
                case "running late": call.SendRunningLate(600); break;
                case "end": meeting.End(null, null); break;
                case "lock": meeting.Lock(true); break;
                case "unlock": meeting.Lock(false); break;
                case "start recording": EvmevoRepository<StartRecording>.Instance.Create(new StartRecording { Call = call }, r => { }, e => { }); break;
                case "stop recording": EvmevoRepository<StopRecording>.Instance.Create(new StopRecording { Call = call }, r => { }, e => { }); break;
                case "mute on join": EvmevoRepository<EnableMuteOnJoin>.Instance.Create(new EnableMuteOnJoin { Call = call }, r => { }, e => { }); break;
                case "no mute on join": EvmevoRepository<DisableMuteOnJoin>.Instance.Create(new DisableMuteOnJoin { Call = call }, r => { }, e => { }); break;
                // The settings request carries all three flags, so the meeting's own values for
                // the other two are copied in. MeetingJson sets neither of them, and the expected
                // body has both as false.
                case "attendee unmute off":
                    EvmevoRepository<MeetingSettings>.Instance.Create(new MeetingSettings { Meeting = meeting, DisableAttendeeUnmute = true,
                        DisableRecordMeeting = meeting.DisableRecordMeeting, DisableRemoteMute = meeting.DisableRemoteMute }, r => { }, e => { });
                    break;
                case "add speakers": EvmevoRepository<CallAddSpeakers>.Instance.Create(new CallAddSpeakers { Call = call, ParticipationIds = speakers }, r => { }, e => { }); break;
                case "remove speakers": EvmevoRepository<CallRemoveSpeakers>.Instance.Create(new CallRemoveSpeakers { Call = call, ParticipationIds = speakers }, r => { }, e => { }); break;
                // Adding Bob as caller posts his profile id, 6, as attendance.profile_id.
                case "add caller": EvmevoRepository<MeetingAddCallerAction>.Instance.Create(new MeetingAddCallerAction { Meeting = meeting, Profile = bob.Profile }, r => { }, e => { }); break;
                case "dial-in info": new PasscodeReminder { Meeting = meeting, Profile = bob.Profile }.Create(); break;
            }

            // AssertJson compares parsed JSON, so the order of the body's keys doesn't matter.
            AssertJson(body, Server.WaitFor(verb, path).Body);
        }

        // Rule: a participant already muted isn't muted again (the mute of an unmuted one shows what would be sent).
        [Fact]
        public void AMutedParticipantIsNotMutedAgain()
        {
            SignIn();
            var call = NewMeeting().Call;
            var me = call.Participations[0];
            var bob = call.Participations[1];
            // The wildcard path answers any request under /call_participation/.
            Server.Respond("POST", "/call_participation/*", 200, "{}");
            // My participation (31) gets Volume -1, and the test then expects no mute request to
            // be sent for it.
            me.Volume = -1;
            bool answered = false;

            // Both callbacks set the same flag, so the wait ends at the first answer.
            me.SendMuteToServer(() => answered = true);
            bob.SendMuteToServer(() => answered = true);
            Wait.Until(() => answered);

            // Server.Requests lists the requests received; only Bob's mute may appear in it.
            Assert.Equal(new[] { "/call_participation/32/mute" }, Server.Requests.Select(r => r.Path).ToArray());
        }

        // Rule: a lock (or an end) the server refuses is handed back to the meeting window, which reverts the lock button.
        [Fact]
        public void ALockOrEndTheServerRefusesIsHandedBack()
        {
            SignIn();
            var meeting = NewMeeting();
            // The lock is refused with 422 and code 6002 under meeting; the end is refused with
            // 403 and an empty body.
            Server.Respond("PUT", "/meetings/70/lock", 422, J("{'errors':{'meeting':[{'code':6002}]}}"))
                  .Respond("POST", "/meetings/70/end", 403, "{}");

            var lockError = Await((ok, err) => meeting.Lock(true, ok, err));
            var endError = Await((ok, err) => meeting.End(m => ok(), err));

            // The 422 refusal is recognized by Meeting.IsMeetingLockedByOrganizerError, and the
            // 403 by IsAuthError.
            Assert.True(Meeting.IsMeetingLockedByOrganizerError(lockError));
            Assert.True(endError.IsAuthError());
        }

        // Rule: at login the joinable meetings are loaded, and a noisy one's call tells whether I'm still invited and
        // how often I said I'm running late (what AppWindowViewModel.ShouldRing compares with the archived call).
        [Fact]
        public void JoinableMeetingsAtLoginAndTheirCalls()
        {
            SignIn();
            // Meeting 70 is noisy and meeting 74 isn't. Loading call 80 returns my participation
            // as invited, with one running-late action of 300 seconds.
            Server.Respond("GET", "/joinable_meetings", 200, J("[{'id':70,'noisy?':true,'call':{'id':80}},{'id':74,'noisy?':false,'call':{'id':84}}]"))
                  .Respond("GET", "/calls/80", 200, J("{'id':80,'participations':[{'id':31,'status':'invited','profile':{'id':5},'running_late_actions':[{'id':1,'seconds':300}]}]}"));
            IList<JoinableMeeting> meetings = null;
            Call call = null;

            // GetJoinableMeetings is called on an empty Meeting; it needs no meeting data of its
            // own.
            Assert.Null(Await((ok, err) => new Meeting().GetJoinableMeetings(l => { meetings = l; ok(); }, err)));
            var noisy = meetings.Single(m => m.IsNoisy);
            Assert.Null(Await((ok, err) => noisy.Call.Load(c => { call = c; ok(); }, err)));

            // My participation is found by matching its profile to the signed-in user with Equals.
            var mine = call.Participations.Single(p => p.Profile.Equals(UserManager.Instance.GetUser()));
            Assert.True(mine.IsInvited);
            Assert.Single(mine.RunningLateActions);
        }

        // Rule: ArchivedCallManager keeps the calls already rung, with their running-late counts, across restarts.
        [Fact]
        public void ArchivedCallsAreKeptAcrossRestarts()
        {
            // The setting holds entries of the form "callId,runningLateCount;", so "80,1;" reads
            // back as call 80 with a count of 1.
            ConfigManager.AppSettings.AcknowledgedMeetings = "80,1;";
            var archive = ArchivedCallManager.Instance;
            Assert.Equal(1, archive.Get(80).RunningLateCount);
            Assert.Null(archive.Get(81));

            // Entry 80 is removed and added again with a count of 2.
            archive.Remove(80);
            archive.Add(80, new ArchivedCall { CallId = 80, RunningLateCount = 2 });
            // An ArchivedCall built from the string "81" is saved with a count of 0, as the
            // assertion on the setting shows.
            archive.Add(81, new ArchivedCall("81"));
            archive.Save();
            // After ResetMock, Instance returns an archive whose calls come from the saved
            // setting: keys 80 and 81, with a count of 2 on 80.
            ArchivedCallManager.ResetMock();

            Assert.Equal("80,2;81,0;", ConfigManager.AppSettings.AcknowledgedMeetings);
            Assert.Equal(new long[] { 80, 81 }, ArchivedCallManager.Instance.ArchivedCalls.Keys.ToArray());
            Assert.Equal(2, ArchivedCallManager.Instance.Get(80).RunningLateCount);
            // Reset empties the archive and the setting alike.
            ArchivedCallManager.Instance.Reset();
            Assert.Equal(string.Empty, ConfigManager.AppSettings.AcknowledgedMeetings);
        }

        // Rule: a meeting's dial-in: the U.S. one by default, an attendee's preferred one, and none without a U.S. number.
        [Fact]
        public void DialInsOfAMeeting()
        {
            // The meeting has only a gb dial-in, so there is no U.S. default.
            var meeting = Wire<Meeting>("{'id':70,'dialins':[{'country_code':'gb','toll_number':'+44 20 7946 0000'}],'international_dialin_info_url':'http://127.0.0.1/intl'}");

            Assert.Null(meeting.DefaultDialIn);
            // Without a U.S. dial-in, an attendee with no preferred number gets an empty string,
            // not null.
            Assert.Equal(string.Empty, meeting.GetDialInForProfile(new Profile { Id = 6 }));
            Assert.False(meeting.HasPremiumPotsEnabled);
            Assert.Equal("+44 20 7946 0000", meeting.DialIns[0].GetNumbers());
            // GetNumbers joins the toll and toll-free numbers with ", ". A dial-in with only a
            // toll-free number returns just that number.
            Assert.Equal("+1 555 0100, +1 800 555 0100", NewMeeting().DefaultDialIn.GetNumbers());
            Assert.Equal("+1 800 555 0100", Wire<DialIn>("{'toll_free_number':'+1 800 555 0100'}").GetNumbers());
        }

        // Rule: the dial-ins ticked in the schedule dialog are kept (AppSettings.CustomDialIn) and ticked again the next time.
        [Fact]
        public void TickedDialInsAreKeptForTheNextScheduleDialog()
        {
            SignIn();
            Server.Respond("GET", "/dialins", 200, J("[{'country_code':'us','display_country_name':'United States','toll_number':'+1 555 0100'}," +
                "{'country_code':'gb','display_country_name':'United Kingdom','toll_number':'+44 20 7946 0000'}]"));
            // The server lists U.S. first, then the U.K. The first dialog is waited on until at
            // least one dial-in is ticked.
            var first = new ScheduleDialogViewModel();
            Wait.Until(() => first.SelectedDialInCount > 0);

            // Ticking the U.K. raises the count to 2.
            first.SelectDialIn(new DialIn { DisplayCountryName = "United Kingdom", IsDialInChecked = true });
            Assert.Equal(2, first.SelectedDialInCount);
            // A fresh dialog reads the kept choice back and ticks both dial-ins.
            var next = new ScheduleDialogViewModel();
            Wait.Until(() => next.SelectedDialInCount > 0);

            Assert.Equal(new[] { true, true }, next.DialInNumbers.Select(d => d.IsDialInChecked).ToArray());
            Assert.Equal(2, next.SelectedDialInCount);
        }

        // Rule: meet@evmevo the server couldn't enable stays off, and the error is handed back.
        [Fact]
        public void MeetAtEvmevoTheServerRefusesStaysOff()
        {
            var me = SignIn();
            // The server refuses with 422 and code 1 under base.
            Server.Respond("POST", "/profiles/5/enable_scheduled_meetings", 422, J("{'errors':{'base':[{'code':1}]}}"));

            var error = Await((ok, err) => me.EnableMeetAtEvmevo(ea => ok(), err));

            Assert.Equal(422, error.Code);
            // After the refusal, the local profile still reports meet@evmevo as off.
            Assert.False(me.IsMeetAtEvmevoEnabled);
        }
    }
}
