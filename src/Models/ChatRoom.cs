/*
 * Chat room model read from and sent to /chat_rooms, with membership lists and per-profile unread
 * mention counts. The counts are kept in a dictionary keyed by the profile id as a string.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms", RemoteType = "chat_room")]
    public class ChatRoom : EvmevoModel
    {
        [DeserializeFrom("name"), SerializeTo("name")]
        public string Name { get; set; }

        [DeserializeFrom("client_uuid"), SerializeTo("client_uuid")]
        public string ClientUuid { get; set; }

        [DeserializeFrom("open?")]
        public bool IsOpen { get; set; }

        [DeserializeFrom("leavable?")]
        public bool Leavable { get; set; }

        [DeserializeFrom("auto_domain")]
        public string AutoDomain { get; set; }

        [DeserializeFrom("meeting_id")]
        public long? MeetingId { get; set; }

        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        [DeserializeFrom("subscribers")]
        public List<Profile> Subscribers { get; set; }

        [DeserializeFrom("non_subscribers")]
        public List<Profile> NonSubscribers { get; set; }

        [DeserializeFrom("chat_room_memberships")]
        public List<Membership> ChatRoomMemberships { get; set; }

        [DeserializeFrom("self_mention_count")]
        public long SelfMentionCount { get; set; }

        [DeserializeFrom("unread_mention_counts")]
        public Dictionary<string, long> UnreadMentionCounts { get; set; }

        public bool IsMeetingChat
        {
            // A room counts as a meeting chat whenever meeting_id is present.
            get { return MeetingId.HasValue; }
        }

        public long GetUnreadMentionCountForProfile(Profile profile)
        {
            long count;
            // Returns 0 for a null profile, a missing dictionary or a missing entry. For example,
            // profile Id 42 looks up the key "42".
            return profile != null && UnreadMentionCounts != null && UnreadMentionCounts.TryGetValue(profile.Id.ToString(), out count) ? count : 0;
        }

        public bool GetMentionForProfile(Profile profile)
        {
            return GetUnreadMentionCountForProfile(profile) > 0;
        }

        public void SetUnreadCountForProfile(Profile profile, int count)
        {
            if (UnreadMentionCounts == null)
            {
                // Created on the first write when the server sent no counts.
                UnreadMentionCounts = new Dictionary<string, long>();
            }
            // profile must not be null. An existing count for the same id is overwritten.
            UnreadMentionCounts[profile.Id.ToString()] = count;
        }
    }
}
