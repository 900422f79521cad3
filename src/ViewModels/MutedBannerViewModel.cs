/*
 * Backs a notification banner telling the user they were muted, with an optional unmute action.
 * Both commands close the banner through WindowManager when AssociatedPopup is set. UnmuteCommand
 * then sends a SetMuteToCurrentUserEvent with IsCurrentUserMuted false, so its handlers can
 * unmute.
 */
using System.Windows.Input;

using RenveDex.Helpers;
using RenveDex.Managers;
using EventManager = RenveDex.Managers.EventManager;
using System.Windows;
using RenveDex.Events;

namespace RenveDex.ViewModels
{
    public class MutedBannerViewModel : BaseNotificationViewModel
    {
        #region Public Methods
        public string Title { get; private set; }
        public string Message { get; private set; }
        /// <summary>
        /// Set from the constructor and left public so it can be changed afterwards.
        /// </summary>
        public bool ShowUnMute { get; set; }
        #endregion
        #region Protected Methods
        #endregion
        
        #region Commands / Actions

        public ICommand CloseCommand
        {
            get
            {
                return new DelegateCommand(CloseNotification);
            }
        }

        private void CloseNotification()
        {
            // Without an associated popup there is nothing to close, and the call is skipped.
            if (AssociatedPopup != null)
            {
                WindowManager.Instance.CloseNotification(AssociatedPopup);
            }
        }

        public ICommand UnmuteCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The banner closes before the unmute request goes out.
                    CloseNotification();
                    EventManager.Instance.Send<SetMuteToCurrentUserEvent>(new SetMuteToCurrentUserEvent() { IsCurrentUserMuted = false });
                });
            }
        }
        
        #endregion

        #region Constructors
        /// <summary>
        /// With no arguments, the banner shows placeholder text and offers unmute.
        /// </summary>
        public MutedBannerViewModel(string title = "Name of meeting", string message = "You were muted.", bool showUnMute = true)
        {
            Title = title;
            Message = message;
            ShowUnMute = showUnMute;
        }
        #endregion
    }
}
