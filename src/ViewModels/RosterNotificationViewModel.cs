/*
 * Tray popup announcing roster activity for one meeting and titled with that meeting's summary.
 * ShowCall closes the popup, then opens the roster window only when the app window's roster
 * already shows this same meeting.
 */
using System;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;

namespace RenveDex.ViewModels
{
    public class RosterNotificationViewModel : BaseNotificationViewModel
    {
        #region Constructors
        /// <summary>
        /// meeting must be non-null, because its Summary is read here.
        /// </summary>
        public RosterNotificationViewModel(Meeting meeting, string message)
        {
            this.Meeting = meeting;
            this.Title = meeting.Summary;
            this.Message = message;
        }
        #endregion

        #region Properties
        public string Title { get; private set; }

        public string Message { get; private set; }

        public Meeting Meeting { get; private set; }
        #endregion
        #region Commands

        public ICommand CloseCommand
        {
            get 
            {
                return new DelegateCommand(CloseNotification);
            }
        }

        public ICommand ShowCallCommand
        {
            get
            {
                return new DelegateCommand(ShowCall); 
            }
        }
        #endregion

        #region Private Methods
        private void CloseNotification()
        {
            if (this.AssociatedPopup != null)
            {
                WindowManager.Instance.CloseNotification(this.AssociatedPopup);
            }
        }

        public void ShowCall()
        {
            CloseNotification();
            var wVM = WindowManager.Instance.GetAppWindowViewModel();
            // Compares with Meeting.Equals against the roster's current meeting; for a different
            // meeting, or when no app window view model is returned, only the popup closes.
            if (wVM != null && this.Meeting.Equals(wVM.RosterViewModel.CurrentMeeting))
            {
                wVM.CurrentMeeting = this.Meeting;
                WindowManager.Instance.ShowWindow(typeof(RosterViewModel));
            }
        }

        #endregion
    }
}
