/*
 * Binds the inherited mention fields to the present-mentions remote resource and type.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/present_chat_room_mentions", RemoteType = "present_chat_room_mentions")]
    public class PresentChatRoomMention : ChatRoomMention { }
}
