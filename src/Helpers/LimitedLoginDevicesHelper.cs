/*
 * Shows an error dialog, owned by the given view model, telling the user the device is restricted,
 * with the whitelist token placed in the message. The first button copies the token to the
 * clipboard; Cancel or any other result does nothing.
 */
using RenveDex.Properties;
using RenveDex.ViewModels;
using System.Drawing;

namespace RenveDex.Helpers
{
    public class LimitedLoginDevicesHelper
    {
        public static void ShowLimitedLoginDevicesDialog(BaseViewModel vm, string client_whitelist_token)
        {
            DialogHelper.Instance.ShowDialogEx(vm, Resources.LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Restricted_Device, string.Format(Resources.LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_, client_whitelist_token), null, new string[]
                                {
                                    Resources.LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Copy_ID,
                                    Resources.LimitedLoginDevicesHelper_ShowLimitedLoginDevicesDialog_Cancel
                                }, SystemIcons.Error, (int ret) => {
                                    // Button results are zero-based indexes into the buttons
                                    // array, so 0 is the Copy ID button.
                                    if (ret == 0)
                                    {
                                        SystemHelper.CopyToClipboard(client_whitelist_token);
                                    }
                                });
        }
    }
}
