/*
 * Text conversation between profiles, either one-to-one or a group. Profiles, messages and counts
 * are read from the server, while InitialProfiles and InitialTextMessages are written in the
 * create request. The initial profiles go out as ids under profile_ids, and ids read back under
 * the same key land in ProfileIds. Unread and missed-call counts are dictionaries keyed by profile
 * Id as a string, and the public methods go through two private helpers to read and write them.
 */
using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations", RemoteType = "text_conversation")]
    public class TextConversation : EvmevoModel
    {
        [DeserializeFrom("display_name")]
        public string DisplayName { get; set; }

        [DeserializeFrom("profiles")]
        public List<Profile> Profiles { get; set; }

        [SerializeRefPropertyTo("Id", "profile_ids")]
        public List<Profile> InitialProfiles { get; set; }

        [DeserializeFrom("text_messages"), SerializeTo("text_messages")]
        public List<TextMessage> InitialTextMessages { get; set; }

        [DeserializeFrom("last_message")]
        public TextMessage LastMessage { get; set; }

        [DeserializeFrom("presence_channel")]
        public string PresenceChannel { get; set; }

        [DeserializeFrom("group?")]
        public bool? IsGroup { get; set; }

        [DeserializeFrom("profile_ids")]
        public List<long> ProfileIds { get; set; }

        [DeserializeFrom("thread")]
        public TextConversationThread Thread { get; set; }

        [DeserializeFrom("unread_counts")]
        public Dictionary<string, int> UnreadCounts { get; set; }

        [DeserializeFrom("unread_missed_call_counts")]
        public Dictionary<string, int> UnreadMissedCallCounts { get; set; }

        public FavoriteAction FavoriteAction { get; set; }

        /// <summary>
        /// Everyone in the conversation but the current user.
        /// </summary>
        public HashSet<Profile> Receivers
        {
            // The set is rebuilt on each get, so changes made to a returned set are not kept. The
            // result is null rather than empty when Profiles is null.
            get { return Profiles == null ? null : new HashSet<Profile>(Profiles.Where(p => !p.IsCurrentUser)); }
        }

        public Profile Receiver
        {
            // When there are several receivers, HashSet order decides which one is returned.
            get { return Receivers == null ? null : Receivers.FirstOrDefault(); }
        }

        public bool IsGroupChat
        {
            // The server's group? flag wins when present. Without it, Profiles = [me, A, B] gives
            // two receivers, so this returns true.
            get { return IsGroup.HasValue ? IsGroup.Value : Receivers != null && Receivers.Count > 1; }
        }

        public bool ShowMissedCallBadge
        {
            get { return GetCountForProfile(UnreadMissedCallCounts, UserManager.Instance.GetUser()) > 0; }
        }

        public int GetUnreadCountForProfile(Profile profile)
        {
            return GetCountForProfile(UnreadCounts, profile);
        }

        public void SetUnreadCountForProfile(Profile profile, int count)
        {
            UnreadCounts = SetCountForProfile(UnreadCounts, profile, count);
        }

        public void SetUnreadMissedCallCountForProfile(Profile profile, int count)
        {
            UnreadMissedCallCounts = SetCountForProfile(UnreadMissedCallCounts, profile, count);
        }

        private static int GetCountForProfile(Dictionary<string, int> counts, Profile profile)
        {
            int count;
            // A missing profile, dictionary or key each counts as 0. A profile with Id 42 looks up
            // the key "42".
            return profile != null && counts != null && counts.TryGetValue(profile.Id.ToString(), out count) ? count : 0;
        }

        private static Dictionary<string, int> SetCountForProfile(Dictionary<string, int> counts, Profile profile, int count)
        {
            // Creates the dictionary when it is absent and returns it, so callers must assign the
            // result back. A null profile leaves every count unchanged.
            counts = counts ?? new Dictionary<string, int>();
            if (profile != null)
            {
                counts[profile.Id.ToString()] = count;
            }
            return counts;
        }
    }
}
