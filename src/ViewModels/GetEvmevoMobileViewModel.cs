/*
 * Lets the user request a text message inviting them to install the mobile app. The command is
 * enabled only for a non-blank PhoneNumber. Sending posts an SmsMessage through the repository,
 * and the callbacks restore IsNotBusy and report the outcome in a dialog.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using System;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class GetEvmevoMobileViewModel : BaseViewModel
    {
        private string _phoneNumber = string.Empty;
        private bool _isNotBusy = true;

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                SetValueAndRaiseEvent(ref _phoneNumber, value, () => PhoneNumber);
            }
        }

        public bool IsNotBusy
        {
            get { return _isNotBusy; }
            set
            {
                SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy);
            }

        }

        #region Commands

        public ICommand GetEvmevoMobileCommand
        {
            get
            {
                return new DelegateCommand(SendSMSMessage, CanExecute);
            }
        }

        #endregion
        private void SendSMSMessage()
        {
            // Cleared before the request and set back in both callbacks, so the busy state ends
            // whether the send succeeds or fails.
            IsNotBusy = false;
            SmsMessage smsMessage = new SmsMessage()
            {
                BodyTo = "download_mobile_app",
                To = PhoneNumber
            };
            EvmevoRepository<SmsMessage>.Instance.Create(smsMessage, (ok) =>
            {
                IsNotBusy = true;
                LogManager.Instance.LogInfo("Successfully sent sms to " + PhoneNumber);
                // The text is built before PhoneNumber is cleared, so the dialog still names the
                // number the message went to.
                var message = string.Format("A text message has been sent to your phone at {0}.", PhoneNumber);
                PhoneNumber = string.Empty;
                DialogHelper.Instance.ShowDialogEx(this, Resources.GetEvmevoMobileViewModel_SendSMSMessage_Text_Message_Sent, message, null, new string[] { Resources.GetEvmevoMobileViewModel_SendSMSMessage_OK }, System.Drawing.SystemIcons.Information);
            }, (err) =>
            {
                IsNotBusy = true;
                // A response classed as an unprocessable entity is reported as an invalid phone
                // number; any other error gets a generic failure message naming the number.
                if (err.IsUnprocessableEntityError())
                {
                    LogManager.Instance.LogError("Invalid phone number");
                    DialogHelper.Instance.ShowDialogEx(this, Resources.GetEvmevoMobileViewModel_SendSMSMessage_Sms_failure, null, Resources.GetEvmevoMobileViewModel_SendSMSMessage_Invalid_phone_number_, new string[] { Resources.GetEvmevoMobileViewModel_SendSMSMessage_OK }, System.Drawing.SystemIcons.Error);
                }
                else
                {
                    LogManager.Instance.LogError("Failed to send sms to " + PhoneNumber);
                    DialogHelper.Instance.ShowDialogEx(this, Resources.GetEvmevoMobileViewModel_SendSMSMessage_Sms_failure, null, "Failed to send sms to " + PhoneNumber, new string[] { Resources.GetEvmevoMobileViewModel_SendSMSMessage_OK }, System.Drawing.SystemIcons.Error);
                }
            }, true);
        }

        private bool CanExecute()
        {
            // Whitespace is trimmed before the check, so "   " keeps the command disabled while "
            // 5 " enables it.
            return !string.IsNullOrEmpty(PhoneNumber.Trim());
        }
    }
}
