/*
 * Opens a support email in the default mail handler and, when that throws, shows a dialog with the
 * message body and a button to copy it to the clipboard.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using RenveDex.Managers;
using RenveDex.Properties;

namespace RenveDex.Helpers
{
    public static class ContactSupportHelper
    {
        private const string SupportEmail = "support@evmevo.com";

        /// <summary>
        /// Opens a new email to support in the default email program, or tells the user to send it manually.
        /// </summary>
        public static void Contact(string subject, string body)
        {
            try
            {
                // Subject and body are percent-escaped so spaces, ampersands and line breaks
                // survive in the mailto URI; Process.Start passes it to the shell, which throws
                // when no handler is registered.
                Process.Start(string.Format("mailto:{0}?subject={1}&body={2}", SupportEmail, Uri.EscapeDataString(subject), Uri.EscapeDataString(body)));
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogError("Failed to open the default email program: " + ex.Message);
                // Only the body goes to the fallback dialog; the subject is left out.
                SendEmailManually(body);
            }
        }

        private static void SendEmailManually(string body)
        {
            DialogHelper.Instance.ShowDialogEx(null,
                Resources.ContactSupportHelper_SendEmailManually_Unable_to_email_Message,
                Resources.ContactSupportHelper_SendEmailManually_Windows_default_email_program_has_not_been_set___Send_an_email_to_support_evmevo_com_using__Evmevo_Network_Diagnostics__as_the_subject__with_this_diagnostic_message_,
                body,
                new[] { Resources.ContactSupportHelper_SendEmailManually_Copy_To_Clipboard, Resources.ContactSupportHelper_SendEmailManually_Cancel },
                SystemIcons.Information,
                (int result) =>
                {
                    // A result of 0 copies the body; Copy To Clipboard is the first button given,
                    // Cancel the second.
                    if (result == 0)
                    {
                        try
                        {
                            // Clipboard.SetText can throw when another process holds the
                            // clipboard; that failure is only logged.
                            System.Windows.Clipboard.SetText(body);
                        }
                        catch
                        {
                            LogManager.Instance.LogInfo("Failed to execute Clipboard.SetText()");
                        }
                    }
                });
        }
    }
}
