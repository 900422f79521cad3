/*
 * Event naming the tab's view model to close. Two constructors accept either a conversation or a
 * room view model. It does not derive from EvmevoBaseEvent.
 */
using RenveDex.ViewModels;

namespace RenveDex.Events
{
    public class CloseTabEvent
    {
        #region Public Constructors

        public CloseTabEvent(ConversationViewModel vm)
        {
            ViewModel = vm;
        }

		public CloseTabEvent(RoomViewModel vm)
        {
            ViewModel = vm;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Set only by the constructors, so subscribers cast it to tell conversation from room.
        /// </summary>
        public BaseViewModel ViewModel { get; private set; }

        #endregion Public Properties
    }
}
