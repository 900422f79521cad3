using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RenveDex.Events;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    // AppWindowViewModel (ExecuteSearch, JumpCommand) and ContactSelectControl (the filter box) can't load under
    // Mono: the search is tested from SearchViewModel and the model calls, the filter from its LoadByPost. Commands
    // that end in WindowManager (close the window) run up to that call; the dialogs after an invite can't run.
    public class SearchAndContactsTests : AppTest
    {
        /// <summary>
        /// Profile 5 is the signed-in profile. Only 7 and 9 are registered, and 7 is busy.
        /// </summary>
        private const string Contacts = "[{\"id\":1,\"profile\":{\"id\":5}},{\"id\":2,\"profile\":{\"id\":7,\"registered?\":true,\"presence_dot\":\"busy\"}}," +
            "{\"id\":3,\"profile\":{\"id\":8}},{\"id\":4,\"profile\":{\"id\":9,\"registered?\":true}}]";

        private static SearchViewModel Search(string text)
        {
            var vm = new SearchViewModel { SearchMessage = new MessageSearchesCollections { Name = text } };
            // The view model ignores a next-page request within a second of the last one: start it as if that second had passed.
            typeof(SearchViewModel).GetField("dateTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, DateTime.Now.AddSeconds(-2));
            return vm;
        }

        // The next page of a search: GET /v1/search_results.json?query=..&page=2; each hit's context messages are listed, the hit marked
        // (a hit with two context messages, at a conversation's start or end, is listed too).
        [Fact]
        public void NextSearchPageListsTheHitsInContext()
        {
            // Three hits: a context of three messages, one of two, and a chat room hit with a
            // single message.
            Server.Respond("GET", "/v1/search_results.json", 200,
                "[{\"parent_type\":\"TextConversation\",\"parent_id\":3,\"context\":[{\"id\":10,\"content\":\"a\"},{\"id\":11,\"content\":\"lunch?\"},{\"id\":12,\"content\":\"b\"}]}," +
                "{\"parent_type\":\"TextConversation\",\"parent_id\":6,\"context\":[{\"id\":30,\"content\":\"lunch at 1\"},{\"id\":31,\"content\":\"c\"}]}," +
                "{\"parent_type\":\"ChatRoom\",\"parent_id\":4,\"display_name\":\"Team\",\"context\":[{\"id\":20,\"content\":\"lunch!\"}]}]");
            var vm = Search("lunch plans");

            vm.LoadMessageHistoryCommand.Execute("Searching");

            var request = Server.WaitFor("GET", "/v1/search_results.json");
            Assert.Equal("lunch plans", request.Query["query"]);
            // The search starts on page 1, so the next page asked for is 2.
            Assert.Equal("2", request.Query["page"]);
            Wait.Until(() => !vm.IsLoadingMessage);
            Assert.Equal(new[] { "a", "lunch?", "b", "lunch at 1", "c", "lunch!" }, vm.Messages.Select(m => m.Content));
            Assert.Equal(new[] { 3L, 3L, 3L, 6L, 6L, 4L }, vm.Messages.Select(m => m.ParentId.Value));
            // The middle message of a three-message context and the single chat room message are
            // the ones marked as hits.
            Assert.Equal(new[] { false, true, false, false, false, true }, vm.Messages.Select(m => m.IsResult));
            Assert.IsType<TextMessage>(vm.Messages[0]);
            Assert.True(vm.Messages[3].IsFirst);
            Assert.Equal("Team", Assert.IsType<ChatRoomMessage>(vm.Messages[5]).ChatRoomName);
            Assert.True(vm.Messages[5].IsLast);
            // ResultNumber counts hits (3), not listed messages (6).
            Assert.Equal(3, vm.ResultNumber);
        }

        // A page without hits, or a failed one, leaves the page number where it was; "in:"/"from:" tokens go into the query.
        [Fact]
        public void EmptyOrFailedSearchPageKeepsThePage()
        {
            Server.Respond("GET", "/v1/search_results.json", 200, "[]");
            var vm = Search("nothing");

            vm.LoadMessageHistoryCommand.Execute("Searching");
            // Counting requests keeps the wait from ending on a view model that has not sent its
            // request yet.
            Wait.Until(() => Server.Requests.Count == 1 && !vm.IsLoadingMessage);
            // An empty page leaves the page number at 1.
            Assert.Equal(1, vm.LocalSearchingPage);
            Server.Respond("GET", "/v1/search_results.json", 500, "{}");
            vm = Search("nothing");
            vm.LoadMessageHistoryCommand.Execute("Searching");
            Wait.Until(() => Server.Requests.Count == 2 && !vm.IsLoadingMessage);
            Assert.Equal(1, vm.LocalSearchingPage);

            // MessageSearchResults fields build the query as "in:room from:contact text".
            EvmevoRepository<MessageSearchResults>.Instance.Load(new MessageSearchResults { SearchingInRoomId = "4", SearchingFromContactId = "7", SearchingContent = "lunch", SearchingPage = 1 }, null, l => { }, null);
            Wait.Until(() => Server.Requests.Count == 3);
            Assert.Equal("in:4 from:7 lunch", Server.Requests.Last().Query["query"]);
            // The view model whose page failed lists nothing.
            Assert.Empty(vm.Messages);
        }

        // InviteViewModel loads the suggestions (GET /contact_suggestions); CreateInviteCommand, enabled by an email, POSTs /invites {profile:{email}}.
        [Fact]
        public void InviteLoadsSuggestionsAndPostsTheEmail()
        {
            Given.SignedIn();
            Server.Respond("GET", "/contact_suggestions", 200, "{\"suggestions\":[{\"id\":7,\"email\":\"bob@example.com\"}],\"others\":[]}")
                  .Respond("POST", "/invites", 201, "{\"id\":3,\"profile\":{\"id\":7,\"email\":\"bob@example.com\",\"registered?\":true}}");
            var vm = new InviteViewModel();
            // The constructor loads the suggestions.
            Wait.Until(() => vm.IsSuggestedContactsEnabled);
            // With no email the command is disabled.
            Assert.False(vm.CreateInviteCommand.CanExecute(null));

            vm.Email = "bob@example.com";
            Given.UpToWindowManager(() => vm.CreateInviteCommand.Execute(null));

            Assert.Equal("{\"profile\":{\"email\":\"bob@example.com\"}}", Server.WaitFor("POST", "/invites").Body);
        }

        // A suggested contact is invited (POST /invites, then its conversation opens) or removed (POST /rejected_contact_suggestions); a failed row asks for a retry.
        [Fact]
        public void SuggestedContactsAreInvitedOrRemoved()
        {
            Server.Respond("POST", "/invites", 201, "{\"id\":3,\"profile\":{\"id\":7,\"email\":\"bob@example.com\"}}")
                  .Respond("POST", "/rejected_contact_suggestions", 201, "{}");
            var bob = new SuggestedContact { Id = 7, Email = "bob@example.com" };
            var carol = new SuggestedContact { Id = 8, Email = "carol@example.com" };
            // Two suggestions, so each command acts on its own row.
            var vm = new SuggestedContactsViewModel(new List<SuggestedContact> { bob, carol });

            vm.InviteToEvmevoCommand.Execute(bob);
            // A sent invite opens the invitee's conversation.
            Assert.Equal(7, Events.WaitFor<ContactSelectedEvent>().Receiver.Id);
            // IsBusy false marks a finished row; null marks a failed one (below).
            Wait.Until(() => bob.IsBusy == false);
            Assert.Equal("Invitation sent", bob.Tips);

            vm.RemoveSuggestedContactCommand.Execute(carol);
            Assert.Equal("{\"profile_id\":8}", Server.WaitFor("POST", "/rejected_contact_suggestions").Body);
            Wait.Until(() => carol.IsBusy == false);
            Assert.Equal("Removed", carol.Tips);

            // This later 422 is the answer carol's invite gets.
            Server.Respond("POST", "/invites", 422, "{}");
            vm.InviteToEvmevoCommand.Execute(carol);
            Wait.Until(() => carol.IsBusy == null);
            Assert.Equal("Failed, please retry", carol.Tips);
        }

        // ContactSelectViewModel lists GET /contacts (a message) or /registered_contacts (a room) less me and the excepted, with their presence; Submit hands back the picked profiles.
        [Fact]
        public void ContactSelectListsAndHandsBackTheSelection()
        {
            var me = Given.SignedIn();
            Server.Respond("GET", "/contacts", 200, Contacts).Respond("GET", "/registered_contacts", 200, Contacts);

            // Profile 8 is excepted and so left out of the list.
            var vm = new ContactSelectViewModel(DialogType.Message, "", new List<Profile> { new Profile { Id = 8 } });
            // The message list has to finish loading before the room view model starts its own
            // request.
            Events.WaitFor<FinishToLoadManagedContactsEvent>();
            var forRoom = new ContactSelectViewModel(DialogType.Room, "Team");
            Server.WaitFor("GET", "/registered_contacts");

            // Profile 5 (me) and the excepted 8 are left out.
            Assert.Equal(new long?[] { 7, 9 }, vm.AllContacts.Select(c => c.Profile.Id));
            // A listed contact's presence_dot reaches PresenceManager.
            Assert.Equal(Profile.AvailabilityEnum.Busy, PresenceManager.Instance.GetPresence(7));
            Assert.True(forRoom.ButtonVisibile);
            // Row 1 is profile 9, the only profile expected back.
            vm.SelectedContacts.Add(vm.AllContacts[1]);
            Given.UpToWindowManager(() => vm.SubmitButtonCommand.Execute(null));
            Assert.Equal(new long?[] { 9 }, vm.SelectedProfiles.Select(p => p.Id));
        }

        // ContactsSelectorViewModel lists and keeps the contacts; in a Group Call only registered ones can be ticked; typing a filter POSTs /contact_auto_completes (q).
        [Fact]
        public void ContactsSelectorTicksOnlyRegisteredForAGroupCall()
        {
            Given.SignedIn();
            Server.Respond("GET", "/contacts", 200, Contacts)
                  .Respond("POST", "/contact_auto_completes", 200, "[{\"id\":7,\"email\":\"bob@example.com\",\"full_name\":\"Bob B\"}]");
            IList<ContactSelectFilterResult> found = null;

            var vm = new ContactsSelectorViewModel(Properties.Resources.ContactsSelectorViewModel_OnSelectAll_Group_Call, "Call");
            // Three rows, because profile 5 (me) is left out.
            Wait.Until(() => vm.Contacts.Count == 3 && vm.IsNotBusy);
            vm.SelectAllCommand.Execute(null);
            // After SelectAll and a select on the first row, only profile 9 stays ticked;
            // unregistered 8 is never ticked.
            vm.SelectContactCommand.Execute(vm.Contacts[0]);
            // The filter box can't load under Mono, so its request is made directly.
            EvmevoRepository<ContactSelectFilterResult>.Instance.LoadByPost(new ContactSelectFilterResult { QueryString = "bo" }, new Dictionary<string, object> { { "q", "bo" } }, l => found = l, null);

            Assert.Equal(new[] { false, false, true }, vm.Contacts.Select(c => c.Flag));
            Assert.True(vm.ConfirmCommand.CanExecute(null));
            // UserManager keeps the loaded contacts without the signed-in profile.
            Assert.Equal(new long?[] { 7, 8, 9 }, UserManager.Instance.GetUserContacts().Select(c => c.Profile.Id));
            Assert.Equal("bo", Server.WaitFor("POST", "/contact_auto_completes").Form()["q"]);
            Wait.Until(() => found != null);
            Assert.Equal("Bob B", found.Single().FullName);
        }
    }
}
