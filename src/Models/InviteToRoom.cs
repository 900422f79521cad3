/*
 * Invites profiles to a chat room. ProfileIds are serialized as profile_ids, {chat_room_id} comes
 * from ChatRoom.Id, and ChatRoom is read from the "/" path.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{chat_room_id}/invite",
        RemoteType = "chat_room",
        URLParameterBindings = new[] { "chat_room_id", "ChatRoom.Id" })]
    public class InviteToRoom : EvmevoModel
    {
        [DeserializeFrom("/")]
        public ChatRoom ChatRoom { get; set; }

        [SerializeTo("profile_ids")]
        public List<long> ProfileIds { get; set; }
    }
}
