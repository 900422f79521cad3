/*
 * Request for marking a mention read: the mention's Id fills the URL, and the response is read
 * from "/" into Mention, which gives ChatRoomMention.MarkRead the updated state and lock version.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_room_mentions/{mention_id}/read", RemoteType = "chat_room_mention", URLParameterBindings = new[] { "mention_id", "Mention.Id" })]
    public class ChatRoomMentionReadAction : EvmevoModel
    {
        public ChatRoomMentionReadAction() { }

        public ChatRoomMentionReadAction(ChatRoomMention mention)
        {
            Mention = mention;
        }

        #region Serializable
        [DeserializeFrom("/")]
        public ChatRoomMention Mention { get; set; }
        #endregion
    }
}
