/*
 * Chat room subclass served from /open_chat_rooms with its own remote type.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/open_chat_rooms", RemoteType = "open_chat_room")]
    public class OpenChatRoom : ChatRoom { }
}
