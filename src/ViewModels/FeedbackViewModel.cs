/*
 * Collects a feedback comment and an attach option, then closes its window and hands both to
 * FeedbackHelper. Attaching is on by default, so Send is enabled from the start.
 */
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;

namespace RenveDex.ViewModels
{
    /// <summary>
    /// FeedBack - View Model
    /// </summary>
    public class FeedbackViewModel : BaseViewModel
    {
        private string _comments = string.Empty;
        /// <summary>
        /// Defaults to true, which alone enables Send.
        /// </summary>
        private bool isAttached = true;

        public string Comments
        {
            get { return _comments; }
            set
            {
                SetValueAndRaiseEvent(ref _comments, value, () => Comments, _comments);
            }
        }

        public bool IsAttached
        {
            get { return isAttached; }
            set
            {
                SetValueAndRaiseEvent(ref isAttached, value, () => IsAttached, isAttached);
            }
        }

        /// <summary>
        /// Cancel command
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new DelegateCommand(CloseFeedbackWindow); }
        }

        /// <summary>
        /// Send command
        /// </summary>
        public ICommand SendCommand
        {
            get { return new DelegateCommand(SendFeedback, CanExecute); }
        }

        private void CloseFeedbackWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(FeedbackViewModel));
        }

        private void SendFeedback()
        {
            // The window is closed before the feedback is sent.
            CloseFeedbackWindow();

            FeedbackHelper.SendFeedBack(Comments, IsAttached);
        }

        private bool CanExecute()
        {
            // Example: an empty comment with IsAttached true can still be sent; a blank comment
            // with IsAttached false cannot.
            return !string.IsNullOrWhiteSpace(Comments) || IsAttached;
        }
    }
}
