/*
 * View model for a dialog that shows dial-in details and lets the user leave the call. DialIn and
 * Passcode are bindable strings that raise change notifications through SetValueAndRaiseEvent.
 * LeaveCall closes the hosting window and then broadcasts a LeaveCallEvent.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using EventManager = RenveDex.Managers.EventManager;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System.Windows;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class AudioReconnectViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by whoever opens the dialog; when it is null, leaving still sends the event but no
        /// window is closed.
        /// </summary>
        public Window window { get; set; }

        #region Commands

        public ICommand LeaveCall
        {
            get
            {
                return new DelegateCommand(LeaveMeeting);
            }
        }

        #endregion

        #region Properties

        private string dialIn;
        public string DialIn
        {
            get { return dialIn; }
            set
            {
                SetValueAndRaiseEvent(ref dialIn, value, () => DialIn);
            }
        }

        private string passcode;
        public string Passcode
        {
            get { return passcode; }
            set
            {
                SetValueAndRaiseEvent(ref passcode, value, () => Passcode);
            }
        }

        #endregion

        #region Private Methods

        private void LeaveMeeting()
        {
            if (window != null)
            {
                WindowManager.Instance.CloseNotificationWindow(this.window);
            }

            EventManager.Instance.Send<LeaveCallEvent>(new LeaveCallEvent());
        }

        #endregion
    }
}
