using RenveDex.Managers;
using RenveDex.Properties;
using RenveDex.ViewModels;

namespace RenveDex.OnboardingTasks
{
    /// <summary>
    /// Suggests the mobile app; "learn more" opens the window that texts the download link to a phone.
    /// </summary>
    public class GetEvmevoMobileTask : BaseOnboardingTask
    {
        /// <summary>
        /// Opening the window marks the task complete, whatever the user does in it.
        /// </summary>
        public override void Show()
        {
            ShowNotification(Resources.GetEvmevoMobileTask_Show_Get_Evmevo_Mobile_,
                Resources.GetEvmevoMobileTask_Show_Download_Evmevo_for_your_phone_or_tablet_for_free_,
                () => WindowManager.Instance.ShowWindow(typeof(GetEvmevoMobileViewModel)));
        }
    }
}
