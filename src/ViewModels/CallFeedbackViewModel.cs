/*
 * Holds the feedback a user gives for one call: free-text comments, an attach flag that starts
 * true, and a rating kept as a string that starts at "5". Send closes the feedback window and then
 * hands all four values, including the call id from the constructor, to FeedbackHelper. Cancel
 * only closes the window, which WindowManager finds by this view-model type.
 */
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;

namespace RenveDex.ViewModels
{
    public class CallFeedbackViewModel : BaseViewModel
    {
        private string _comments = string.Empty ;
        private bool isAttached = true;
        private string _ratingValue = "5";
        private string _callId = string.Empty;

        #region public properties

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
            set { SetValueAndRaiseEvent(ref isAttached ,value, () => IsAttached , isAttached); }
        }

        public string RatingValue
        {
            get { return _ratingValue; }
            set { SetValueAndRaiseEvent(ref _ratingValue, value, () => RatingValue, _ratingValue); }
        }
        #endregion

        #region public commands

        public ICommand CancelCommand
        {
            get
            {
                // Each read of a command property builds a new DelegateCommand; none is cached.
                return new DelegateCommand(CloseFeedbackWindow);
            }
        }

        public ICommand SendCommand
        {
            get
            {
                return new DelegateCommand(SendFeedback);
            }
        }
        #endregion

        public CallFeedbackViewModel(string callId)
        {
            _callId = callId;
            return;
        }

        #region private functions
        private void CloseFeedbackWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(CallFeedbackViewModel));
        }

        private void SendFeedback()
        {
            // The window is closed before the values are sent; Comments, IsAttached and
            // RatingValue are still read from this view model afterwards.
            CloseFeedbackWindow();
            FeedbackHelper.SendFeedBack(Comments, IsAttached, _callId, RatingValue);
            return;
        }

        #endregion
    }

}//namespace RenveDex.ViewModels
