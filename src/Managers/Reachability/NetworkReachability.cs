/*
 * Checks local internet connectivity through the native connected-state query and reports it as a
 * NetworkResult with an empty service name. On failure, the result's cause holds a resource key
 * chosen from the returned flags.
 */
using RenveDex.Helpers;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.Managers.Reachability
{
    public class NetworkResult : ReachabilityManager.Result
    {
        public string causeMsg;

        public NetworkResult(string svc, bool success) : base(svc, success)
        {
        }

        public override string DisplayService
        {
            get { return string.Format(RenveDex.Properties.Resources.NetworkResult_DisplayService_Checking_network); }
        }

        /// <summary>
        /// Maps success to the connectivity OK or not-OK resource string.
        /// </summary>
        public override string isSuccessStr
        {
            get
            {
                return RenveDex.Properties.Resources.ResourceManager.GetString(isSuccess ? "ReachabilityResConnectivityOk" : "ReachabilityResConnectivityNok");
            }
        }

        protected override string ErrorEffect
        {
            get { return "ReachabilityErrConnectivityTitle"; }
        }

        protected override string ErrorCause
        {
            // Returns the key set by NetworkReachability, which is null on success.
            get { return causeMsg; }
        }
    }

    public class NetworkReachability
    {
        private static NetworkReachability _instance;
        public static NetworkReachability Instance
        {
            get {if (_instance == null) {_instance = new NetworkReachability();} return _instance; }
        }

        private NetworkReachability() { }

        public NetworkResult Reachability()
        {
            uint flags = 0;
            if (!NativeHelper.InternetGetConnectedState(out flags, 0))
            {
                // Bit 0x20 of the flags selects the connectivity message key; without it the
                // no-network key is used.
                bool inet = (flags & 0x20u) != 0;
                return new NetworkResult(string.Empty, false)
                {
                causeMsg  = inet ? "ReachabilityErrConnectivityMsg" : "ReachabilityErrNoNetworkMsg"
                };
            }

            return new NetworkResult(string.Empty, true);
        }
    }
}
