/*
 * Saves unsent chat input and attachment paths for open conversations and chat rooms as one JSON
 * string in the app settings, and puts them back later. GetMessageDraftAsJson builds the JSON from
 * the window's view models and SaveMessageDraft stores it. LoadMessageDraft reads the stored
 * string and matches drafts to view models by Id, with conversations and rooms kept in separate
 * lists.
 */
using System.Linq;
using System.Collections.Generic;
using RenveDex.ViewModels;
using Newtonsoft.Json;

namespace RenveDex.Managers
{
    public static class MessageDraftManager
    {
        /// <summary>
        /// Shape of the stored JSON; Newtonsoft uses these property names as keys, so renaming them
        /// leaves drafts already saved unmatched.
        /// </summary>
        internal class MessageDraftContainer
        {
            public IEnumerable<MessageDraft> TextMessages { get; set; }
            public IEnumerable<MessageDraft> ChatRoomMessages { get; set; }
        }

        internal class MessageDraft
        {
            public long Id { get; set; }
            public string Content { get; set; }
            public string Attachment { get; set; }
        }

        public static string GetMessageDraftAsJson(AppWindowViewModel vm)
        {
            // Conversations are kept only if they have an Id and either an attachment or non-empty
            // input; rooms are kept if they have an attachment or a non-empty input box.
            var c = vm.ActiveConversations.Where(conversation => conversation.Conversation.Id != null && (conversation.AttachFilePath != null || !string.IsNullOrEmpty(conversation.ChatInput)));
            var r = vm.ActiveRooms.Where(room => room.AttachFilePath != null || (room.ChatInputBox != null && !string.IsNullOrEmpty(room.ChatInputBox.Content)));
            // The queries are lazy and only run while SerializeObject walks the container.
            var container = new MessageDraftContainer
            {
                TextMessages = from conv in c
                               select new MessageDraft
                               {
                                   Id = conv.Conversation.Id.Value,
                                   Content = conv.ChatInput,
                                   Attachment = conv.AttachFilePath
                               },
                ChatRoomMessages = from room in r
                                   select new MessageDraft
                                   {
                                       Id = room.ChatRoom.Id.Value,
                                       Content = room.ChatInputBox != null ? room.ChatInputBox.Content : room.ContentDraft,
                                       Attachment = room.AttachFilePath
                                   }
            };

            return JsonConvert.SerializeObject(container);
        }

        public static void SaveMessageDraft(string json)
        {
            ConfigManager.AppSettings.MessageDraft = json;
            ConfigManager.Save();
        }
        
        /// <summary>
        /// T picks the list to fill; other types are ignored, as are a null list and an empty saved
        /// string.
        /// </summary>
        public static void LoadMessageDraft<T>(IEnumerable<T> viewModels)
        {
            if (viewModels == null) return;
            var json = ConfigManager.AppSettings.MessageDraft;
            if (string.IsNullOrEmpty(json)) return;
            var container = JsonConvert.DeserializeObject<MessageDraftContainer>(json);

            if (typeof(T) == typeof(ConversationViewModel))
            {
                SetMessageDraftFromContainer((IEnumerable<ConversationViewModel>)viewModels, container);
            }
            else if (typeof(T) == typeof(RoomViewModel))
            {
                SetMessageDraftFromContainer((IEnumerable<RoomViewModel>)viewModels, container);
            }
        }

        private static void SetMessageDraftFromContainer(IEnumerable<ConversationViewModel> convs, MessageDraftContainer container)
        {
            foreach (var conv in convs)
            {
                if (conv.Conversation.IsNew) continue;
                // With duplicate Ids the first draft wins; conversations without a match keep
                // their current input.
                var draft = container.TextMessages.FirstOrDefault(d => d.Id == conv.Conversation.Id.Value);
                if (draft == null) continue;
                conv.ChatInput = draft.Content;
                conv.AttachFilePath = draft.Attachment;
            }
        }

        private static void SetMessageDraftFromContainer(IEnumerable<RoomViewModel> rooms, MessageDraftContainer container)
        {
            foreach (var room in rooms)
            {
                var draft = container.ChatRoomMessages.FirstOrDefault(d => d.Id == room.ChatRoom.Id.Value);
                if (draft == null) continue;
                // Rooms without an input box get the text in ContentDraft instead.
                if (room.ChatInputBox == null)
                {
                    room.ContentDraft = draft.Content;                    
                }
                else
                {
                    room.ChatInputBox.Content = draft.Content;
                }
                // Overwritten even when the draft had no attachment, so it can become null.
                room.AttachFilePath = draft.Attachment;
            }
        }
    }
}
