/*
 * Backs the sign-up form: it holds the entered names, company, phone, work email and password, and
 * enables account creation only when five of those fields are non-blank. It sends a SignUp record
 * through EvmevoRepository, whose success and error callbacks both set IsNotBusy back after
 * OnCreateAccount clears it, so a view bound to it stays locked while the request is pending.
 * Moves between sign-up screens are signalled by CreateAccountProcessEvent messages on
 * EventManager. The terms and password-reset pages are launched through ProcessStartHelper, and
 * the alternate sign-in opens as a modal window.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using System;
using System.Windows.Input;

namespace RenveDex.ViewModels
{

    public class CreateAccountViewModel : BaseViewModel
    {
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private string _companyName = string.Empty;

		private string _phoneNumber = string.Empty;
        private string _workEmail = string.Empty;
        private string _password = string.Empty;
        private string _errorMessage = string.Empty;
        /// <summary>
        /// True when no sign-up request is pending; OnCreateAccount clears it and both request
        /// callbacks restore it.
        /// </summary>
        private bool _isNotBusy = true;

        #region Public properties

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                SetValueAndRaiseEvent(ref _firstName, value, () => FirstName);
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                SetValueAndRaiseEvent(ref _lastName, value, () => LastName);
            }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                SetValueAndRaiseEvent(ref _companyName, value, () => CompanyName);
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                SetValueAndRaiseEvent(ref _phoneNumber, value, () => PhoneNumber);
            }
        }

        public string WorkEmail
        {
            get { return _workEmail; }
            set
            {
                SetValueAndRaiseEvent(ref _workEmail, value, () => WorkEmail);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                SetValueAndRaiseEvent(ref _password, value, () => Password);
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                SetValueAndRaiseEvent(ref _errorMessage, value, () => ErrorMessage);
            }
        }

        public bool IsNotBusy
        {
             get { return _isNotBusy; }
             set { SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy); }
        }


        #endregion //Public properties

        #region Public commands

        public ICommand TermsAssist
        {
            get { return new DelegateCommand(LaunchTermsAssist); }
        }

        private void LaunchTermsAssist()
        {
            ProcessStartHelper.StartProcess(ConfigManager.AppSettings.TermsUrl);
        }

        public ICommand CreateAccount
        {
            // CanExecuteCreateAccount is passed as the second delegate, so the command reports
            // itself unavailable until the required fields are filled.
            get { return new DelegateCommand(OnCreateAccount, CanExecuteCreateAccount); }
        }

        private void OnCreateAccount()
        {
            IsNotBusy = false;

            // The record copies the current property values; Terms is always sent as the string
            // "1".
            var signUp = new SignUp
                             {
                                 Email = WorkEmail,
                                 FirstName = FirstName,
                                 CompanyName = CompanyName,
								 PhoneNumber = PhoneNumber,
                                 LastName = LastName,
                                 Terms = "1",
                                 Password = Password
                             };

            // The two lambdas are the success and error callbacks of Create.
            EvmevoRepository<SignUp>.Instance.Create(signUp, ok =>
            {
                // On success the onboarding check time is stamped and saved to config before the
                // VerifyEmail event goes out, carrying the email and password with it.
                ConfigManager.AppSettings.LastOnboardTaskCheck = DateTime.Now;
                ConfigManager.Save();
                EventManager.Instance.Send(new CreateAccountProcessEvent { CreateAccountStep = CreateAccountStep.VerifyEmail, Email = signUp.Email, Password = signUp.Password });
                IsNotBusy = true;
            }, err =>
            {
                // Restored first, so the form is usable again on every error branch, including
                // while a dialog is shown.
                IsNotBusy = true;

                if (SignUp.IsEmailTakenError(err))
                {
                    // The three button labels are passed in order, so the callback's index maps 0
                    // to Recover Password, 1 to Sign In and 2 to Cancel.
                    DialogHelper.Instance.ShowDialogEx(null,
                        Resources.CreateAccountViewModel_OnCreateAccount_Email_Already_Registered,
                        string.Format(Resources.CreateAccountViewModel_OnCreateAccount_An_account_with__0__already_exists__Would_you_like_to_recover_your_password_or_sign_in_to_this_account_, signUp.Email),
                        null,
                        new[]
                            {
                                Resources.CreateAccountViewModel_OnCreateAccount_Recover_Password,
                                Resources.CreateAccountViewModel_OnCreateAccount_Sign_In,
                                Resources.CreateAccountViewModel_OnCreateAccount_Cancel
                            },
                        System.Drawing.SystemIcons.Question,
                        (index) =>
                            {
                                switch (index)
                                {
                                    case 0:
                                        // PasswordResetURL is a format string whose {0} receives
                                        // the environment suffix.
                                        ProcessStartHelper.StartProcess(
                                                string.Format(ConfigManager.AppSettings.PasswordResetURL, EnvironmentHelper.GetEnvironmentSuffix()));
                                        break;

                                    case 1:
                                        // This branch sends the Login step, unlike the Sign In
                                        // command below, which sends the Create step.
                                        EventManager.Instance.Send(new CreateAccountProcessEvent { CreateAccountStep = CreateAccountStep.Login });
                                        break;

                                    case 2:
                                        // Cancel
                                        break;
                                }
                            });
                }
                else if (err.IsUnprocessableEntityError())
                {
                    // A rejection of the entity as unprocessable is reported as an invalid email
                    // address, with a single OK button and no result callback.
                    DialogHelper.Instance.ShowDialogEx(null,
                                                       Resources.CreateAccountViewModel_OnCreateAccount_Invalid_Email_Address,
						       Resources.CreateAccountViewModel_OnCreateAccount_Enter_a_valid_email_address_,
						       null,
						       new[] { Resources.CreateAccountViewModel_OnCreateAccount_OK },
						       System.Drawing.SystemIcons.Error,
						       null);
				}
                else
                {
                    // Any other failure is logged with its message and then shown through the
                    // error's general error display.
                    LogManager.Instance.LogError("Error signup..." + err.Message);
                    err.ShowGeneralError(true);
				}

            });
		}


        public ICommand CancelCreateAccount
        {
            get { return new DelegateCommand(OnCancelCreateAccount); }
        }

        /// <summary>
        /// Sends the Create step; whichever handler receives the process event decides which screen
        /// follows.
        /// </summary>
        private void OnCancelCreateAccount()
        {
            EventManager.Instance.Send(new CreateAccountProcessEvent { CreateAccountStep = CreateAccountStep.Create });
        }

        public ICommand SignInCommand
        {
            get { return new DelegateCommand(OnSignIn); }
        }

        private void OnSignIn()
        {
            // Sign In reuses the cancel path and so sends the same Create step event.
            OnCancelCreateAccount();
        }

        public ICommand RecoverPasswordCommand
        {
            get { return new DelegateCommand(OnRecoverPassword); }
        }

        private void OnRecoverPassword()
        {
            // This is the same reset-page launch as the Recover Password choice in the email-taken
            // dialog.
            ProcessStartHelper.StartProcess(
                string.Format(ConfigManager.AppSettings.PasswordResetURL, EnvironmentHelper.GetEnvironmentSuffix()));
        }

        public ICommand SignInWithPingIdentityCommand
        {
            get { return new DelegateCommand(OnSignInWithPingIdentity); }
        }

        private void OnSignInWithPingIdentity()
        {
            // Opens the alternate sign-in view model's window modally through WindowManager.
            WindowManager.Instance.ShowModalWindow(typeof(SignInWithPingIdentityViewModel));
        }

        #endregion //Public commands

        #region Private methods

        /// <summary>
        /// Requires first name, last name, work email, password and company name to be non-null and
        /// not only whitespace. Phone number is not checked, so an empty phone number still allows
        /// sign-up, while a company name of "   " keeps the command disabled.
        /// </summary>
        private bool CanExecuteCreateAccount()
        {
            return !string.IsNullOrWhiteSpace(FirstName) && 
                   !string.IsNullOrWhiteSpace(LastName) &&
                   !string.IsNullOrWhiteSpace(WorkEmail) && 
                   !string.IsNullOrWhiteSpace(Password) && 
                   !string.IsNullOrWhiteSpace(CompanyName);
        }
        #endregion //Private methods
    }
}//namespace RenveDex.ViewModels
