/*
 * Tray notification whose title and message are fixed at construction. CloseCommand closes the
 * associated popup if one is set, and LearnMoreCommand is left for the creator to assign.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace RenveDex.ViewModels
{
    public class BaseTaskNotificationViewModel : BaseNotificationViewModel
    {
        public BaseTaskNotificationViewModel(string title, string message)
        {
            Title = title;
            Message = message;
        }

        #region Commands

        public ICommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new command instance bound to
                // CloseNotification.
                return new DelegateCommand(CloseNotification);
            }
        }

        public void CloseNotification()
        {
            if (this.AssociatedPopup != null)
            {
                WindowManager.Instance.CloseNotification(this.AssociatedPopup);
            }
        }

        public ICommand LearnMoreCommand { get; set; }
        #endregion
        
        
        #region Properties

        public string Title { get; private set; }

        public string Message { get; private set; }

        #endregion
    }
}
