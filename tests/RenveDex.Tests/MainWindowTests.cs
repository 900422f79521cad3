/*
 * Drives main-window jobs through the model, repository and manager calls behind them, against a
 * stubbed HTTP server. Each test checks the requests that reach the server and the state the
 * managers then keep. ProgramTest, the shared base, checks in its constructor that the REST client
 * points at the stub. It also signs in through UserManager.Login with three stubbed responses and
 * offers Await, which turns a callback-style call into a blocking one. Tests that need a signed-in
 * user call SignIn first, because later paths embed the profile and device ids it sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    /// <summary>
    /// AppTest with the REST base fixed at once (ConfigManager.Save reloads the settings, which puts
    /// relay_url back to its default) and a sign-in as Ann: profile 5, device 9.
    /// </summary>
    public abstract class ProgramTest : AppTest
    {
        protected ProgramTest()
        {
            // Fails every derived test at construction if the REST base URL is not the stub
            // server's, so requests cannot go to another host.
            Assert.Equal(Server.Url, ((RestRequestManager)RestRequestManager.Instance).BaseUrl);
        }

        protected void SignIn()
        {
            // The wildcard path stubs every action posted for device 9, such as idle and locked,
            // with one response.
            Server.Respond("POST", "/v2/sessions", 201, "{\"id\":5,\"email\":\"ann@example.com\",\"presence_channel\":\"/presence/5\"}")
                  .Respond("POST", "/profiles/5/windows_devices", 201, "{\"id\":9,\"juggernaut_host\":\"127.0.0.1\",\"juggernaut_port\":8080,\"juggernaut_session_uuid\":\"s-9\"}")
                  .Respond("POST", "/profiles/5/windows_devices/9/*", 201, "{}");
            // done and error are written by callbacks that may run on another thread; they are
            // only read through Wait.Until.
            bool done = false;
            IEvmevoRepositoryError error = null;
            UserManager.Instance.Login("ann@example.com", "secret", s => done = true, e => error = e);
            Wait.Until(() => done || error != null);
            Assert.Null(error);
        }

        protected static T Await<T>(System.Action<System.Action<T>> call) where T : class
        {
            // Passes call a callback that stores its argument, then polls until the result is
            // non-null. T is restricted to reference types so that null can mean "not answered
            // yet". A call that never calls back, or calls back with null, leaves the waiting to
            // Wait.Until.
            T result = null;
            call(r => result = r);
            Wait.Until(() => result != null);
            return result;
        }
    }

    /// <summary>
    /// AppWindowViewModel, ConversationViewModel, RoomViewModel, ContactsViewModel (and so the
    /// TextConversationManager and ChatRoomManager that hold them in lists) don't load under Mono: the
    /// main-window jobs run here from the model and manager calls those make.
    /// </summary>
    public class MainWindowTests : ProgramTest
    {
        // The main window's data: GET /joinable_meetings, and with none the coach-mark setting of /profile_settings
        [Fact]
        public void MainWindowLoadsJoinableMeetingsThenTheStartupTipsSetting()
        {
            // Signing in first gives UserManager a user, whose id 5 fills the /profile_settings/5
            // path.
            SignIn();
            Server.Respond("GET", "/joinable_meetings", 200, "[]")
                  .Respond("GET", "/profile_settings/5", 200, "{\"settings\":{\"disable_getting_started_tips\":true}}");

            var meetings = Await<IList<JoinableMeeting>>(ok => new Meeting().GetJoinableMeetings(ok, null));
            // The settings are fetched for the signed-in profile; the server's
            // disable_getting_started_tips field maps to DoNotShowStartupTips.
            var settings = Await<ProfileSettings>(ok => EvmevoRepository<ProfileSettings>.Instance.Get(
                new ProfileSettings { Profile = UserManager.Instance.GetUser() }, null, ok, null));

            Assert.Empty(meetings);
            Assert.True(settings.DoNotShowStartupTips);
            // The settings request must also carry client_type=WindowsDevice in its query string.
            Assert.Equal("WindowsDevice", Server.WaitFor("GET", "/profile_settings/5").Query["client_type"]);
        }

        // Contacts: GET /contacts feeds PresenceManager and the cached list, which leaves out the current user
        [Fact]
        public void ContactsLoadSetPresenceAndTheCachedListWithoutMe()
        {
            SignIn();
            // The first contact's profile id 5 is the signed-in user, the one the cached list must
            // leave out.
            Server.Respond("GET", "/contacts", 200, "[{\"id\":1,\"profile\":{\"id\":5,\"presence_dot\":\"busy\"}}," +
                "{\"id\":2,\"profile\":{\"id\":6,\"full_name\":\"Bob\",\"presence_dot\":\"available\"}}]");

            var contacts = Await<IList<Contact>>(ok => EvmevoRepository<Contact>.Instance.Load(null, null, ok, null));
            foreach (var contact in contacts)
            {
                // Each contact's profile goes to PresenceManager, which turns presence_dot into an
                // availability value such as Available for profile 6.
                PresenceManager.Instance.UpdateProfilePresence(contact.Profile);
            }
            // Saving the list is where the current user is filtered out, so GetUserContacts keeps
            // only the second contact.
            UserManager.Instance.SaveUserContacts(contacts);

            Assert.Equal("Bob", UserManager.Instance.GetUserContacts().Single().Profile.FullName);
            Assert.Equal(Profile.AvailabilityEnum.Available, PresenceManager.Instance.GetPresence(6));
            // Presence changes are also announced as events; this waits for the one for profile 6.
            Events.WaitFor<ProfilePresenceEvent>(e => e.ProfilePresenceUpdate.ProfileId == 6);
        }

        // Idle and lock (through the tray view model) and a manual status reach the server
        [Fact]
        public void IdleLockAndManualStatusReachTheServer()
        {
            SignIn();
            Server.Respond("PUT", "/profiles/5/manual_availability", 200, "{}");
            // Constructing the tray view model is enough for the idle and lock events below to
            // become device calls; the instance itself is not kept.
            new TrayIconViewModel();

            // The 300 idle seconds reach the server as the seconds field of the idle body.
            Events.Send(new SystemIdleEvent { Idle = true, Seconds = 300 });
            Events.Send(new SystemLockedEvent { Locked = true });
            // A manual status goes by PUT to manual_availability, with the value written in lower
            // case, here busy.
            new ProfileAvailabilitiy(Profile.ManualAvailabilityEnum.Busy).SetProfileAvaliability();

            Assert.Equal("{\"seconds\":300}", Server.WaitFor("POST", "/profiles/5/windows_devices/9/idle").Body);
            Server.WaitFor("POST", "/profiles/5/windows_devices/9/locked");
            Assert.Equal("{\"profile\":{\"manual_availability\":\"busy\"}}", Server.WaitFor("PUT", "/profiles/5/manual_availability").Body);
        }

        // Rule: a device status call is tried 3 times, then its error callback runs
        [Fact]
        public void DeviceStatusIsTriedThreeTimes()
        {
            SignIn();
            // Every idle call fails with 500, so no try can succeed and the call gives up after
            // the last one.
            Server.Respond("POST", "/profiles/5/windows_devices/9/idle", 500, "{}");
            bool failed = false;

            // The null first argument leaves no success callback; only the failure callback is
            // set.
            UserManager.Instance.GetDevice().SetIdle(60, null, () => failed = true);

            Wait.Until(() => failed);
            // Exactly 3 requests to the idle path show that the tries stop at three and that the
            // error callback runs after the third.
            Assert.Equal(3, Server.Requests.Count(r => r.Path == "/profiles/5/windows_devices/9/idle"));
        }

        // Open tabs come from the server; their saved order and the drafts outlive a restart
        [Fact]
        public void OpenTabsAndDraftsComeBackAfterARestart()
        {
            Server.Respond("GET", "/recent_text_conversations", 200, "[{\"id\":12,\"profile_ids\":[5,6]}]")
                  .Respond("GET", "/open_chat_rooms", 200, "[{\"id\":30}]");
            // The draft is stored and compared as one JSON string, character for character.
            const string draft = "{\"TextMessages\":[{\"Id\":12,\"Content\":\"see you\",\"Attachment\":null}],\"ChatRoomMessages\":[]}";
            try
            {
                var open = Await<IList<RecentTextConversation>>(ok => EvmevoRepository<RecentTextConversation>.Instance.Load(null, null, ok, null));
                var rooms = Await<IList<OpenChatRoom>>(ok => EvmevoRepository<OpenChatRoom>.Instance.Load(null, null, ok, null));
                // Open conversations go to protected storage and rooms to plain settings, both as
                // ids joined with ';', so 12 and 11 become "12;11".
                ProtectedStorageHelper.ActiveConversations = string.Join(";", new List<long> { 12, 11 });
                ConfigManager.AppSettings.ActiveRooms = string.Join(";", new List<long> { 30 });
                MessageDraftManager.SaveMessageDraft(draft);

                // Reload rereads the settings from storage, as on a restart; the saved values must
                // survive it.
                ConfigManager.AppSettings.Reload();

                // The server alone decides which tabs exist: the saved order can still name an id,
                // 11, that the server did not return.
                Assert.Equal(new long?[] { 12 }, open.Select(c => c.Id));
                Assert.Equal(new long?[] { 30 }, rooms.Select(r => r.Id));
                Assert.Equal("12;11", ProtectedStorageHelper.ActiveConversations);
                Assert.Equal("30", ConfigManager.AppSettings.ActiveRooms);
                Assert.Equal(draft, ConfigManager.AppSettings.MessageDraft);
            }
            finally
            {
                // Clears the saved tabs and draft even when an assertion fails, so later tests
                // start without them.
                ConfigManager.AppSettings.ActiveRooms = string.Empty;
                ConfigManager.AppSettings.ProtectedActiveConversations = string.Empty;
                MessageDraftManager.SaveMessageDraft(string.Empty);
            }
        }

        // Rule: closing a conversation tab hides it on the server; room tabs are opened and closed there
        [Fact]
        public void TabChangesAreSentToTheServer()
        {
            // Each action sends its request from Do. No sign-in is needed, and only the paths
            // reached are checked, not the responses.
            new TextConversationHideAction(new TextConversation { Id = 12 }).Do();
            new ChatRoomOpenTabAction(new ChatRoom { Id = 30 }).Do();
            new ChatRoomCloseTabAction(new ChatRoom { Id = 31 }).Do();

            Server.WaitFor("POST", "/text_conversations/12/hide");
            Server.WaitFor("POST", "/chat_rooms/30/open_tab");
            Server.WaitFor("POST", "/chat_rooms/31/close_tab");
        }

        // Favouriting a new conversation creates it (POST /text_conversations), then marks it favourite
        [Fact]
        public void FavouritingANewConversationCreatesItThenMarksIt()
        {
            Server.Respond("POST", "/text_conversations", 201, "{\"id\":12,\"profile_ids\":[5,6]}")
                  .Respond("POST", "/text_conversations/12/favorite", 200, "{\"id\":12}");

            // The conversation is created from its initial profiles; the id 12 returned by the
            // server then fills the favourite path.
            var created = Await<TextConversation>(ok => EvmevoRepository<TextConversation>.Instance.Create(
                new TextConversation { InitialProfiles = new List<Profile> { new Profile { Id = 6 } } }, ok, null));
            // FavoriteAction picks the resource: favorite posts to /favorite, and unfavorite to
            // /unfavorite, as the next test shows.
            created.FavoriteAction = FavoriteAction.favorite;
            Await<FavoriteConversationAction>(ok => EvmevoRepository<FavoriteConversationAction>.Instance.Create(
                new FavoriteConversationAction { Conversation = created }, ok, null));

            // The create body is form-encoded, so it is unescaped before comparison.
            Assert.Equal("text_conversation[profile_ids][]=6", Uri.UnescapeDataString(Server.WaitFor("POST", "/text_conversations").Body));
            Server.WaitFor("POST", "/text_conversations/12/favorite");
        }

        // Rule: unfavourite goes to /unfavorite; a favourite's position is sent one-based
        [Fact]
        public void UnfavouriteAndReorderUseTheirOwnResources()
        {
            var conversation = new TextConversation { Id = 12, FavoriteAction = FavoriteAction.unfavorite };

            // Both calls pass null callbacks: only the requests they send are checked.
            EvmevoRepository<FavoriteConversationAction>.Instance.Create(new FavoriteConversationAction { Conversation = conversation }, null, null);
            // Position 0 is sent as 1, because the server counts positions from one.
            EvmevoRepository<FavoriteConversationPosition>.Instance.Put(new FavoriteConversationPosition { Conversation = conversation, Position = 0 }, null, null);

            Server.WaitFor("POST", "/text_conversations/12/unfavorite");
            Assert.Equal("{\"favorite_text_conversation\":{\"position\":1}}", Server.WaitFor("PUT", "/favorite_text_conversations/12").Body);
        }
    }
}
