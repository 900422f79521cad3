/*
 * Reports a delivered or read state for one message. The path takes the message's conversation id,
 * the message id and the chosen Action, and the response root fills Message.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{text_conversation_id}/text_messages/{text_message_id}/{action}",
        RemoteType = "text_message",
        URLParameterBindings = new String[]{"text_conversation_id","Message.TextConversation.Id",
                                            "text_message_id","Message.Id",
                                            "action","Action"
        })]
    public class TextMessageAction:EvmevoModel
    {
        public enum MessageAction
        {
            delivered,
            read
        }
        public TextMessageAction() { }
        // Both arguments feed the path: the message supplies its own id and its conversation's id.
        public TextMessageAction(TextMessage message, MessageAction action)
        {
            this.Message = message;
            this.Action = action;
        }
        [DeserializeFrom("/")]
        public TextMessage Message { get; set; }
        public MessageAction Action { get; set; }
    }
}
