/*
 * Tests whether the REST relay host in relay_url can be reached and wraps the answer in a
 * RelayResult. Reachable fetches the reachability config from the repository and waits up to 60
 * seconds for either callback. An error becomes a result through ReachabilityWithRepositoryError,
 * which first checks raw connectivity to the relay and then maps the repository error code to a
 * message.
 */
using RenveDex.Helpers;
using RenveDex.Models;
using System.Threading;
using RenveDex.Models.Repositories;

namespace RenveDex.Managers.Reachability
{
    public class RelayResult : ReachabilityManager.Result
    {
        /// <summary>
        /// Unlike NetworkResult, this holds already localized text; it is exposed through
        /// getErrorCause, while ErrorCause stays empty.
        /// </summary>
        public string causeMsg;
        public RelayResult(bool success) : base(ConfigManager.AppSettings.relay_url, success)
        {
        }

        public override string DisplayService
        {
            get { return string.Format(RenveDex.Properties.Resources.RelayResult_DisplayService_Connecting_to_application_host__0_, Service); }
        }

        protected override string ErrorEffect
        {
            get { return "ReachabilityErrRelayEffect"; }
        }

        protected override string ErrorCause
        {
            get { return string.Empty; }
        }

        public override string getErrorCause()
        {
            return this.causeMsg;
        }
    }


    public class RestReachability
    {
        private const int CONNECTION_TEST_TIMEOUT = 60000; // 60 seconds (dns + relay timeout)

        private static RestReachability _instance;
        public static RestReachability Instance
        {
            get { if (_instance == null) { _instance = new RestReachability(); } return _instance; }
        }

        private RestReachability() { }

        /// <summary>
        /// The forced connection check runs first, so success is reported only when it passes and
        /// the error is null.
        /// </summary>
        public RelayResult ReachabilityWithRepositoryError(IEvmevoRepositoryError existingError)
        {
            var url = ConfigManager.AppSettings.relay_url;
            if (!NativeHelper.InternetCheckConnection(url, 1 /* FLAG_ICC_FORCE_CONNECTION */, 0)) 
            {
                var failure = new RelayResult(false);
                failure.causeMsg = RenveDex.Properties.Resources.ResourceManager.GetString("ReachabilityErrConnectivityMsg");
                return failure;
            }

            // Success
            if (existingError == null)
            {
                return new RelayResult(true);
            }

            // Failure
            var result = new RelayResult(false);
            // Code -2 maps to the timed-out message; any other code uses the error's own message,
            // or the unknown-error text when that is null.
            switch (existingError.Code)
            {
                case -2:
                    result.causeMsg = RenveDex.Properties.Resources.ResourceManager.GetString("ReachabilityErrTimedOutMsg");
                    break;
                default:
                    result.causeMsg = existingError.Message == null ? RenveDex.Properties.Resources.ResourceManager.GetString("ErrorUnknown") : existingError.Message;
                    break;
            }

            return result;
        }

        public RelayResult Reachable()
        {
            object o = new object();
            RelayResult result = null;

            EvmevoRepository<ReachabilityConfig>.Instance.Get(
                null,
                null,
                (config) =>
                {
                    if (config != null) // backwards compatible with older api
                    {
                        // stash the config for future connection attempts
                        UserManager.Instance.ReachabilityConfig = config;
                    }

                    // A null config still counts as success; only a non-null one replaces the
                    // stored config.
                    result = new RelayResult(true);
                    lock (o)
                    {
                        System.Threading.Monitor.Pulse(o);
                    }
                },
                (err) =>
                {
                    result = ReachabilityWithRepositoryError(err);
                    lock (o)
                    {
                        System.Threading.Monitor.Pulse(o);
                    }
                },
                false);

            // wait for up to 60 seconds here or until the callback fires
            lock (o)
            {
                // The check under the lock skips the wait when a callback has already set the
                // result, including one run synchronously inside Get. An early callback therefore
                // cannot cost the full 60 seconds.
                if (result == null)
                {
                    System.Threading.Monitor.Wait(o, CONNECTION_TEST_TIMEOUT);
                }
            }

            // Neither callback set a result within 60 seconds, so the test is reported as timed
            // out.
            if (result == null)
            {
                result = new RelayResult(false);
                result.causeMsg = RenveDex.Properties.Resources.ResourceManager.GetString("ReachabilityErrTimedOutMsg");
            }

            return result;
        }
    }
}
