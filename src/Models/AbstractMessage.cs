/*
 * Describes a chat message as read from the server: its text, sender profile and attachment, plus
 * the target and parent it belongs to, along with local flags for search results and list
 * position.
 */
#region

using RenveDex.Models.Serialization;

#endregion

namespace RenveDex.Models
{
    public abstract class AbstractMessage : EvmevoModel, IAttachable
    {

        [DeserializeFrom("content"), SerializeTo("content")]
        public string Content { get; set; }

        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        [DeserializeFrom("attachment"), SerializeTo("attachment")]
        public Attachment Attachment { get; set; }

        [DeserializeFrom("attachment_only")]
        public bool IsAttachmentOnly { get; set; }

        /// <summary>
        /// These four flags carry no serialization attributes, so they hold client-side state only
        /// and are never filled from or sent to the server.
        /// </summary>
        public bool IsSearched { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        public bool IsResult { get; set; }

        [DeserializeFrom("target_type")]
        public string TargetType { get; set; }

        [DeserializeFrom("target_id")]
        public long? TargetId { get; set; }

        [DeserializeFrom("parent_id")]
        public long? ParentId { get; set; }

        [DeserializeFrom("parent_type")]
        public string ParentType { get; set; }

        [DeserializeFrom("display_name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// False whenever no Profile is attached.
        /// </summary>
        public bool IsOwnMessage
        {
            get { return Profile != null && Profile.IsCurrentUser; }
        }
    }
}
