/*
 * Drives the verify-email step of account creation. The constructor tries to log in at once:
 * success sends a CreateAccountProcessEvent for the Invite step, and an email-needs-verification
 * error stores the email id and saves the credentials and the VerifyEmail flag. Next retries the
 * login and, on that error, shows a dialog whose Resend button reuses the stored id. A
 * limited-devices error returns to Login and shows the device dialog. Previous goes back to Login
 * or Create.
 */
using System;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.ViewModels
{
    public class VerifyEmailAddressViewModel
        : BaseViewModel
    {
        private string password = string.Empty;
        /// <summary>
        /// Null until a login fails with the verification error; OnResendEmail does nothing while
        /// it is null.
        /// </summary>
        private long? _emailId;

        string _emailAddress = string.Empty;
        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            set
            {
                SetValueAndRaiseEvent(ref _emailAddress, value, () => this.EmailAddress);
            }
        }
        public long? EmailId
        {
            get
            {
                return _emailId;
            }
            set
            {
                SetValueAndRaiseEvent(ref _emailId, value, () => this.EmailId);
            }
        }

        private bool _isNotBusy = true;
        public bool IsNotBusy
        {
            get
            {
                return this._isNotBusy;
            }
            set
            {
                SetValueAndRaiseEvent(ref this._isNotBusy, value, () => this.IsNotBusy);
            }
        }

        public VerifyEmailAddressViewModel(string email, string pass)
        {
            // Cleared before the login starts and set back in both callbacks, so it is false only
            // while a login is pending.
            this.IsNotBusy = false;
            this.EmailAddress = email;
            this.password = pass;
            LoginHelper.TryLogin(email, password, ()=>
            {
                EventManager.Instance.Send<Events.CreateAccountProcessEvent>(new Events.CreateAccountProcessEvent() { CreateAccountStep = Events.CreateAccountStep.Invite });
                this.IsNotBusy = true;
            }, (err) =>
            {
                if (Session.IsEmailNeedsVerificationError(err))
                {
                    EmailId = Session.EmailIdToVerify(err);

                    // The credentials and the VerifyEmail flag are saved only for the verification
                    // error; any other error just restores IsNotBusy.
                    ProtectedStorageHelper.UserName = email;
                    ProtectedStorageHelper.Password = password;
                    ConfigManager.AppSettings.VerifyEmail = true;
                    ConfigManager.Save();
                }
                this.IsNotBusy = true;
            });
        }

        public ICommand NextCommand
        {
            get
            {
                return new DelegateCommand(new Action(OnNext));
            }
        }

        private void OnNext()
        {
            TryLogin();
        }

        /// <summary>
        /// needShowDialog defaults to true for Next. Passing false skips storing EmailId and the
        /// dialog, but the limited-devices check still runs.
        /// </summary>
        public void TryLogin(bool needShowDialog = true)
        {
            this.IsNotBusy = false;
            LoginHelper.TryLogin(EmailAddress, password, () =>
            {
                EventManager.Instance.Send<Events.CreateAccountProcessEvent>(new Events.CreateAccountProcessEvent() { CreateAccountStep = Events.CreateAccountStep.Invite });
                this.IsNotBusy = true;
            }, (err) =>
            {
                if (needShowDialog && Session.IsEmailNeedsVerificationError(err))
                {
                    EmailId = Session.EmailIdToVerify(err);

                    DialogHelper.Instance.ShowDialogEx(
                        null,
                        "Error", 
                        "Email Not Verified",
                        "Check your email and click on the \"Verify\" button\r\nin the email to finish creating your account.",
                        new string[] { "Resend Email", "OK" },
                        System.Drawing.SystemIcons.Information,
                        (result) =>
                        {
                            // Index 0 is the first button, "Resend Email", so reordering the
                            // button array changes which choice resends.
                            if (result == 0)
                            {
                                OnResendEmail();
                            }
                        }, null, 1);
                }
                this.IsNotBusy = true;

                // Checked separately from the verification branch, so one error matching both
                // tests both shows the dialog and switches to Login.
                if(Session.IsLimitedLoginDevices(err))
                {
                    EventManager.Instance.Send<Events.CreateAccountProcessEvent>(new Events.CreateAccountProcessEvent() { CreateAccountStep = Events.CreateAccountStep.Login });
                    LimitedLoginDevicesHelper.ShowLimitedLoginDevicesDialog(this, err.GetWhitelistTokenFromError());
                }
            });
        }

        public ICommand PreviousCommand
        {
            get
            {
                return new DelegateCommand(new Action(OnPrevious));
            }
        }

        private void OnPrevious()
        {
            // A true static flag returns to the Login step; false returns to the Create step.
            if (LoginWindowViewModel.IsVerifyEmailFromLogin)
                EventManager.Instance.Send<Events.CreateAccountProcessEvent>(new Events.CreateAccountProcessEvent() { CreateAccountStep = Events.CreateAccountStep.Login });
            else
                EventManager.Instance.Send<Events.CreateAccountProcessEvent>(new Events.CreateAccountProcessEvent() { CreateAccountStep = Events.CreateAccountStep.Create });
        }

        public ICommand ResendEmailCommand
        {
            get
            {
                return new DelegateCommand(new Action(OnResendEmail));
            }
        }

        private void OnResendEmail()
        {
            // Without an EmailId from an earlier verification error there is no id to send, so the
            // command does nothing.
            if (EmailId != null)
            {
                EvmevoRepository<EmailPrivateVerfication>.Instance.Create(new EmailPrivateVerfication() { EmailId = EmailId.Value }, (ok) =>
                {
                    LogManager.Instance.LogInfo("Successfully resend email...");
                    DialogHelper.Instance.ShowDialogEx(null, "Resend Email Successful", string.Format("We have resent your verification email to {0}", EmailAddress),
                        null, new string[] { "OK" }, System.Drawing.SystemIcons.Information);
                }, (err) =>
                {
                    LogManager.Instance.LogError("Error resending email...");
                    err.ShowGeneralError(true);
                }, true);
            }
        }
    }
}
