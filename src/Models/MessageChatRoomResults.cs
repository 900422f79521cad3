/*
 * Looks up chat room messages by target: {chat_room_id} binds to ParentId and {target_id} binds to
 * TargetId.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{chat_room_id}/chat_room_messages?target_id={target_id}",
        URLParameterBindings = new[] { "chat_room_id", "ParentId", "target_id", "TargetId" })]
    public class MessageChatRoomResults : ChatRoomMessage { }
}
