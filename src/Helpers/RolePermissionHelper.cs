/*
 * Shows an error dialog, owned by the given view model or by none, that says a feature is disabled
 * and carries the caller's message.
 */
using RenveDex.Properties;
using RenveDex.ViewModels;
using System.Drawing;

namespace RenveDex.Helpers
{
    public class RolePermissionHelper
    {
        public static void ShowRolePermissionDisabledDialog(string message, BaseViewModel ownerVm = null)
        {
            // One OK button and no callback, so the dialog's result is ignored.
            DialogHelper.Instance.ShowDialogEx(ownerVm,
                Resources.RolePermissionHelper_ShowRolePermissionDisabledDialog_Feature_Disabled,
                message,
                string.Empty,
                new[] { Resources.RolePermissionHelper_ShowRolePermissionDisabledDialog_OK },
                SystemIcons.Error,
                null);
        }
    }
}
