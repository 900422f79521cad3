/*
 * Shows an error dialog saying a paid tier is required, with the given message and no details. The
 * second button, Contact Sales, opens a contact web page through ProcessStartHelper and passes a
 * fallback error text; Cancel does nothing.
 */
using RenveDex.Managers;
using RenveDex.Properties;
using System.Drawing;

namespace RenveDex.Helpers
{
    public class PaywallSettingHelper
    {
        public static void ShowPaywallSettingDisabledDialog(string message)
        {
            DialogHelper.Instance.ShowDialogEx(null,
                Resources.PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Evmevo_Pro_Required,
                message,
                string.Empty,
                new[] { Resources.PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Cancel, Resources.PaywallSettingHelper_ShowPaywallSettingDisabledDialog_Contact_Sales },
                SystemIcons.Error,
                (int result) =>
                {
                    // 1 is the index of Contact Sales in the buttons array.
                    if (result == 1)
                    {
                        ProcessStartHelper.StartProcess("http://info.evmevo.example/contact", "Error load browser...");
                    }
                },
                null,
                1);
        }
    }
}
