/*
 * Looks up text conversation messages by target: {text_conversation_id} binds to ParentId and
 * {target_id} binds to TargetId.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{text_conversation_id}/text_messages?target_id={target_id}",
        URLParameterBindings = new[] { "text_conversation_id", "ParentId", "target_id", "TargetId" })]
    public class MessageTextConversationResults : TextMessage { }
}
