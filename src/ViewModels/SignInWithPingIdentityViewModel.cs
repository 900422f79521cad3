/*
 * Backs a dialog that asks for a sign-in domain, prefilled from the saved default. On OK, a blank
 * or whitespace domain shows an error dialog and the window stays open. Otherwise the domain is
 * saved as the new default, a sign-in address is built from the configured relay URL and path with
 * the domain formatted in, the browser is started and the window closes. Cancel just closes the
 * window.
 */
using RenveDex.Helpers;
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Forms;
using RenveDex.Managers;

namespace RenveDex.ViewModels
{
    public class SignInWithPingIdentityViewModel
        : BaseViewModel
    {
        public string _domain;
        public string Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                SetValueAndRaiseEvent(ref _domain, value, () => Domain);
            }
        }


        public SignInWithPingIdentityViewModel()
        {
            this.Domain = ConfigManager.AppSettings.DefaultPingDomain;
        }

        public ICommand OKCommand
        {
            get
            {
                return new DelegateCommand(new Action(SignInWithPingIdentity));
            }
        }

        private void SignInWithPingIdentity()
        {
            if (string.IsNullOrWhiteSpace(this.Domain))
            {
                DialogHelper.Instance.ShowDialogEx(null,
                    Properties.Resources.SignInWithPingIdentityViewModel_SignInWithPingIdentity_Error,
                    Properties.Resources.SignInWithPingIdentityViewModel_SignInWithPingIdentity_No_domain_name_entered_,
                    string.Empty, new string[] { Properties.Resources.SignInWithPingIdentityViewModel_SignInWithPingIdentity_OK },
                    System.Drawing.SystemIcons.Error, null);
            }
            else
            {
                // Saved before the browser starts, so the entered domain prefills the dialog next
                // time even if the launch fails.
                ConfigManager.AppSettings.DefaultPingDomain = this.Domain;
                ConfigManager.Save();
                Uri relay_url = new Uri(ConfigManager.AppSettings.relay_url);
                // PingIdentityUrl is resolved against relay_url, so a relative path takes the
                // relay's scheme and host. The result is then used as a format string, so any {0}
                // in it becomes the domain.
                Uri url = new Uri(relay_url, ConfigManager.AppSettings.PingIdentityUrl);
                ProcessStartHelper.StartProcess(string.Format(url.ToString(), this.Domain), "Error load browser...");
                this.CloseWindow();
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(new Action(CloseWindow));
            }
        }

        private void CloseWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(SignInWithPingIdentityViewModel));
        }
    }
}
