/*
 * Loads chat room messages before a given message: {chat_room_id} binds to ParentId and
 * {message_id} binds to Id.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{chat_room_id}/chat_room_messages?before={message_id}",
        URLParameterBindings = new[] { "chat_room_id", "ParentId", "message_id", "Id" })]
    public class MessageSearchRoomBefore : ChatRoomMessage { }
}
