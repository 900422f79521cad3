/*
 * Binds the inherited mention fields to the all-mentions remote resource and type.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/all_chat_room_mentions", RemoteType = "all_chat_room_mentions")]
    public class AllChatRoomMention : ChatRoomMention { }
}
