/*
 * Loads text messages after a given message: {text_conversation_id} binds to ParentId and
 * {message_id} binds to this message's Id.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{text_conversation_id}/text_messages?after={message_id}",
        URLParameterBindings = new[] { "text_conversation_id", "ParentId", "message_id", "Id" })]
    public class MessageSearchConversationAfter : TextMessage { }
}
