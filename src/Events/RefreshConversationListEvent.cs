/*
 * Event carrying a text conversation and whether it requires selection.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class RefreshConversationListEvent : EvmevoBaseEvent
    {
        public TextConversation Conversation { get; set; }

        public bool RequiresSelection { get; set; }
    }
}
