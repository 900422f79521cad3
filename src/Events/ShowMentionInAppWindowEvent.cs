/*
 * Carries a chat room mention to handlers that show it in the app window.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class ShowMentionInAppWindowEvent
    {
        public ChatRoomMention Mention;
        public ShowMentionInAppWindowEvent(ChatRoomMention mention)
        {
            this.Mention = mention;
        }
    }
}
