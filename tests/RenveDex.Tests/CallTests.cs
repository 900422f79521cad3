using System.Collections.Generic;
using RenveDex.Events;
using RenveDex.Models;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    /// <summary>
    /// Shares the meeting setup of MeetingTestBase; `me` is profile 5, as the attendee_ids asserted
    /// below expect.
    /// </summary>
    public class CallTests : MeetingTestBase
    {
        /// <summary>
        /// A conversation's call button: ConversationViewModel and RoomViewModel have WPF-typed fields, so the
        /// test runs their common StartAdHocMeeting through a bare conversation.
        /// </summary>
        private class Conversation : AbstractConversationViewModel { }

        // Starting a call creates an ad hoc meeting with the conversation's people and rings out (OutgoingCallEvent).
        [Fact]
        public void StartingACallCreatesAnAdHocMeetingAndRingsOut()
        {
            var me = SignIn();
            // The answer is only what the client reads back; the request body the client sends is
            // checked separately, after the button state.
            Server.Respond("POST", "/ad_hoc_meetings", 201, J("{'id':71,'klass':'AdHocMeeting','bridge_locked?':true,'summary':'Bob Ray'," +
                "'attendees':[{'id':5},{'id':6}],'call':{'id':81,'participations':[{'id':35,'status':'present','profile':{'id':5}},{'id':36,'status':'invited','profile':{'id':6}}]}}"));
            var conversation = new Conversation();

            conversation.StartAdHocMeeting(new List<Profile> { me, new Profile { Id = 6 } });

            // The button goes off as soon as the call starts, both on the view model and through
            // the event the rest of the window listens to.
            Assert.False(conversation.IsCallButtonEnabled);
            Assert.False(Events.WaitFor<RefreshCallButtonStatusEvent>().IsEnabled);
            AssertJson("{'ad_hoc_meeting':{'bridge_locked':true,'attendee_ids':[5,6],'create_bridge_passcode':false}}", Server.WaitFor("POST", "/ad_hoc_meetings").Body);
            var outgoing = Events.WaitFor<OutgoingCallEvent>().Meeting;
            Assert.Equal(71, outgoing.Id);
            // Two attendees and no schedule, so the meeting is neither multiperson nor scheduled.
            Assert.False(outgoing.IsMultipersonOrScheduled);
        }

        // A meeting created on my device's push channel rings as an incoming call.
        [Fact]
        public void AMeetingPushedOnMyDeviceRingsAsAnIncomingCall()
        {
            SignInWithDevice();

            // The push goes to the channel of the device that SignInWithDevice registered;
            // "noisy?" true is what the incoming event should carry as PlayAudio and IsNoisy.
            Push.Push("device-9", "create", "Meeting", J("{'id':72,'klass':'ConferenceBridgeMeeting','noisy?':true,'summary':'Weekly','organizer':{'id':6,'full_name':'Bob Ray'},'call':{'id':82}}"));

            var incoming = Events.WaitFor<IncomingCallEvent>();
            Assert.True(incoming.PlayAudio);
            Assert.Equal(72, incoming.Meeting.Id);
            Assert.True(incoming.Meeting.IsNoisy);
            Assert.Equal("Bob Ray", incoming.Meeting.Organizer.FullName);
        }

        // Declining, or saying I'm running late, goes to my own participation in the call.
        // (Answering can't run here: IncomingCallViewModel has a RosterViewModel field, which has WPF-typed fields.)
        [Fact]
        public void DecliningOrRunningLateReachMyParticipation()
        {
            SignIn();
            // NewMeeting's call holds my participation, id 31, so both requests below go to
            // /call_participation/31.
            var call = NewMeeting().Call;
            Server.Respond("POST", "/call_participation/31/decline", 200, "{}")
                  .Respond("POST", "/call_participation/31/running_late_actions", 201, J("{'id':50,'seconds':300}"));

            call.SendDeclineToServer();
            call.SendRunningLate(300);

            // Declining carries no data: the body is an empty JSON object.
            Assert.Equal("{}", Server.WaitFor("POST", "/call_participation/31/decline").Body);
            // The seconds given (300, five minutes) are sent as they are, not rounded to minutes.
            AssertJson("{'running_late_action':{'seconds':300}}", Server.WaitFor("POST", "/call_participation/31/running_late_actions").Body);
        }
    }
}
