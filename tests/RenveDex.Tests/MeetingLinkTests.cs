using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    public class MeetingLinkTests : MeetingTestBase
    {
        // An instant meeting: the one-time-PIN choice is kept, and the meeting is created unlocked with me as its attendee.
        // (StartNewMeetingWithAddCaller is AppWindowViewModel's, which can't load here: the test builds the meeting as it does.)
        [Fact]
        public void AnInstantMeetingIsCreatedUnlockedWithMe()
        {
            var me = SignIn();
            Server.Respond("POST", "/ad_hoc_meetings", 201, J("{'id':73,'klass':'AdHocMeeting','bridge_locked?':false,'passcode':'5550001113','attendees':[{'id':5}]}"));
            var choice = new StartNewMeetingViewModel();

            choice.UsingOneTimePIN = true;
            AdHocMeeting created = null;
            new AdHocMeeting { IsBridgeLocked = false, CreateBridgePasscode = choice.UsingOneTimePIN, Attendees = new List<Profile> { me } }
                .Create(m => created = m, e => { });

            Assert.False(ConfigManager.AppSettings.DefaultUsePersonalIDForInstantMeeting);
            AssertJson("{'ad_hoc_meeting':{'bridge_locked':false,'attendee_ids':[5],'create_bridge_passcode':true}}", Server.WaitFor("POST", "/ad_hoc_meetings").Body);
            Wait.Until(() => created != null);
            Assert.True(created.IsMultipersonOrScheduled);
            Assert.Equal("5550001113", created.Passcode);
        }

        // The schedule dialog loads the dial-ins (U.S. first and ticked, toll-free apart), writes the invitation, and takes a one-time PIN.
        [Fact]
        public void ScheduleDialogLoadsDialInsAndWritesTheInvitation()
        {
            SignIn(MeJson.Replace("'features':[]", "'features':[],'toll_free_dialin':'+1 800 555 0100','international_dialin_info_url':'http://127.0.0.1/intl'"));
            Server.Respond("GET", "/dialins", 200, J("[{'country_code':'gb','display_country_name':'United Kingdom','toll_number':'+44 20 7946 0000'}," +
                "{'country_code':'us','display_country_name':'United States','toll_number':'+1 555 0100','toll_free_number':'+1 800 555 0100'}]"))
                  .Respond("POST", "/exclusive_conference_bridges", 201, J("{'passcode':'5550001112','meeting_join_url':'http://127.0.0.1/j/5550001112'}"));

            // (the constructor's own refresh of the text can land after the load's on a cold run: the load's end is waited for,
            // and the text is checked after the next refresh)
            var dialog = new ScheduleDialogViewModel();
            Wait.Until(() => dialog.SelectedDialInCount > 0);

            Assert.Equal(new[] { "+1 555 0100|", "|+1 800 555 0100", "+44 20 7946 0000|" }, dialog.DialInNumbers.Select(d => d.TollNumber + "|" + d.TollFreeNumber).ToArray());
            Assert.Equal(new[] { true, true, false }, dialog.DialInNumbers.Select(d => d.IsDialInChecked).ToArray());
            Assert.Equal(2, dialog.SelectedDialInCount);
            Assert.True(dialog.IsScheduleEnabled);
            Assert.Contains("1234 56 7890", dialog.MeetingInformation);

            dialog.UsingOneTimePIN = true;
            Server.WaitFor("POST", "/exclusive_conference_bridges");
            Wait.Until(() => dialog.MeetingInformation.Contains("5550 00 1112"));
            Assert.Equal("5550001112", dialog.GeneratedOneTimePIN);
            Assert.Contains("http://127.0.0.1/j/5550001112", dialog.MeetingInformation);
            Assert.Contains("+1 555 0100", dialog.MeetingInformation);
        }

        // Enabling meet@evmevo tells the server and marks it on my profile.
        [Fact]
        public void EnablingMeetAtEvmevo()
        {
            var me = SignIn();
            Server.Respond("POST", "/profiles/5/enable_scheduled_meetings", 200, "{}");

            Assert.Null(Await((ok, err) => me.EnableMeetAtEvmevo(ea => ok(), err)));

            Server.WaitFor("POST", "/profiles/5/enable_scheduled_meetings");
            Assert.True(UserManager.Instance.GetUser().IsMeetAtEvmevoEnabled);

            // Without a callback it is marked all the same.
            me.IsMeetAtEvmevoEnabled = false;
            me.EnableMeetAtEvmevo();
            Wait.Until(() => me.IsMeetAtEvmevoEnabled);
        }

        // Saving a new personalized link name posts it; a blank name can't be saved.
        // (The dialog then closes through WindowManager, which can't load here.)
        [Fact]
        public void SavingAPersonalizedLink()
        {
            SignIn();
            Server.Respond("POST", "/vanity_names", 201, J("{'display_vanity_name':'ann-lee','meeting_join_url':'http://127.0.0.1/ann-lee'}"));
            var dialog = new UpdatePersonalizedLinkViewModel("Personalized Link", "", true);
            Assert.Equal("ann", dialog.VanityName);

            dialog.VanityName = " ";
            Assert.False(dialog.SaveCommand.CanExecute(null));
            dialog.VanityName = "ann-lee";
            Assert.True(dialog.SaveCommand.CanExecute(null));
            Assert.Contains("PresentationFramework", Record.Exception(() => dialog.SaveCommand.Execute(null)).Message);

            AssertJson("{'vanity_name':{'name':'ann-lee'}}", Server.WaitFor("POST", "/vanity_names").Body);
        }
    }
}
