using RenveDex.ViewModels;

namespace RenveDex.Events
{
    /// <summary>
    /// Carries the conversation view model to add to favorites.
    /// </summary>
    public class AddContactToFavoriteEvent : EvmevoBaseEvent
    {
        public ConversationViewModel ConversationVM { get; set; }
    }
}
