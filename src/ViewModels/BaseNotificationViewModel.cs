/*
 * Base for tray popup view models: once RegisterEvent subscribes it, a
 * CloseAllTrayNotificationsEvent closes the popup in AssociatedPopup, and it does nothing while
 * that popup is unset.
 */
using RenveDex.Events;
using RenveDex.Managers;
using System.Windows.Controls.Primitives;

namespace RenveDex.ViewModels
{
    public class BaseNotificationViewModel : BaseViewModel
    {
        public Popup AssociatedPopup { get; set; }

        public void RegisterEvent()
        {
            EventManager.Instance.Register<CloseAllTrayNotificationsEvent>(this, HandleCloseAllPopups);
        }

        private void HandleCloseAllPopups(CloseAllTrayNotificationsEvent arg)
        {
            if (this.AssociatedPopup != null)
            {
                WindowManager.Instance.CloseNotification(this.AssociatedPopup);
            }
        }
    }
}
