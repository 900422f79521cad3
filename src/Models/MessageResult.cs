/*
 * Turns a message taken from search results into a text-conversation message or a chat-room
 * message. Both public methods create an empty message of the wanted type and pass it to CopyTo.
 * CopyTo takes the content fields from this message and the target and parent fields from the
 * MessageSearchResults.
 */
namespace RenveDex.Models
{
    /// <summary>
    /// One message of the context that a search result brings (<see cref="MessageSearchResults.Messages"/>).
    /// </summary>
    public class MessageResult : AbstractMessage
    {
        public TextMessage PraseToTextMessage(MessageSearchResults result)
        {
            return CopyTo(new TextMessage(), result);
        }

        public ChatRoomMessage PraseToChatRoomMessage(MessageSearchResults result)
        {
            return CopyTo(new ChatRoomMessage(), result);
        }

        /// <summary>
        /// Where the message lives comes from result, not from this message. A null result
        /// therefore fails at result.TargetType. The message passed in is filled and returned.
        /// </summary>
        private T CopyTo<T>(T message, MessageSearchResults result) where T : AbstractMessage
        {
            message.Id = Id;
            message.CreatedAt = CreatedAt;
            message.UpdatedAt = UpdatedAt;
            message.Content = Content;
            message.Profile = Profile;
            message.Attachment = Attachment;
            message.IsAttachmentOnly = IsAttachmentOnly;
            message.DisplayName = DisplayName;
            message.TargetType = result.TargetType;
            message.TargetId = result.TargetId;
            message.ParentType = result.ParentType;
            message.ParentId = result.ParentId;
            return message;
        }
    }
}
