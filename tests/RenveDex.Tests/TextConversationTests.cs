using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    // ConversationViewModel holds an EvmevoCustomDialog (a WPF window) and Mono can't load it; nor can
    // TextConversationManager be built (its list of those view models). So the conversation jobs are tested from the
    // model calls the view model makes, and the manager's other members on an instance made without its
    // constructor. HandlePush, the retry/limit dialogs and the new-text balloon can't run here.
    public class TextConversationTests : AppTest
    {
        /// <summary>
        /// Bob is profile 7; the signed-in user in these tests is profile 5.
        /// </summary>
        private readonly Profile bob = new Profile { Id = 7, Email = "bob@example.com" };

        // A message to an open conversation: POST /text_conversations/{id}/text_messages as form data (text kept as typed), answered with the saved message.
        [Fact]
        public void MessageToAConversationIsPostedAsFormData()
        {
            var me = Given.SignedIn();
            // The content reads like a timestamp, so it must come back exactly as typed, not
            // changed into a date.
            Server.Respond("POST", "/text_conversations/3/text_messages", 201, "{\"id\":11,\"content\":\"2024-05-01T10:00:00\",\"client_uuid\":\"c1\",\"text_conversation\":{\"id\":3}}");
            TextMessage saved = null;

            EvmevoRepository<TextMessage>.Instance.Create(new TextMessage { Profile = me, Content = "2024-05-01T10:00:00", ClientUuid = "c1", TextConversation = new TextConversation { Id = 3 } },
                m => saved = m, null);

            var form = Server.WaitFor("POST", "/text_conversations/3/text_messages").Form();
            Assert.Equal("2024-05-01T10:00:00", form["text_message[content]"]);
            Assert.Equal("c1", form["text_message[client_uuid]"]);
            Wait.Until(() => saved != null);
            Assert.Equal(11, saved.Id);
            Assert.Equal(3, saved.TextConversation.Id);
        }

        // The first message of a new conversation creates it: POST /text_conversations with the recipients and the message.
        [Fact]
        public void FirstMessageCreatesTheConversation()
        {
            Given.SignedIn();
            Server.Respond("POST", "/text_conversations", 201,
                "{\"id\":3,\"profiles\":[{\"id\":5},{\"id\":7}],\"text_messages\":[{\"id\":11,\"content\":\"hi\"}],\"last_message\":{\"id\":11}}");
            TextConversation created = null;

            EvmevoRepository<TextConversation>.Instance.Create(new TextConversation
            {
                InitialProfiles = new List<Profile> { bob },
                InitialTextMessages = new List<TextMessage> { new TextMessage { Content = "hi", ClientUuid = "c1" } }
            }, c => created = c, null);

            var form = Server.WaitFor("POST", "/text_conversations").Form();
            // Only Bob's id is sent; the sender is not among the profile_ids.
            Assert.Equal("7", form["text_conversation[profile_ids][]"]);
            Assert.Equal("hi", form["text_conversation[text_messages][][content]"]);
            Wait.Until(() => created != null);
            Assert.Equal(11, created.LastMessage.Id);
            // Receivers leaves out the signed-in profile 5. Two members in all makes this no group
            // chat.
            Assert.Equal(new long?[] { 7 }, created.Receivers.Select(p => p.Id));
            Assert.False(created.IsGroupChat);
        }

        // A TextMessage pushed on the device channel (create, then update) raises IncomingTextEvent with the message and its state for me.
        [Fact]
        public void PushedTextMessageRaisesIncomingText()
        {
            var device = Given.SignedInWithDevice(Server);
            // The JSON stops inside the receipt state, and each push below completes it with
            // "sent" or "read".
            const string message = "{\"id\":11,\"content\":\"hi\",\"noisy?\":true,\"profile\":{\"id\":7},\"text_conversation\":{\"id\":3,\"lock_version\":2},\"receipts\":[{\"profile_id\":5,\"state\":\"";

            Push.Push(device, "create", "TextMessage", message + "sent\"}]}");
            Push.Push(device, "update", "TextMessage", message + "read\"}]}");

            // IsNew tells the create push apart from the update push.
            var created = Events.WaitFor<IncomingTextEvent>(e => e.IsNew).ReceivedMessage;
            Assert.Equal("hi", created.Content);
            Assert.Equal(3, created.TextConversation.Id);
            Assert.True(created.IsNoisy);
            // The sender is profile 7, not the signed-in profile 5, so the message isn't our own.
            Assert.False(created.IsOwnMessage);
            Assert.Equal(MessageState.Sent, created.StateForCurrentUser);
            Assert.Equal(MessageState.Read, Events.WaitFor<IncomingTextEvent>(e => !e.IsNew).ReceivedMessage.StateForCurrentUser);
        }

        // A message is marked read (POST .../text_messages/{id}/read) and the conversation read (POST /text_conversations/{id}/read).
        [Fact]
        public void ReadReceiptsReachTheServer()
        {
            Given.SignedIn();
            var conversation = new TextConversation { Id = 3 };
            Server.Respond("POST", "/text_conversations/3/text_messages/11/read", 200, "{\"id\":11}")
                  .Respond("POST", "/text_conversations/3/read", 200, "{\"id\":3}");
            bool read = false;

            new TextMessage { Id = 11, TextConversation = conversation }.MarkState(TextMessageAction.MessageAction.read);
            new TextConversationReadAction(conversation).Do(() => read = true);

            Server.WaitFor("POST", "/text_conversations/3/text_messages/11/read");
            Server.WaitFor("POST", "/text_conversations/3/read");
            Wait.Until(() => read);
        }

        // Typing indicators published on the conversation's channel reach its publish actions, with who is typing; other pushes don't.
        [Fact]
        public void TypingIndicatorsArriveOnTheConversationChannel()
        {
            var conversation = EvmevoSerialization.Instance.FromWire<TextConversation>("{\"id\":3,\"channel\":\"/text_conversations/3\"}");
            TypingIndicatorOn on = null;
            TypingIndicatorOff off = null;
            conversation.AddPublishAction<TypingIndicatorOn>(a => on = a);
            conversation.AddPublishAction<TypingIndicatorOff>(a => off = a);

            // Neither a "create" on the right channel nor a "publish" on another channel reaches
            // the publish actions. Push runs the actions at once, so no wait is needed.
            Push.Push("/text_conversations/3", "create", "TypingIndicatorOn", null, bob);
            Push.Push("/text_conversations/4", "publish", "TypingIndicatorOn", null, bob);
            Assert.Null(on);
            Push.Push("/text_conversations/3", "publish", "TypingIndicatorOn", null, bob);
            // From is the very Profile instance that was pushed.
            Assert.Same(bob, on.From);
            Assert.Null(off);
            Push.Push("/text_conversations/3", "publish", "TypingIndicatorOff", null, bob);
            Assert.Same(bob, off.From);
        }

        // An attached file goes out multipart as text_message[attachment], with its MIME type. (CheckFileInfo's
        // checks end in DialogHelper, which Mono can't load: the missing-file, blacklist and size branches can't run here.)
        [Fact]
        public void AttachmentIsUploadedMultipart()
        {
            var path = Path.Combine(Path.GetTempPath(), "t3-notes.txt");
            File.WriteAllText(path, "file body");
            Server.Respond("POST", "/text_conversations/3/text_messages", 201, "{\"id\":12}");

            EvmevoRepository<TextMessage>.Instance.Create(new TextMessage { Content = "see", Attachment = new Attachment(path), TextConversation = new TextConversation { Id = 3 } }, m => { }, null);

            var request = Server.WaitFor("POST", "/text_conversations/3/text_messages");
            // The file is deleted before the asserts, so a failing assert leaves no file behind.
            File.Delete(path);
            Assert.StartsWith("multipart/form-data", request.ContentType);
            Assert.Contains("name=\"text_message[attachment]\"; filename=\"t3-notes.txt\"", request.Body);
            // The .txt extension gives the text/plain part type.
            Assert.Contains("Content-Type: text/plain\r\n\r\nfile body", request.Body);
            Assert.Contains("name=\"text_message[content]\"\r\n\r\nsee", request.Body);
        }

        // History: older pages (?page=n) and the messages before/after one, for conversations and rooms.
        [Fact]
        public void HistoryPagesAndWindows()
        {
            Server.Respond("GET", "/text_conversations/3/text_messages", 200, "[{\"id\":10,\"content\":\"older\"}]")
                  .Respond("GET", "/chat_rooms/4/chat_room_messages", 200, "[{\"id\":20,\"content\":\"room\"}]");
            var conversation = new TextConversation { Id = 3 };
            var room = new ChatRoom { Id = 4 };
            var page = new Dictionary<string, object> { { "page", 2 } };
            var loaded = new List<AbstractMessage>();
            // Locked because the six callbacks may come in on different threads.
            Action<IEnumerable<AbstractMessage>> keep = l => { lock (loaded) loaded.AddRange(l); };

            EvmevoRepository<TextMessage>.Instance.Load(new TextMessage { TextConversation = conversation }, page, keep, null);
            EvmevoRepository<MessageSearchConversationBefore>.Instance.Load(new MessageSearchConversationBefore { ParentId = 3, Id = 10 }, null, keep, null);
            EvmevoRepository<MessageSearchConversationAfter>.Instance.Load(new MessageSearchConversationAfter { ParentId = 3, Id = 12 }, null, keep, null);
            EvmevoRepository<ChatRoomMessage>.Instance.Load(new ChatRoomMessage { ChatRoom = room }, page, keep, null);
            EvmevoRepository<MessageSearchRoomBefore>.Instance.Load(new MessageSearchRoomBefore { ParentId = 4, Id = 20 }, null, keep, null);
            EvmevoRepository<MessageSearchRoomAfter>.Instance.Load(new MessageSearchRoomAfter { ParentId = 4, Id = 22 }, null, keep, null);

            // Each answer holds one message, so six items mean all six answers arrived.
            Wait.Until(() => { lock (loaded) return loaded.Count == 6; });
            // Sorted because the six loads run at once and reach the server in any order.
            var queries = Server.Requests.Select(r => r.Path + "?" + string.Join("&", r.Query.AllKeys.Select(k => k + "=" + r.Query[k]))).OrderBy(q => q);
            Assert.Equal(new[]
            {
                "/chat_rooms/4/chat_room_messages?after=22", "/chat_rooms/4/chat_room_messages?before=20", "/chat_rooms/4/chat_room_messages?page=2",
                "/text_conversations/3/text_messages?after=12", "/text_conversations/3/text_messages?before=10", "/text_conversations/3/text_messages?page=2"
            }, queries);
        }

        // SaveAttachmentViewModel downloads the attachment with the session cookie into the download folder.
        [Fact]
        public void SaveAttachmentDownloadsIntoTheDownloadFolder()
        {
            RestRequestManager.Instance.SetAuthToken("tok");
            Server.Respond("GET", "/attachments/1/notes.txt", 200, "file body");
            // A random name, so no existing download is overwritten or deleted.
            var name = "t3-" + Guid.NewGuid().ToString("N") + ".txt";
            var downloads = FileHelper.GetDownloadFolder();
            // This remembers whether the folder was made here; only then is it removed afterwards.
            bool made = !Directory.Exists(downloads);
            Directory.CreateDirectory(downloads);
            try
            {
                var vm = new SaveAttachmentViewModel(name, new Uri(ConfigManager.AppSettings.relay_url + "/attachments/1/notes.txt"), 9);

                Wait.Until(() => vm.DownloadCompleted);
                Assert.Equal(Path.Combine(downloads, name), vm.FilePath);
                Assert.Equal("file body", File.ReadAllText(vm.FilePath));
                Assert.Contains("_relay_session=tok", Server.WaitFor("GET", "/attachments/1/notes.txt").Headers["Cookie"]);
            }
            finally
            {
                File.Delete(Path.Combine(downloads, name));
                if (made)
                {
                    Directory.Delete(downloads, true);
                }
            }
        }

        // The image viewer's download (WindowsImageViewerViewModel holds a WPF BitmapImage and can't load here): relay_url + the attachment URL, with the session cookie.
        [Fact]
        public void ImageIsDownloadedWithTheSessionCookie()
        {
            RestRequestManager.Instance.SetAuthToken("tok");
            Server.Respond("GET", "/attachments/2/pic.png", 200, "PNG");
            var attachment = EvmevoSerialization.Instance.FromWire<Attachment>("{\"url\":\"/attachments/2/pic.png\",\"filename\":\"pic.png\",\"content_type\":\"image/png\",\"size\":3}");
            byte[] image = null;

            // The attachment's Url is relative, so it is appended to relay_url.
            RestRequestManager.Instance.DownloadData(new Uri(ConfigManager.AppSettings.relay_url + attachment.Url), (r, t, s) => { }, d => image = d, (c, e) => { });

            Wait.Until(() => image != null);
            Assert.True(attachment.IsImage);
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(image));
            Assert.Contains("_relay_session=tok", Server.WaitFor("GET", "/attachments/2/pic.png").Headers["Cookie"]);
        }

        // Rule: TextConversationManager.LoadAllConversations asks for group conversations too and keeps each conversation once; it finds one by its other members; a saved conversation is hidden on the server, a new one is not.
        [Fact]
        public void ManagerLoadsConversationsOnce()
        {
            Given.SignedIn();
            var manager = Given.Bare<TextConversationManager>();
            // The constructor never ran, so the conversation list is set by reflection.
            typeof(TextConversationManager).GetField("_conversations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(manager, new List<TextConversation>());
            Server.Respond("GET", "/text_conversations", 200, "[{\"id\":3,\"profiles\":[{\"id\":5},{\"id\":7}]},{\"id\":4,\"profiles\":[{\"id\":5},{\"id\":7},{\"id\":8}]}]");
            int loads = 0;

            // Conversation 4 is added locally before the loads. The server also returns it, and it
            // must still appear only once.
            manager.AddTextConversation(new TextConversation { Id = 4, Profiles = new List<Profile> { bob, new Profile { Id = 8 } } });
            manager.LoadAllConversations(l => loads++, null);
            Wait.Until(() => loads == 1);
            manager.LoadAllConversations(l => loads++, null);
            Wait.Until(() => loads == 2);

            Assert.Equal("True", Server.WaitFor("GET", "/text_conversations").Query["group_messaging"]);
            // After two loads each conversation is listed once, with the local one first.
            Assert.Equal(new long?[] { 4, 3 }, manager.GetConversations().Select(c => c.Id));
            // Only conversation 3 has Bob as its sole other member; conversation 4 also has
            // profile 8.
            Assert.Equal(3, manager.GetTextConversationForProfiles(new HashSet<Profile> { bob }).Id);

            Server.Respond("POST", "/text_conversations/3/hide", 200, "{}");
            // A conversation without an id is new, so hiding it sends nothing.
            manager.HideActiveConversation(new TextConversation());
            manager.HideActiveConversation(new TextConversation { Id = 3 });
            Server.WaitFor("POST", "/text_conversations/3/hide");
            // Three requests: two loads and the one hide.
            Assert.Equal(3, Server.Requests.Count);
        }

        // Rule: the open conversations are saved protected as "id;id", read back, and reset.
        [Fact]
        public void ManagerKeepsTheActiveConversations()
        {
            var manager = Given.Bare<TextConversationManager>();

            manager.SaveActiveConversations(new List<long> { 3, 8 });
            // The stored value is protected, so it never equals the plain "3;8".
            Assert.NotEqual("3;8", ConfigManager.AppSettings.ProtectedActiveConversations);
            Assert.Equal(new long[] { 3, 8 }, manager.GetActiveConversations());
            manager.ResetActiveConversations();
            Assert.Empty(manager.GetActiveConversations());
        }

        // Rule: the recent and favorite conversation lists: loaded from their URLs; a failure reaches the caller's error action.
        [Fact]
        public void ManagerLoadsRecentAndFavoriteConversations()
        {
            var manager = Given.Bare<TextConversationManager>();
            Server.Respond("GET", "/recent_text_conversations", 200, "[{\"id\":3,\"group?\":false,\"profile_ids\":[7]}]");
            IList<RecentTextConversation> recent = null;
            bool favoritesFailed = false;

            manager.LoadOpenTextConversations(l => recent = l, null);
            // No route is set for the favorites, so the server answers 404 and the error action
            // runs.
            manager.LoadFavoriteTextConversations(l => { }, () => favoritesFailed = true);

            Wait.Until(() => recent != null && favoritesFailed);
            Assert.Equal(7, recent.Single().ProfileIds.Single());
            Server.WaitFor("GET", "/favorite_text_conversations");
        }
    }
}
