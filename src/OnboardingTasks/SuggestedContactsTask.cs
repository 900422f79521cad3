/*
 * Asks the repository for contact suggestions and shows the onboarding notification only when the
 * reply lists at least one person. The list's count goes into the message, and "learn more" opens
 * a modal window built over that same list. A load error is only logged, and no notification
 * appears.
 */
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.ViewModels;

namespace RenveDex.OnboardingTasks
{
    /// <summary>
    /// When the server suggests people to invite, offers them; "learn more" opens the suggestions window.
    /// </summary>
    public class SuggestedContactsTask : BaseOnboardingTask
    {
        public override void Show()
        {
            EvmevoRepository<ContactSuggestion>.Instance.Get(null, null, suggestion =>
            {
                // A null or empty suggestion list ends the callback, so nothing is shown for this
                // round.
                if (suggestion.Suggestions == null || suggestion.Suggestions.Count == 0)
                {
                    return;
                }

                ShowNotification(Resources.SuggestedContactsTask_Show_People_You_May_Know,
                    string.Format(Resources.SuggestedContactsTask_Show_Invite_the__0__friends_and_colleagues_you_may_know_to_join_Evmevo_, suggestion.Suggestions.Count),
                    () => WindowManager.Instance.ShowModalWindow(typeof(SuggestedContactsViewModel), true, new SuggestedContactsViewModel(suggestion.Suggestions)));
            }, err => LogManager.Instance.LogError("Error loading suggested contacts..." + err.Message));
        }
    }
}
