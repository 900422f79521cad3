/*
 * Backs the customer care feedback form with an email address, comment text and an attach option,
 * and a send that closes the window and hands the values to FeedbackHelper. The email is read from
 * application settings at construction and written back and saved on each change, so it carries
 * over to the next time the form opens. Send is enabled only when the comments are not blank or
 * the attach option is on.
 */
using System.Windows.Forms;
using System.Windows.Input;
using AudioDeviceUtil;
using RenveDex.Helpers;
using RenveDex.Managers;

namespace RenveDex.ViewModels
{
    public class ContactCustomerCareViewModel : BaseViewModel
    {
        #region Fields

        private string _emailAddress = string.Empty;
        private string _comments = string.Empty;
        /// <summary>
        /// Attach starts on, so Send is available as soon as the window opens even with no
        /// comments.
        /// </summary>
        private bool isAttached = true;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Email Address
        /// </summary>
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                SetValueAndRaiseEvent(ref _emailAddress, value, () => EmailAddress);
                // Every set writes and saves the settings, not only when feedback is actually
                // sent.
                ConfigManager.AppSettings.DefaultContactEmailAddress = value;
                ConfigManager.Save();
            }
        }

        /// <summary>
        /// Comments
        /// </summary>
        public string Comments 
        {
            get { return _comments; }
            set { SetValueAndRaiseEvent(ref _comments, value, () => Comments); }
        }

        public bool IsAttached
        {
            get 
            { 
                return isAttached; 
            }
            set 
            { 
                SetValueAndRaiseEvent(ref isAttached, value, () => IsAttached, isAttached);
            }
        }

        #endregion Properties

        #region Constructors

        public ContactCustomerCareViewModel()
        {
            // The field is set directly, bypassing the setter, so construction neither saves
            // settings nor raises change notification.
            _emailAddress = ConfigManager.AppSettings.DefaultContactEmailAddress;
            
        }

        #endregion

        #region Commands
        /// <summary>
        /// Cancel 
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new DelegateCommand(CloseContactCustomerCareWindow); }
        }

        /// <summary>
        /// Send
        /// </summary>
        public ICommand SendCommand
        {
            get { return new DelegateCommand(SendFeedback, CanExecute); }
        }

        #endregion Commands

        #region Methods

        private void CloseContactCustomerCareWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(ContactCustomerCareViewModel));
        }

        private void SendFeedback()
        {
            // The window is closed before the feedback is handed to FeedbackHelper.
            CloseContactCustomerCareWindow();
            FeedbackHelper.SendFeedBack(Comments, IsAttached, email: EmailAddress);
        }

        private bool CanExecute()
        {
            // Blank comments with IsAttached on still allow sending; whitespace-only comments with
            // IsAttached off disable Send.
            return !string.IsNullOrWhiteSpace(Comments) || IsAttached;
        }
        #endregion methods
    }
}
