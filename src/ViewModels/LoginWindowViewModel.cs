/*
 * Drives the sign-in window. It handles credential sign-in, guest join by PIN, and the
 * account-creation wizard. Commands and the CreateAccountProcessEvent subscription both funnel
 * into SetCreateAccountProcessStatus. That method decides the title, whether the sign-in area
 * shows, the selected tab and the current wizard step. Changing SelectedTabIndex always recomputes
 * the title, so code that must keep its own title avoids that setter. Sign-in and PIN join are
 * asynchronous: IsNotBusy goes false before each call and back to true in both callbacks.
 * Credentials and settings are persisted through ProtectedStorageHelper and ConfigManager.
 */
using System;
using System.Windows.Input;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
    public class LoginWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, so one value is shared by every instance. OnLogin sets it true when a sign-in
        /// attempt ends in the email-verification step, and OnStartCreateAccount clears it.
        /// </summary>
        public static bool IsVerifyEmailFromLogin;
        private const string isAuthErrorKey = "ErrorAuth";
        private const string unknownErrorKey = "ErrorUnknown";
        private string _loginError = "";
        #region MEMBERS

        private string _email;
        private string _title;
        private string _password;
        private bool loggingIn;
        private bool _isSignInVisible = true;
        private bool _isJoinByPINVisible;
        private int _selectedTabIndex;
        /// <summary>
        /// The wizard step the window is showing. It starts at Create and is changed only through
        /// SetCreateAccountProcessStatus.
        /// </summary>
        private CreateAccountStep _createAccountStep = CreateAccountStep.Create;

        private CreateAccountViewModel _createAccountViewModel;
        private InviteContactsViewModel _inviteContactsViewModel;
        private VerifyEmailAddressViewModel _verifyEmailAddressViewModel;

        #endregion

        public LoginWindowViewModel() : base()
        {
            // A stored user name means someone signed in before, so the window opens on tab 1 with
            // the email prefilled. Going through the SelectedTabIndex setter also runs SetTitle,
            // which sets the sign-in title.
            if(! String.IsNullOrEmpty(ProtectedStorageHelper.UserName))
            {
                SelectedTabIndex = 1;
                Email = ProtectedStorageHelper.UserName;
            }
            else
            {
                // Tab index stays at its default 0 here and its setter is never run, so the
                // welcome title has to be assigned directly.
                Title = Resources.LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo;
            }

            this.CreateAccountViewModel = new CreateAccountViewModel();

            // Other views announce wizard step changes through this event. Each case picks the
            // step's title and prepares the child view model it needs, then
            // SetCreateAccountProcessStatus applies the title and visibility.
            RenveDex.Managers.EventManager.Instance.Register<CreateAccountProcessEvent>(this, (args) =>
                {
                    var title = Resources.LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo;

                    switch (args.CreateAccountStep)
                    {
                        case CreateAccountStep.Login:
                            title = Resources.LoginWindowViewModel_LoginWindowViewModel_Sign_In_to_Evmevo;
                            
                            // Returning to sign-in after account creation carries the new
                            // account's work email over and clears any typed password.
                            if (CreateAccountViewModel != null)
                            {
                                Email = CreateAccountViewModel.WorkEmail;
                                Password = string.Empty;
                            }
                            break;
                        case CreateAccountStep.Create:
                            title = Resources.LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo;
                            CreateAccountViewModel = new CreateAccountViewModel();
                            break;
                        case CreateAccountStep.VerifyEmail:
                            title = Resources.LoginWindowViewModel_LoginWindowViewModel_Verify_Your_Email_Address;
                            // The fields are emptied, but the verification view model still gets
                            // the credentials that came with the event, so it can sign in on its
                            // own later.
                            Email = string.Empty;
                            Password = string.Empty;
                            VerifyEmailAddressViewModel = new VerifyEmailAddressViewModel(args.Email, args.Password);
                            break;
                        case CreateAccountStep.Invite:
                            title = Resources.LoginWindowViewModel_LoginWindowViewModel_Invite_Others;
                            InviteContactsViewModel = new InviteContactsViewModel();
                            break;
                    }

                    SetCreateAccountProcessStatus(title, args.CreateAccountStep);
                });

            // Written to the backing field rather than through DisplayName. That avoids the
            // setter's config save while the object is being built.
            _displayName = ConfigManager.AppSettings.DefaultJoinByPinName;
        }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                // Raises PropertyChanged only when the value really changes. Email, Title,
                // Password and LoggingIn all follow this pattern.
                if (_email != value)
                {
                    _email = value;
                    this.RaisePropertyChanged(() => Email);
                }
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.RaisePropertyChanged(() => Title);
                }
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    this.RaisePropertyChanged(() => Password);
                }
            }
        }

        public string LoginError
        {
            get
            {
                return _loginError;
            }
            // Unlike the neighbouring setters, this raises PropertyChanged on every assignment,
            // even when the text is the same.
            set 
            { 
                _loginError = value;
                this.RaisePropertyChanged(() => LoginError);
            }
        }

        public bool LoggingIn
        {
            get
            {
                return loggingIn;
            }
            set
            {
                if (loggingIn != value)
                {
                    loggingIn = value;
                    this.RaisePropertyChanged(() => LoggingIn);
                }
            }
        }

        public bool IsSignInVisible
        {
            get
            {
                return _isSignInVisible;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _isSignInVisible, value, () => IsSignInVisible);
            }
        }

        public bool IsJoinByPINVisible
        {
            get
            {
                return _isJoinByPINVisible;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _isJoinByPINVisible, value, () => IsJoinByPINVisible);
                // Changes the tab through the backing field, not the SelectedTabIndex setter, so
                // SetTitle does not run. The Join Meeting title that JoinUsingPINCommand sets just
                // before this therefore survives.
                if (value) this.SetValueAndRaiseEvent(ref _selectedTabIndex, 1, () => SelectedTabIndex); // the Join form is on the Sign In tab
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                // SetTitle runs after every assignment. Tab 0 gives the welcome title and tab 1
                // the sign-in title. Any other index leaves the current title unchanged.
                this.SetValueAndRaiseEvent(ref _selectedTabIndex, value, () => SelectedTabIndex);
                SetTitle();
            }
        }

        public CreateAccountStep CreateAccountStep
        {
            get
            {
                return _createAccountStep;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _createAccountStep, value, () => CreateAccountStep);
            }
        }

        public CreateAccountViewModel CreateAccountViewModel
        {
            get { return _createAccountViewModel; }
            set { this.SetValueAndRaiseEvent(ref _createAccountViewModel, value, () => this.CreateAccountViewModel); }
        }

        public InviteContactsViewModel InviteContactsViewModel
        {
            get { return _inviteContactsViewModel; }
            set { this.SetValueAndRaiseEvent(ref _inviteContactsViewModel, value, () => this.InviteContactsViewModel); }
        }

        public VerifyEmailAddressViewModel VerifyEmailAddressViewModel
        {
            get { return _verifyEmailAddressViewModel; }
            set { this.SetValueAndRaiseEvent(ref _verifyEmailAddressViewModel, value, () => this.VerifyEmailAddressViewModel); }
        }

        public ICommand loginCommand
        {
            get
            {
                // Each read builds a new DelegateCommand. Login is enabled only while
                // CanExecuteLogin sees both Email and Password non-empty.
                return new DelegateCommand(OnLogin, CanExecuteLogin);
            }
        }

        public ICommand PassAssist
        {
            get
            {
                return new DelegateCommand(LaunchPasswordAssist, null);
            }
        }

        public ICommand PingIdentity
        {
            get
            {
                return new DelegateCommand(LaunchPingIdentity, null);
            }
        }

        private void LaunchPingIdentity()
        {
            var baseUri = new Uri(ConfigManager.AppSettings.relay_url);
            // The configured path is resolved against the relay address by standard URI rules. If
            // the base path has no trailing slash, its last segment is replaced. An absolute
            // second value replaces the base completely.
            var fullUri = new Uri(baseUri, ConfigManager.AppSettings.PingIdentityUrl);

            ProcessStartHelper.StartProcess(fullUri.ToString(), "Error load browser...");
        }

        private void LaunchPasswordAssist()
        {
            // The configured reset address is a format string. Its {0} placeholder receives the
            // suffix for the current environment.
            ProcessStartHelper.StartProcess(string.Format(ConfigManager.AppSettings.PasswordResetURL, EnvironmentHelper.GetEnvironmentSuffix()), "Error load browser...");
        }
        
        public ICommand JoinUsingPINCommand
        {
            get { return new DelegateCommand(() =>
            {
                // The title is set before IsJoinByPINVisible. Setting that property switches to
                // tab 1 without calling SetTitle, so the Join Meeting title is kept.
                NeedDisplayPIN = true;
                Title = Resources.LoginWindowViewModel_JoinUsingPINCommand_Join_Meeting;
                IsJoinByPINVisible = true;
            }, null); }
        }

        public ICommand CancelJoinByPINCommand
        {
            get { return new DelegateCommand(() =>
                {
                    // Leaving the join form clears the PIN and restores the title of whichever tab
                    // is selected.
                    PIN = string.Empty;
                    IsJoinByPINVisible = false;
                    SetTitle();
                }, null); }
        }

        public ICommand StartCreateAccountCommand
        {
            get { return new DelegateCommand(OnStartCreateAccount, null); }
        }

        private void OnStartCreateAccount()
        {
            // The status is applied before the child view model is replaced. Like the event's
            // Create case, this starts the wizard with a fresh form.
            SetCreateAccountProcessStatus(Resources.LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo, CreateAccountStep.Create);
            CreateAccountViewModel = new CreateAccountViewModel();
            LoginWindowViewModel.IsVerifyEmailFromLogin = false;
        }

        public ICommand StartSignInCommand
        {
            get { return new DelegateCommand(OnStartSignIn, null); }
        }

        private void OnStartSignIn()
        {
            SetCreateAccountProcessStatus(Resources.LoginWindowViewModel_LoginWindowViewModel_Sign_In_to_Evmevo, CreateAccountStep.Login);
        }

        public ICommand ContactCustomerCareCommand
        {
            get { return new DelegateCommand(ContactCustomerCare, null); }
        }

        private void ContactCustomerCare()
        {
            WindowManager.Instance.ShowModalWindow(typeof(ContactCustomerCareViewModel), true);
        }
        
        public ICommand SignInWithPingIdentityCommand
        {
            get { return new DelegateCommand(OnSignInWithPingIdentity, null); }
        }

        private void OnSignInWithPingIdentity()
        {
            WindowManager.Instance.ShowModalWindow(typeof(SignInWithPingIdentityViewModel), true);
        }

        public ICommand ActivatedCommand
        {
            get { return new DelegateCommand(OnActivated, null); }
        }

        private void OnActivated()
        {

            // Runs each time the window is activated. If the wizard is waiting on email
            // verification, with sign-in hidden and a verification view model present, coming back
            // to the window makes that view model try to sign in again.
            if (!IsSignInVisible && this.CreateAccountStep == CreateAccountStep.VerifyEmail && this.VerifyEmailAddressViewModel != null)
            {
                this.VerifyEmailAddressViewModel.TryLogin(false);
            }
        }

        private void SetTitle()
        {
            if (SelectedTabIndex == 0)
            {
                Title = Resources.LoginWindowViewModel_LoginWindowViewModel_Welcome_to_Evmevo;
            }
            else if (SelectedTabIndex == 1)
            {
                Title = Resources.LoginWindowViewModel_LoginWindowViewModel_Sign_In_to_Evmevo;
            }
        }
        
        /// <summary>
        /// Starts true, and JoinUsingPINCommand sets it true again whenever the join form opens.
        /// </summary>
        private bool _needDisplayPIN = true;
        public bool NeedDisplayPIN
        {
            get
            {
                return _needDisplayPIN;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _needDisplayPIN, value, () => NeedDisplayPIN);
            }
        }
        
        private string _pin = string.Empty;
        public string PIN
        {
            get
            {
                return _pin;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _pin, value, () => PIN);
            }
        }

        private string _displayName = string.Empty;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // The name is saved to settings after every assignment, whether or not it changed.
                // It becomes the default that the constructor loads next time.
                this.SetValueAndRaiseEvent(ref _displayName, value, () => DisplayName);
                // Save to settings
                ConfigManager.AppSettings.DefaultJoinByPinName = value;
                ConfigManager.Save();
            }
        }

        public ICommand AnonymousSignIn
        {
            get { return new DelegateCommand(DoAnonymousSignIn, CanExecuteJoinByPIN); }
        }

        private bool CanExecuteJoinByPIN()
        {
            // Guest join needs both a PIN and a display name. An empty string counts as missing in
            // the same way as null.
            return !String.IsNullOrEmpty(PIN) && !String.IsNullOrEmpty(DisplayName);
        }

        /// <summary>
        /// Goes false while a sign-in or PIN-join request is running. Both the success and error
        /// callbacks set it back to true.
        /// </summary>
        private bool _isNotBusy = true;

        public bool IsNotBusy
        {
            get
            {
                return _isNotBusy;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy);
            }
        }

        public bool NeedQuitAppAfterLeaveCall { get; set; }

        private void DoAnonymousSignIn()
        {
            LogManager.Instance.LogInfo("Login: Trying anonymous signin with PIN");
            IsNotBusy = false;
            // The success callback only clears the busy flag. On error, the helper gets this same
            // method so it can retry the join with the unchanged PIN and name.
            UserManager.Instance.AnonymousLogin(PIN, DisplayName, (session) =>
                {
                    IsNotBusy = true;
                }, 
                (err) =>
                {
                    IsNotBusy = true;
                    LoginHelper.HandleAnonymousLoginError(err, PIN, DoAnonymousSignIn);
                }, NeedQuitAppAfterLeaveCall);
        }

        private void OnLogin()
        {
            // LoggingIn goes back to false only in the error callback. After a successful sign-in
            // it stays true.
            IsNotBusy = false;
            LoggingIn = true;
            LoginError = string.Empty;

            LoginHelper.TryLogin(_email, _password, () =>
                {
                    IsNotBusy = true;
                    // After success the credentials are stored and the verify-email flag is
                    // cleared. The settings are saved before LoginCompletedEvent is sent, so
                    // anything listening can already read them.
                    ProtectedStorageHelper.UserName = _email;
                    ProtectedStorageHelper.Password = _password;
                    ConfigManager.AppSettings.VerifyEmail = false;
                    ConfigManager.Save();

                    RenveDex.Managers.EventManager.Instance.Send(new LoginCompletedEvent());
                    
                }, (err) =>
                {
                    IsNotBusy = true;

                    LoggingIn = false;
                    // The error checks run in this order and only the first match is used. The
                    // generic 401 handling is reached only when none of the more specific account
                    // checks matched.
                    if (Models.Session.IsEmailNeedsVerificationError(err))
                    {
                        // Sets up the verification step from this failed sign-in. The verification
                        // view model gets the credentials, plus the email id taken from the error.
                        // The credentials are also stored and VerifyEmail is saved as true.
                        VerifyEmailAddressViewModel = new VerifyEmailAddressViewModel(_email, _password);
                        VerifyEmailAddressViewModel.EmailId = Models.Session.EmailIdToVerify(err);

                        ProtectedStorageHelper.UserName = _email;
                        ProtectedStorageHelper.Password = _password;
                        ConfigManager.AppSettings.VerifyEmail = true;
                        ConfigManager.Save();

                        IsVerifyEmailFromLogin = true;
                        SetCreateAccountProcessStatus(Resources.LoginWindowViewModel_LoginWindowViewModel_Verify_Your_Email_Address, CreateAccountStep.VerifyEmail);
                    }
                    else if (Models.Session.IsAccountDeactiviatedError(err) || Models.Session.IsAccountNotRegisteredError(err) || Models.Session.IsAccountSuspendedError(err))
                    {
                        ShowSignInFailedDialog();
                    }
                    else if (Models.Session.IsLimitedLoginDevices(err))
                    {
                        LimitedLoginDevicesHelper.ShowLimitedLoginDevicesDialog(this, err.GetWhitelistTokenFromError());
                    }
                    else if (err.Code == 401)
                    {
                        // A 401 whose message contains "registration_incomplete" is shown inline
                        // through LoginError. Any other 401 opens the generic sign-in failed
                        // dialog.
                        if (err.Message.Contains("registration_incomplete"))
                        {
                            LoginError = Resources.ResourceManager.GetString("ErrorRegistrationIncomplete");
                        }
                        else
                        {
                            ShowSignInFailedDialog();
                        }
                    }
                    else
                    {
                        // For the remaining errors, connectivity tests are run. The dialog then
                        // shows their results as the effect and the cause of the failure.
                        var reachabilityResult = Managers.Reachability.ReachabilityManager.Instance.executeTestsAfterFailedLogin(err);
                        var title = Resources.ResourceManager.GetString("ConnectionFailed");
                        var message = reachabilityResult.getErrorEffect();
                        var reason = reachabilityResult.getErrorCause();

                        DialogHelper.Instance.ShowDialogEx(this, title, message, reason, new string[] { Resources.LoginWindowViewModel_OnLogin_Close }, System.Drawing.SystemIcons.Error, null);
                    }
                });
        }

        private void ShowSignInFailedDialog()
        {
            DialogHelper.Instance.ShowDialogEx(this, Resources.LoginWindowViewModel_ShowSignInFailedDialog_Sign_In_Failed, Resources.LoginWindowViewModel_ShowSignInFailedDialog_Check_the_email_address_and_password_combination_and_try_again_, null, new string[] { Resources.LoginWindowViewModel_ShowSignInFailedDialog_OK }, System.Drawing.SystemIcons.Error, null);
        }

        private bool CanExecuteLogin()
        {
            return !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password);
        }

        private void SetCreateAccountProcessStatus(string title, CreateAccountStep createAccountStep)
        {
            // The title is set first, but the Login and Create cases then assign SelectedTabIndex,
            // and its setter replaces the title with the tab's own one. For example, Create forces
            // tab 0, and SetTitle then writes the welcome title. So the passed title only lasts
            // for the Invite and VerifyEmail steps.
            Title = title;
            switch (createAccountStep)
            {
                case CreateAccountStep.Login:
                    IsSignInVisible = true;
                    SelectedTabIndex = 1;
                    break;
                case CreateAccountStep.Create:
                    IsSignInVisible = true;
                    SelectedTabIndex = 0;
                    break;
                case CreateAccountStep.Invite:
                    // Invite and VerifyEmail hide the sign-in area and leave the selected tab as
                    // it was.
                    IsSignInVisible = false;
                    break;
                case CreateAccountStep.VerifyEmail:
                    IsSignInVisible = false;
                    break;
            }

            // The step is stored last, after title, visibility and tab are already updated.
            // OnActivated reads this step, together with IsSignInVisible, to decide whether to
            // retry sign-in.
            CreateAccountStep = createAccountStep;

        }
    }
}
