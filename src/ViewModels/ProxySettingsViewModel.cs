/*
 * Backs a proxy sign-in dialog. The user enters a user name and password for the server named in
 * Message. Login writes both into ProtectedStorageHelper and closes the window. The login command
 * is enabled only when both fields are non-empty.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class ProxySettingsViewModel : BaseViewModel
    {
        private bool _isSignInVisible = true;
        public bool IsSignInVisible
        {
            get { return _isSignInVisible; }
            set { this.SetValueAndRaiseEvent(ref _isSignInVisible, value, () => IsSignInVisible); }
        }

        /// <summary>
        /// A new command is built on each read, pairing OnLogin with CanExecuteLogin.
        /// </summary>
        public ICommand loginCommand
        {
            get { return new DelegateCommand(OnLogin, CanExecuteLogin); }
        }

        private string _username;
        public string UserName
        {
            get { return _username; }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    RaisePropertyChanged(() => UserName);
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read from the resource text and the current ProxyHelper.ProxyServer.
        /// </summary>
        public string Message
        {
            get { return string.Format(Properties.Resources.ProxyAuthMessage, ProxyHelper.ProxyServer); }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                // Change notification is raised only when the value actually differs.
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged(() => Password);
                }
            }
        }

        private bool _isNotBusy = true;
        public bool IsNotBusy
        {
            get { return _isNotBusy; }
            set { this.SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy); }
        }

        private bool loggingIn;
        public bool LoggingIn
        {
            get { return loggingIn; }
            set
            {
                if (loggingIn != value)
                {
                    loggingIn = value;
                    RaisePropertyChanged(() => LoggingIn);
                }
            }
        }

        private void OnLogin()
        {
            IsNotBusy = true;
            ProtectedStorageHelper.ProxyUserName = _username;
            ProtectedStorageHelper.ProxyPassword = _password;
            // Closes by this instance's runtime type rather than a fixed type.
            WindowManager.Instance.CloseWindow(this.GetType());
        }

        private bool CanExecuteLogin()
        {
            return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);
        }
    }
}
