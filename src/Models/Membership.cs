/*
 * Represents a member of a chat room under the room's memberships resource, whose URL takes its id
 * from ChatRoom. The profile id and role travel both ways, while the member id and member type
 * only come back from the server.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{chat_room_id}/memberships", RemoteType = "member", URLParameterBindings = new []{ "chat_room_id", "ChatRoom.Id" })]
    public class Membership : EvmevoModel
    {
        #region Serializable
        [DeserializeFrom("/")]
        public ChatRoom ChatRoom { get; set; }

        [DeserializeFrom("profile_id")]
        [SerializeTo("profile_id")]
        public long ProfileId { get; set; }

        [DeserializeFrom("role")]
        [SerializeTo("role")]
        public MembershipRole Role { get; set; }

        [DeserializeFrom("member_id")]
        public long MemberId { get; set; }

        [DeserializeFrom("member_type")]
        public MembershipType MembershipType { get; set; }
        #endregion
    }
}
