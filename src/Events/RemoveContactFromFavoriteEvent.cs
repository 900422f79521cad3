using RenveDex.ViewModels;

namespace RenveDex.Events
{
    /// <summary>
    /// Carries the conversation view model to remove from favorites.
    /// </summary>
    public class RemoveContactFromFavoriteEvent : EvmevoBaseEvent
    {
        public ConversationViewModel ConversationVM { get; set; }
    }
}
