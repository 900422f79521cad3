using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Events;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    // RoomViewModel holds a WPF control and Mono can't load it, nor ChatRoomManager's constructor (its list of
    // them): room messages, leave and delete are tested from the model calls RoomViewModel makes, the manager's
    // other members on an instance made without its constructor. Whatever follows a WindowManager call
    // (RoomsPicker's select, CreateRoom, the confirm dialogs, RoomSelected/RoomCreated) can't run here.
    public class ChatRoomTests : AppTest
    {
        /// <summary>
        /// Room template: LV and ROLE are filled in by RoomJson. Member 5 is the signed-in user
        /// with the role chosen, 7 a participant, 8 an admin. Subscribers are 5 and 7, and 8 is a
        /// non-subscriber.
        /// </summary>
        private const string Room = "{\"id\":4,\"name\":\"Team\",\"lock_version\":LV,\"channel\":\"/chat_rooms/4\"," +
            "\"subscribers\":[{\"id\":5},{\"id\":7,\"registered?\":true}],\"non_subscribers\":[{\"id\":8}]," +
            "\"chat_room_memberships\":[{\"member_id\":5,\"role\":\"ROLE\"},{\"member_id\":7,\"role\":\"participant\"},{\"member_id\":8,\"role\":\"admin\"}]}";

        /// <summary>
        /// For example, RoomJson(1, "admin") gives lock_version 1 with me as an admin. Each
        /// placeholder occurs once in the template, so the two Replace calls can't touch each
        /// other.
        /// </summary>
        private static string RoomJson(int lockVersion, string myRole)
        {
            return Room.Replace("LV", lockVersion.ToString()).Replace("ROLE", myRole);
        }

        // The rooms picker lists GET /chat_rooms; opening and closing a room's tab tell the server (open_tab / close_tab).
        [Fact]
        public void RoomsAreListedAndTabsOpenedAndClosed()
        {
            Server.Respond("GET", "/chat_rooms", 200, "[{\"id\":4,\"name\":\"Team\",\"open?\":true},{\"id\":6,\"name\":\"Ops\"}]")
                  .Respond("POST", "/chat_rooms/4/open_tab", 200, "{\"id\":4}")
                  .Respond("POST", "/chat_rooms/4/close_tab", 200, "{\"id\":4}");
            var manager = Given.Bare<ChatRoomManager>();

            var picker = new RoomsPickerViewModel();
            // The picker loads GET /chat_rooms asynchronously; reading Rooms before IsNotBusy
            // would race the load.
            Wait.Until(() => picker.IsNotBusy);
            manager.AddActiveRoom(picker.Rooms[0]);
            manager.DeleteActiveRoom(picker.Rooms[0]);

            Assert.Equal(new[] { "Team", "Ops" }, picker.Rooms.Select(r => r.Name));
            Assert.True(picker.Rooms[0].IsOpen);
            // open_tab sends an empty chat_room object; close_tab is only checked to have been
            // requested.
            Assert.Equal("{\"chat_room\":{}}", Server.WaitFor("POST", "/chat_rooms/4/open_tab").Body);
            Server.WaitFor("POST", "/chat_rooms/4/close_tab");
        }

        // A new room: POST /chat_rooms {name, client_uuid}, answered with the saved room.
        [Fact]
        public void CreateRoomPostsNameAndClientUuid()
        {
            Given.SignedIn();
            Server.Respond("POST", "/chat_rooms", 201, "{\"id\":4,\"name\":\"Team\",\"client_uuid\":\"u1\"}");
            ChatRoom created = null;

            // Create takes a success action and an error action; the success action runs after the
            // answer, so `created` is polled below.
            EvmevoRepository<ChatRoom>.Instance.Create(new ChatRoom { ClientUuid = "u1", Name = "Team" }, r => created = r, null);

            Assert.Equal("{\"chat_room\":{\"name\":\"Team\",\"client_uuid\":\"u1\"}}", Server.WaitFor("POST", "/chat_rooms").Body);
            Wait.Until(() => created != null);
            Assert.Equal(4, created.Id);
        }

        // EditRoomViewModel.SaveCommand: PUT /chat_rooms/{id}/settings {open, name}; it needs a name.
        [Fact]
        public void EditRoomPutsTheSettings()
        {
            Server.Respond("PUT", "/chat_rooms/4/settings", 200, "{\"id\":4}");
            // A name of only whitespace counts as no name, so Save stays disabled.
            var vm = new EditRoomViewModel(new ChatRoom { Id = 4, Name = "Team" }) { NameToChange = " " };
            Assert.False(vm.SaveCommand.CanExecute(null));

            vm.NameToChange = "Renamed";
            vm.PrivacyToChange = true;
            vm.SaveCommand.Execute(null);

            // PrivacyToChange is sent as "open".
            Assert.Equal("{\"chat_room\":{\"open\":true,\"name\":\"Renamed\"}}", Server.WaitFor("PUT", "/chat_rooms/4/settings").Body);
            Wait.Until(() => vm.IsNotBusy);
        }

        // EditMembersViewModel lists the members with their admin role and demotes one (PUT the role); making an admin PUTs the role too, removing DELETEs the membership.
        // (Make Administrator, Remove and Select All use lambdas the compiler caches beside DoneCommand's, which names a WPF Window:
        // Mono can't load them, so those two go through MembershipAction as the commands do.)
        [Fact]
        public void EditMembersChangesRolesAndRemoves()
        {
            Given.SignedIn();
            Server.Respond("PUT", "/chat_rooms/4/profiles/7/membership", 200, "{\"id\":4}")
                  .Respond("PUT", "/chat_rooms/4/profiles/8/membership", 200, "{\"id\":4}")
                  .Respond("DELETE", "/chat_rooms/4/profiles/7/membership", 200, "{\"id\":4}");
            var vm = new EditMembersViewModel(EvmevoSerialization.Instance.FromWire<ChatRoom>(RoomJson(1, "admin")));
            // Contacts follow the membership order: 5 (admin), 7 (participant), 8 (admin). So
            // Contacts[1] is profile 7 and Contacts[2] is profile 8.
            Assert.Equal(new[] { true, false, true }, vm.Contacts.Select(c => c.IsAdmin));

            // Demoting profile 8 PUTs its role as participant.
            vm.DeleteAdministratorCommand.Execute(vm.Contacts[2]);
            new MembershipAction { ChatRoom = vm.ChatRoom, Profile = vm.Contacts[1].Profile, Role = MembershipRole.Admin }.Update();
            new MembershipAction { ChatRoom = vm.ChatRoom, Profile = vm.Contacts[1].Profile }.Delete();

            // Update without a Role throws before any request, so three requests are expected, not
            // four.
            Assert.Throws<InvalidOperationException>(() => new MembershipAction { ChatRoom = vm.ChatRoom, Profile = vm.Contacts[1].Profile }.Update());
            // The requests run in parallel and may arrive in any order, so they are sorted before
            // comparing. The DELETE has an empty body, which leaves a trailing space.
            Wait.Until(() => Server.Requests.Count == 3);
            var sent = Server.Requests.Select(r => r.Method + " " + r.Path + " " + r.Body).OrderBy(r => r);
            Assert.Equal(new[]
            {
                "DELETE /chat_rooms/4/profiles/7/membership ",
                "PUT /chat_rooms/4/profiles/7/membership {\"member\":{\"profile_id\":7,\"role\":\"admin\"}}",
                "PUT /chat_rooms/4/profiles/8/membership {\"member\":{\"profile_id\":8,\"role\":\"participant\"}}"
            }, sent);
        }

        // Adding members POSTs /chat_rooms/{id}/invite {profile_ids} and lists the answer; a room push refreshes the list and my admin state.
        [Fact]
        public void AddMembersAndRoomPushesRefreshTheList()
        {
            Given.SignedIn();
            // The invite answer adds non-subscriber 9, so the list grows from 3 contacts to 4:
            // both subscribers and non-subscribers are listed.
            Server.Respond("POST", "/chat_rooms/4/invite", 200, RoomJson(2, "admin").Replace("\"non_subscribers\":[{\"id\":8}]", "\"non_subscribers\":[{\"id\":8},{\"id\":9}]"));
            var vm = new EditMembersViewModel(EvmevoSerialization.Instance.FromWire<ChatRoom>(RoomJson(1, "admin")));

            vm.AddMembersToRoom(new List<long> { 9 });

            Assert.Equal("{\"chat_room\":{\"profile_ids\":[9]}}", Server.WaitFor("POST", "/chat_rooms/4/invite").Body);
            Wait.Until(() => vm.Contacts.Count == 4);
            Assert.True(vm.IsCurrentUserAdmin);
            // A push on the room's own channel with lock_version 3 and me as a participant
            // replaces the list and drops my admin state.
            Push.Push("/chat_rooms/4", "update", "ChatRoom", RoomJson(3, "participant"));
            // Checked without waiting: the push is applied before Push returns.
            Assert.Equal(3, vm.Contacts.Count);
            Assert.False(vm.IsCurrentUserAdmin);
        }

        // Leaving DELETEs my membership (403 when I am the last administrator); deleting the room DELETEs /chat_rooms/{id}.
        [Fact]
        public void LeaveAndDeleteRoom()
        {
            var me = Given.SignedIn();
            var room = new ChatRoom { Id = 4 };
            Server.Respond("DELETE", "/chat_rooms/4/profiles/5/membership", 200, "{\"id\":4,\"name\":\"Team\"}")
                  .Respond("DELETE", "/chat_rooms/6/profiles/5/membership", 403, "{}")
                  .Respond("DELETE", "/chat_rooms/4", 200, "");
            ChatRoom left = null;
            IEvmevoRepositoryError refused = null;
            bool deleted = false;

            new MembershipAction { ChatRoom = room, Profile = me }.Delete(r => left = r);
            // Delete(success, error): the 403 reaches the error action with its status in Code.
            new MembershipAction { ChatRoom = new ChatRoom { Id = 6 }, Profile = me }.Delete(null, e => refused = e);
            EvmevoRepository<ChatRoom>.Instance.Delete(room, () => deleted = true, null);

            // The three requests run concurrently; wait for every callback.
            Wait.Until(() => left != null && refused != null && deleted);
            Assert.Equal("Team", left.Name);
            Assert.Equal(403, refused.Code);
        }

        // A room message with @mentions (a member, All Members = -1): POST /chat_rooms/{id}/chat_room_messages as form data.
        [Fact]
        public void RoomMessageCarriesItsMentions()
        {
            var me = Given.SignedIn();
            Server.Respond("POST", "/chat_rooms/4/chat_room_messages", 201, "{\"id\":30,\"state\":\"sent\",\"chat_room_mentions\":[{\"id\":1,\"offset\":0,\"length\":4}]}");
            ChatRoomMessage saved = null;

            EvmevoRepository<ChatRoomMessage>.Instance.Create(new ChatRoomMessage
            {
                Content = "@Bob @All hi",
                Profile = me,
                ClientUuid = "c1",
                State = MessageState.Sending,
                ChatRoom = new ChatRoom { Id = 4 },
                ChatRoomMentions = new List<ChatRoomMention>
                {
                    new ChatRoomMention { Offset = 0, Length = 4, Profile = new Profile { Id = 7 } },
                    new ChatRoomMention { Offset = 5, Length = 4, Profile = Profile.GetSpecialProfiles(true) }
                }
            }, m => saved = m, null);

            // Form data, not JSON: each mention field is a repeated "[]" key, and the values keep
            // the mentions' order.
            var form = Server.WaitFor("POST", "/chat_rooms/4/chat_room_messages").Form();
            Assert.Equal("@Bob @All hi", form["chat_room_message[content]"]);
            Assert.Equal(new[] { "0", "5" }, form.GetValues("chat_room_message[chat_room_mentions][][offset]"));
            Assert.Equal(new[] { "4", "4" }, form.GetValues("chat_room_message[chat_room_mentions][][length]"));
            Assert.Equal(new[] { "7", "-1" }, form.GetValues("chat_room_message[chat_room_mentions][][profile_id]"));
            Wait.Until(() => saved != null);
            // The state in the answer ("sent") replaces the Sending the message was created with.
            Assert.Equal(MessageState.Sent, saved.State);
        }

        // RoomMessageTextInputBehavior is WPF: the mention popup stays open while the text typed after "@" starts its
        // @all / @present text, up to the Space that KeyUp turns into the mention ("@all ", "@present ").
        [Fact]
        public void AllAndPresentStayInThePopupUpToTheirSpace()
        {
            // StartsWith, because these texts only have to begin with the keyword and its Space.
            Assert.StartsWith("all ", Properties.Resources.RoomMessageTextInputBehavior_OnChatInputChanged_all_);
            Assert.Equal("@all ", Properties.Resources.RoomMessageTextInputBehavior_OnChatInputKeyUp__all_);
            Assert.StartsWith("present ", Properties.Resources.RoomMessageTextInputBehavior_OnChatInputChanged_present_);
            Assert.Equal("@present ", Properties.Resources.RoomMessageTextInputBehavior_OnChatInputKeyUp__present_);
        }

        // A mention pushed on the device channel raises IncomingMentionEvent; reading the room POSTs /chat_rooms/{id}/read.
        [Fact]
        public void MentionPushRaisesIncomingMentionAndTheRoomIsRead()
        {
            var device = Given.SignedInWithDevice(Server);
            Server.Respond("POST", "/chat_rooms/4/read", 200, "{\"id\":4}");
            bool read = false;

            // The mention's profile is 5, the signed-in user, so IsOwnMention holds.
            Push.Push(device, "create", "ChatRoomMention",
                "{\"id\":1,\"noisy?\":true,\"state\":\"unread\",\"profile\":{\"id\":5},\"chat_room\":{\"id\":4,\"name\":\"Team\"},\"chat_room_message\":{\"id\":30,\"content\":\"@Me hi\"}}");
            var mention = Events.WaitFor<IncomingMentionEvent>().ReceivedMention;
            new ChatRoomReadAction(mention.ChatRoom).Do(() => read = true);

            Assert.True(mention.IsOwnMention);
            Assert.True(mention.IsNoisy);
            Assert.Equal("@Me hi", mention.ChatRoomMessage.Content);
            Server.WaitFor("POST", "/chat_rooms/4/read");
            Wait.Until(() => read);
        }

        // Rule: ChatRoomManager keeps the open rooms in AppSettings.ActiveRooms as "id;id", reads them back, and resets them.
        [Fact]
        public void ManagerKeepsTheActiveRooms()
        {
            var manager = Given.Bare<ChatRoomManager>();

            manager.SaveActiveRooms(new List<long> { 4, 9 });
            // Ids are joined with ';' in the order given.
            Assert.Equal("4;9", ConfigManager.AppSettings.ActiveRooms);
            Assert.Equal(new long[] { 4, 9 }, manager.GetActiveRooms());
            manager.ResetActiveRooms();
            // After a reset, the list is empty rather than null.
            Assert.Empty(manager.GetActiveRooms());
        }

        // Rule: ChatRoomManager loads all rooms and the open ones; a failure reaches the caller's error action.
        [Fact]
        public void ManagerLoadsRooms()
        {
            var manager = Given.Bare<ChatRoomManager>();
            // /open_chat_rooms answers 500, which must reach the error action; that action takes
            // no arguments.
            Server.Respond("GET", "/chat_rooms", 200, "[{\"id\":4},{\"id\":6}]").Respond("GET", "/open_chat_rooms", 500, "{}");
            IList<ChatRoom> rooms = null;
            bool openFailed = false;

            manager.LoadAllRooms(l => rooms = l, null);
            manager.LoadOpenChatRooms(l => { }, () => openFailed = true);

            Wait.Until(() => rooms != null && openFailed);
            // Room ids are long?, so the expected array is typed to match.
            Assert.Equal(new long?[] { 4, 6 }, rooms.Select(r => r.Id));
        }
    }
}
