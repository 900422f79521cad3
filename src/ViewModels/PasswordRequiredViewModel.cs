/*
 * Backs a dialog that asks for the user's password before quitting, signing out or opening
 * settings. The constructor picks the message, button text and submit action from
 * PasswordRequiredTypeEnum, and fills Email from protected storage. Every submit action goes
 * through VerifyPassword. VerifyPassword closes the dialog, then logs in again with Email and
 * Password. On success it runs the requested action; on failure it shows a sign-in-failed dialog.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    class PasswordRequiredViewModel : BaseViewModel
    {
        private const string MESSAGE_QUIT = "Enter your password to quit Evmevo.";
        private const string BUTTON_QUIT = "Quit Evmevo";

        private const string MESSAGE_SIGN_OUT = "Enter your password to sign out of Evmevo.";
        private const string BUTTON_SIGN_OUT = "Sign Out";

        private const string MESSAGE_VIEW_SETTINGS = "Enter your password to view or edit settings.";
        private const string BUTTON_VIEW_SETTINGS = "View Settings";

        private string _submitButtonContent = string.Empty;
        public string SubmitButtonContent
        {
            get { return _submitButtonContent; }
            set { this.SetValueAndRaiseEvent(ref _submitButtonContent, value, () => SubmitButtonContent, _submitButtonContent); }
        }

        private string _email = string.Empty;
        public string Email
        {
            get { return _email; }
            set { this.SetValueAndRaiseEvent(ref _email, value, () => Email, _email); }
        }

        /// <summary>
        /// Always the system warning icon, for display in the dialog.
        /// </summary>
        public Icon Icon
        {
            get { return SystemIcons.Warning; }
        }

        private string _password = string.Empty;
        public string Password
        {
            get { return _password; }
            set { this.SetValueAndRaiseEvent(ref _password, value, () => Password, _password); }
        }

        private string _messageInformation = string.Empty;
        public string MessageInformation
        {
            get { return _messageInformation; }
            set { this.SetValueAndRaiseEvent(ref _messageInformation, value, () => MessageInformation, _messageInformation); }
        }

        /// <summary>
        /// Assigned only in the constructor; any enum value outside the three cases leaves it null.
        /// </summary>
        public ICommand SubmitButtonCommand { get; private set; }
        public ICommand CloseWindowCommand
        {
            get
            { return new DelegateCommand(() => WindowManager.Instance.CloseWindow(typeof(PasswordRequiredViewModel))); }
        }

        /// <summary>
        /// The submit command is bound to a different handler per type, but all three share the
        /// CanExecute rule of a non-empty password.
        /// </summary>
        public PasswordRequiredViewModel(PasswordRequiredTypeEnum type)
        {
            switch (type)
            {
                case PasswordRequiredTypeEnum.Quit:
                    MessageInformation = MESSAGE_QUIT;
                    SubmitButtonContent = BUTTON_QUIT;
                    SubmitButtonCommand = new DelegateCommand(OnQuit, CanExecute);
                    break;
                case PasswordRequiredTypeEnum.SignOut:
                    MessageInformation = MESSAGE_SIGN_OUT;
                    SubmitButtonContent = BUTTON_SIGN_OUT;
                    SubmitButtonCommand = new DelegateCommand(OnSignOut, CanExecute);
                    break;
                case PasswordRequiredTypeEnum.ViewSettings:
                    MessageInformation = MESSAGE_VIEW_SETTINGS;
                    SubmitButtonContent = BUTTON_VIEW_SETTINGS;
                    SubmitButtonCommand = new DelegateCommand(OnViewSettings, CanExecute);
                    break;
            }
            // The email is not typed by the user; it comes from the stored user name.
            Email = ProtectedStorageHelper.UserName;
        }

        private void OnQuit()
        {
            VerifyPassword(
                    success: () =>
                    {
                        // Sent only after the password is confirmed by a successful login.
                        EventManager.Instance.Send(new ForceShudownEvent());
                    },
                    error: () =>
                    {
                        ShowVerifyFailedDialog();
                    });
        }

        private void OnSignOut()
        {
            VerifyPassword(
                success: () =>
                {
                    EventManager.Instance.Send(new LogoutAppEvent());
                },
                error: () =>
                {
                    ShowVerifyFailedDialog();
                });
        }

        private void OnViewSettings()
        {
            VerifyPassword(
                success: () =>
                {
                    // After verification the settings window opens as a modal; the positional
                    // arguments are passed through to WindowManager unchanged.
                    WindowManager.Instance.ShowModalWindow(typeof(SettingsViewModel), true, null, typeof(AppWindowViewModel), 0, HorizontalPosition.Default, 0, true, true, true);
                },
                error: () =>
                {
                    ShowVerifyFailedDialog();
                });
        }

        /// <summary>
        /// The dialog closes before the login call. A failed password therefore does not leave it
        /// open for another try; the user sees only the failure dialog. Null callbacks are skipped,
        /// so either outcome may be ignored.
        /// </summary>
        private void VerifyPassword(System.Action success, System.Action error)
        {
            WindowManager.Instance.CloseWindow(typeof(PasswordRequiredViewModel));
            UserManager.Instance.Login(Email, Password,
                    ok =>
                    {
                        if (success != null)
                            success();
                    },
                    err =>
                    {
                        if (error != null)
                            error();
                    });
        }

        /// <summary>
        /// The dialog has a single OK button and no owner, and its message tells the user to check
        /// the email and password.
        /// </summary>
        private void ShowVerifyFailedDialog()
        {
            DialogHelper.Instance.ShowDialogEx(
                    owner: null,
                    title: Properties.Resources.PasswordRequiredViewModel_ShowVerifyFailedDialog_Sign_in_Failed,
                    message: Properties.Resources.PasswordRequiredViewModel_ShowVerifyFailedDialog_Check_the_email_address_and_password_combination_and_try_again,
                    details: string.Empty,
                    buttons: new string[] { Properties.Resources.PasswordRequiredViewModel_ShowVerifyFailedDialog_OK },
                    icon: SystemIcons.Error,
                    alwayShowAtTop: null,
                    dialogInstance: null);
        }

        /// <summary>
        /// Only emptiness is checked here; whether the password is right is decided by the login in
        /// VerifyPassword.
        /// </summary>
        private bool CanExecute()
        {
            return !string.IsNullOrEmpty(Password);
        }
    }
}
