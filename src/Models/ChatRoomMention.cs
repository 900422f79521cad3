/*
 * Describes a mention of a profile inside a chat room message, located by offset and length within
 * it, along with the request that marks it read. MarkRead wraps this mention in a
 * ChatRoomMentionReadAction and creates it through the repository. On success, the callback copies
 * the returned state, lock version and update time back onto this instance. Two subclasses are
 * registered as known types so serialization accepts them wherever this base type appears.
 */
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using System;
using System.Runtime.Serialization;

namespace RenveDex.Models
{
    [KnownType(typeof(PresentChatRoomMention))]
    [KnownType(typeof(AllChatRoomMention))]
    [ResourceInfo("/chat_room_mentions", RemoteType = "chat_room_mentions")]
    public class ChatRoomMention : EvmevoModel
    {
        #region Serializable
        [DeserializeFrom("chat_room")]
        public ChatRoom ChatRoom { get; set; }

        [DeserializeFrom("chat_room_message")]
        public ChatRoomMessage ChatRoomMessage { get; set; }

        [DeserializeFrom("length")]
        [SerializeTo("length")]
        public int Length { get; set; }

        [DeserializeFrom("offset")]
        [SerializeTo("offset")]
        public int Offset { get; set; }

        /// <summary>
        /// Only the profile's Id is sent, under profile_id, while the full profile is read back
        /// from profile.
        /// </summary>
        [SerializeRefPropertyTo("Id", "profile_id")]
        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        [DeserializeFrom("state")]
        public MentionState State { get; set; }

        [DeserializeFrom("noisy?")]
        public bool IsNoisy { get; set; }
        #endregion

        public enum MentionState
        {
            Unread,
            Read,
        }

        public bool IsOwnMention
        {
            get { return Profile != null && Profile.IsCurrentUser; }
        }

        public bool MarkRead()
        {
            // Unsaved mentions (IsNew) and mentions already read are skipped and return false. A
            // true result means only that the request was issued: success or failure is reported
            // solely through the callbacks.
            if (!IsNew && State == MentionState.Unread)
            {
                LogManager.Instance.LogInfo(string.Format("Mention {0} is being set as read", Id));

                EvmevoRepository<ChatRoomMentionReadAction>.Instance.Create(new ChatRoomMentionReadAction(this),
                    action =>
                    {
                        State = action.Mention.State;
                        LockVersion = action.Mention.LockVersion;
                        UpdatedAt = action.UpdatedAt;
                        LogManager.Instance.LogInfo(string.Format("ChatRoom: Mention {0} has been set as read", Id));
                    },
                    (err) =>
                    {
                        LogManager.Instance.LogError(string.Format("Error setting mention {0}'s state...", Id));
                        err.ShowGeneralError(true);
                    }, true);

                return true;
            }
            
            return false;
        }
    }
}
