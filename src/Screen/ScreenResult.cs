/*
 * Reachability result for the screen service. The URL is cut down to scheme and authority before
 * it reaches the base result, and the display text and error resource keys are fixed for this
 * service.
 */
using RenveDex.Helpers;
using RenveDex.Managers.Reachability;
using Resources = RenveDex.Properties.Resources;

namespace RenveDex.Screen
{
    public class ScreenResult : ReachabilityManager.Result
    {
        public ScreenResult(string url, bool success) : base(Reachability.serviceName(url), success)
        {
        }

        public override string DisplayService
        {
            get
            {
                return string.Format(Resources.ScreenResult_DisplayService_Connecting_to_bithub_host__0_, Service);
            }
        }

        protected override string ErrorEffect
        {
            get { return "ReachabilityErrBithubEffect"; }
        }

        protected override string ErrorCause
        {
            get { return "ReachabilityErrBithubCause"; }
        }
    }
}
