/*
 * View model for a new-message tray notification. Clicking it sends the held message to the app
 * window (text) or to the meeting chat (chat room), then closes every tray notification. Closing
 * it dismisses only its own popup.
 */
using System.Windows.Input;

using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.ViewModels;

namespace RenveDex.Notifications {
    internal class NewTextNotificationViewModel : BaseNotificationViewModel {
        public NewTextNotificationViewModel(AbstractMessage message) {
            Message = message;
            ClickCommand = new DelegateCommand(ViewMessagesInApp);
            CloseCommand = new DelegateCommand(ClosePopup);
        }

        /// <summary>
        /// Wraps an empty TextMessage, so Message is not null even when no message is supplied.
        /// </summary>
        public NewTextNotificationViewModel() : this(new TextMessage()) {            
        }

        public AbstractMessage Message { get; private set; }
        public ICommand ClickCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// A message of any other type raises no view event but still closes all tray
        /// notifications.
        /// </summary>
        public void ViewMessagesInApp() {
            if (Message is TextMessage) {
                EventManager.Instance.Send(new ShowMessageInAppWindowEvent(Message as TextMessage));
            }
            else if (Message is ChatRoomMessage) {
                EventManager.Instance.Send(new ViewMeetingChatEvent());
            }
            
            EventManager.Instance.Send(new CloseAllTrayNotificationsEvent());
        }

        public void ClosePopup() {
            // AssociatedPopup comes from the base class; when it is unset, nothing is closed.
            if (AssociatedPopup != null) {
                WindowManager.Instance.CloseNotification(AssociatedPopup);
            }
        }
    }
}
