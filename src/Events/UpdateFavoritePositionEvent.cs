using RenveDex.Models;

namespace RenveDex.Events
{
    /// <summary>
    /// Pairs the conversation with its new Position among the favorites.
    /// </summary>
    public class UpdateFavoritePositionEvent : EvmevoBaseEvent
    {
        public TextConversation Conversation { get; set; }

        public int Position { get; set; }
    }
}
