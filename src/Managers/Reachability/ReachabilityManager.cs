/*
 * Runs connectivity checks in a fixed order on a background thread: network, REST, push URLs,
 * audio hosts, then screen URLs. Each result is added to a shared collection through UIRunner.
 * When the checks finish, when interruptTests has set the flag, or when the reachability config is
 * missing, the run puts the collection into a ReachabilityCompletedEvent and sends it through
 * EventManager. Silent runs keep only failures. The other public methods run single checks
 * synchronously for a failed login, the relay and push. Result is the base every check returns,
 * carrying resource keys for its messages.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Net.NetworkInformation;
using RenveDex.Events;
using System.ServiceModel;
using RenveDex.Helpers;
using System.Security.Principal;
using System.ServiceModel.Security;
using System.Security;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using RenveDex.Models.Repositories;
using RenveDex.Managers.Reachability;
using RenveDex.ViewModels;
using System.Threading;
using RenveDex.Audio;
using RenveDex.Models;

namespace RenveDex.Managers.Reachability
{
    public class ReachabilityManager {
        
        static ReachabilityManager _instance;
        public static ReachabilityManager Instance
        {
            get
            {
                // Created on first access, with no locking.
                if(_instance == null) {
                    _instance = new ReachabilityManager();   
                }
                return _instance;
            }
            
        }

        /// <summary>
        /// One check's outcome. Service holds the raw service key, and subclasses supply the
        /// display label and the resource keys for cause and effect.
        /// </summary>
        public abstract class Result
        {
            public string Service { get; set; }
            public bool isSuccess { get; set; }
            public Result(string svc, bool success)
            {
                this.Service = svc;
                this.isSuccess = success;
            }
            public virtual String isSuccessStr
            {
                get
                {
                    // Looks up the localized ok or not-ok text by key in the application
                    // resources.
                    return Properties.Resources.ResourceManager.GetString((isSuccess) ? "ReachabilityResOk" : "ReachabilityResNok");
                }
            }

            public Boolean isConnectivity()
            {
                // Only NetworkResult instances count as connectivity results.
                return (this is NetworkResult);
            }

            public abstract String DisplayService { get; }
            public virtual String getErrorCause()
            {
                return Properties.Resources.ResourceManager.GetString(ErrorCause);
            }
            public String getErrorEffect()
            {
                return Properties.Resources.ResourceManager.GetString(ErrorEffect);
            }
            protected abstract string ErrorCause { get; }
            protected abstract string ErrorEffect { get; }

        }

        /// <summary>
        /// Set by interruptTests and cleared by both public executeTests methods. The worker thread
        /// reads it between checks, so a check already under way finishes before the run stops.
        /// </summary>
        private bool isInterrupted = false;

        private ObservableCollection<Result> executeTests(ObservableCollection<Result> results, 
            bool reportErrorsOnly, ReachabilityCompletedEvent e)
        {
            // A null collection is replaced with a new one, which is also the return value.
            // Callers can therefore hold the collection before any check has finished.
            if (results == null)
            {
                results = new ObservableCollection<Result>();
            }
            // The method returns without waiting. Results arrive later, and completion is
            // signalled only by the event.
            new Thread(() => {

                if (isInterrupted)
                {
                    Interupt(e, results);
                    return;
                }
                Result testResult = NetworkReachability.Instance.Reachability();
                if (!reportErrorsOnly || !testResult.isSuccess)
                {
                    // Collection changes go through UIRunner.Instance.Invoke rather than happening
                    // on this worker thread.
                    UIRunner.Instance.Invoke(() => results.Add(testResult));
                }
                if (isInterrupted)
                {
                    Interupt(e, results);
                    return;
                }
                testResult = RestReachability.Instance.Reachable();
                if (!reportErrorsOnly || !testResult.isSuccess)
                {
                    UIRunner.Instance.Invoke(() => results.Add(testResult));
                }
                var config = UserManager.Instance.ReachabilityConfig;
                // Without config the run ends early and the event is marked interrupted, even
                // though interruptTests was not called.
                if (config == null)
                {
                    LogManager.Instance.LogWarning("ReachabilityManager - ReachabilityConfig is null.");
                    Interupt(e, results);
                    return;
                }
                foreach (var s in config.PushReachability)
                {
                    if (isInterrupted)
                    {
                        Interupt(e, results);
                        return;
                    }
                    testResult = JuggernautReachability.Instance.ReachabilityForUrl(s);
                    if (!reportErrorsOnly || !testResult.isSuccess)
                    {
                        UIRunner.Instance.Invoke(() => results.Add(testResult));
                    }
                }
                // Audio checks run only when the native audio library loaded, since Instance is
                // null otherwise. The audio helpers report an interruption through e.Interupted,
                // which ends the run here.
                if (AudioSessionManager.Instance != null)
                {
                    if (reportErrorsOnly)
                    {
                        executeTestsAudioReportErrorsOnly(config, results, e);
                    }
                    else
                    {
                        executeTestsAudioComplete(config, results, e);
                    }
                    if (e.Interupted)
                    {
                        return;
                    }
                }
                // Screen checks run last. Once they finish, the event is sent with Interupted set
                // to false.
                foreach (var s in config.ScreenReachability)
                {
                    if (isInterrupted)
                    {
                        Interupt(e, results);
                        return;
                    }
                    testResult = ScreenClientManager.Instance.ReachabilityForUrl(s);
                    if (!reportErrorsOnly || !testResult.isSuccess)
                    {
                        UIRunner.Instance.Invoke(() => results.Add(testResult));
                    }
                }
                e.Interupted = false;
                e.results = results;
                EventManager.Instance.Send(e);
            }).Start();

            return results;
        }

        /// <summary>
        /// Hands the partial results to the event and sends it marked as interrupted.
        /// </summary>
        private void Interupt(ReachabilityCompletedEvent e, ObservableCollection<Result> results)
        {
            e.results = results;
            e.Interupted = true;
            EventManager.Instance.Send(e);
        }

        /// <summary>
        /// Silent run: only failed checks are added to the collection.
        /// </summary>
        public void executeTestsSilently(ObservableCollection<Result> results)
        {
            isInterrupted = false;
            executeTests(results, true, new ReachabilityCompletedEvent(true));
        }

        public void executeTests(ObservableCollection<Result> results)
        {
            isInterrupted = false;
            executeTests(results, false, new ReachabilityCompletedEvent(false));
        }

        /// <summary>
        /// Checks the basic network first and returns that failure if there is one. Otherwise the
        /// REST check decides, using the repository error from the failed login.
        /// </summary>
        public Result executeTestsAfterFailedLogin(IEvmevoRepositoryError err)
        {
            var testResult = NetworkReachability.Instance.Reachability();
            if (!testResult.isSuccess)
            {
                return testResult;
            }
            return RestReachability.Instance.ReachabilityWithRepositoryError(err);
        }

        public bool executeTestRelay()
        {
            // The relay is given one second and no retries.
            const int secondsEachUrl = 1;
            const int maxRetries = 0;
            
            var relayLocation = RenveDex.Managers.ConfigManager.AppSettings.relay_url;
            Boolean rspns = NativeHelper.InternetCheckConnection(relayLocation, secondsEachUrl, maxRetries);
            if (!rspns)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires the REST check to pass, then reports success as soon as any push URL is
        /// reachable. Missing config gives false, and an empty push list leaves the result true.
        /// </summary>
        public bool executeTestJuggPush()
        {
            Result testResult = RestReachability.Instance.Reachable();
            if (!testResult.isSuccess)
            {
                return false;
            }
            var injuggSuccess = true;
            var config = UserManager.Instance.ReachabilityConfig;
            if (config == null)
            {
                LogManager.Instance.LogWarning("ReachabilityManager - ReachabilityConfig is null.");
                return false;
            }
            foreach (var s in config.PushReachability)
            {
                testResult = JuggernautReachability.Instance.ReachabilityForUrl(s);
                injuggSuccess = testResult.isSuccess;
                if (injuggSuccess)
                {
                    break;
                }
            }
            return injuggSuccess;
        }

        /// <summary>
        /// If the websocket audio URL is set and reachable, the per-host checks are skipped. If it
        /// is unreachable, its own result is not added, and only host checks that fail are added.
        /// </summary>
        private void executeTestsAudioReportErrorsOnly(ReachabilityConfig config, 
            ObservableCollection<Result> results, ReachabilityCompletedEvent e)
        {
            if (config.AudioWebsocketUrl != null)
            {
                var awsTestResults = AudioSessionManager.Instance.ReachabilityForHost(
                    config.AudioWebsocketUrl, AudioClient.XtlTransportMode.XTL_TRANSPORT_WEBSOCKET_SSL);
                    if (isInterrupted)
                    {
                        Interupt(e, results);
                        return;
                    }
                if (awsTestResults.isSuccess)
                {
                    return;
                }
            }
            foreach (var item in config.AudioReachabilityConfig)
            {
                if (isInterrupted)
                {
                    Interupt(e, results);
                    return;
                }
                var testResult = AudioSessionManager.Instance.ReachabilityForHost(item.Host, (AudioClient.XtlTransportMode)item.Mode);
                if (!testResult.isSuccess)
                {
                    UIRunner.Instance.Invoke(() => results.Add(testResult));
                }
            }
        }
        /// <summary>
        /// Adds every audio result: the websocket URL's result first when it is set, then one per
        /// configured host and mode.
        /// </summary>
        private void executeTestsAudioComplete(ReachabilityConfig config, 
            ObservableCollection<Result> results, ReachabilityCompletedEvent e)
        {
            if (config.AudioWebsocketUrl != null)
            {
                var awsTestResults = AudioSessionManager.Instance.ReachabilityForHost(
                    config.AudioWebsocketUrl, AudioClient.XtlTransportMode.XTL_TRANSPORT_WEBSOCKET_SSL);
                    if (isInterrupted)
                    {
                        Interupt(e, results);
                        return;
                    }
                UIRunner.Instance.Invoke(() => results.Add(awsTestResults));
            }
            foreach (var item in config.AudioReachabilityConfig)
            {
                if (isInterrupted)
                {
                    Interupt(e, results);
                    return;
                }
                var testResult = AudioSessionManager.Instance.ReachabilityForHost(item.Host, (AudioClient.XtlTransportMode)item.Mode);
                UIRunner.Instance.Invoke(() => results.Add(testResult));
            }
        }

        /// <summary>
        /// Only sets the flag. The background thread stops at its next check and sends an
        /// interrupted event.
        /// </summary>
        public void interruptTests()
        {
            isInterrupted = true;
        }
    }
}
