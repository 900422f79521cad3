/*
 * Asks the user to confirm signing out with a warning dialog that has no owner. The caller's
 * action runs only when the first button, Sign Out, is chosen, so the actual logout is left to the
 * caller. Cancel or any other result runs nothing.
 */
using RenveDex.Properties;
using System;
using System.Drawing;

namespace RenveDex.Helpers
{
    public static class LogoutHelper
    {
        public static void TryLogout(Action callback)
        {
            DialogHelper.Instance.ShowDialogEx(owner: null,
                title: Resources.LogoutHelper_TryLogout_Sign_Out,
                message: Resources.LogoutHelper_TryLogout_Are_you_sure_you_want_to_sign_out_of_Evmevo_,
                details: Resources.LogoutHelper_TryLogout_You_won_t_be_able_to_participate_in_meetings__or_send_and_receive_calls_and_messages_if_you_do_,
                buttons: new[] { Resources.LogoutHelper_TryLogout_Sign_Out, Resources.LogoutHelper_TryLogout_Cancel },
                icon: SystemIcons.Warning,
                callback: (int result) =>
                {
                    // 0 is the index of Sign Out in the buttons array.
                    if (result == 0)
                    {
                        callback();
                    }
                });
        }
    }
}
