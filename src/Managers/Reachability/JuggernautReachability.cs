/*
 * Tests whether the push host accepts a socket connection within 10 seconds and wraps the outcome
 * in a JuggernautResult keyed by the URL's scheme and authority. Reachable connects on a worker
 * thread while the caller waits on a monitor. Any connect, disconnect, close or error callback
 * wakes the caller, but only the connect callback marks success. The client is then closed on
 * another thread, so the result returns without waiting for shutdown.
 */
using RenveDex.Helpers;
using RenveDex.Models;
using System.Collections.Specialized;
using System;
using System.Net;
using System.Threading;
using System.Web;
using SocketIOClient;
using Client = SocketIOClient.Client;

namespace RenveDex.Managers.Reachability
{
    public class JuggernautResult : ReachabilityManager.Result
    {
        public JuggernautResult(string svc, bool success) : base(svc, success)
        {
        }

        /// <summary>
        /// Fills the resource format string's placeholder with the scheme-and-authority part of the
        /// URL.
        /// </summary>
        public override string DisplayService
        {
            get { return string.Format(RenveDex.Properties.Resources.JuggernautResult_DisplayService_Connecting_to_push_host__0_, Service); }
        }

        /// <summary>
        /// ErrorEffect and ErrorCause return resource keys, not display text.
        /// </summary>
        protected override string ErrorEffect
        {
            get { return "ReachabilityErrJuggEffect"; }
        }

        protected override string ErrorCause
        {
            get { return "ReachabilityErrJuggCause"; }
        }
    }

    public class JuggernautReachability : IJuggernautReachability
    {
        private const string REACHABILITY_TOKEN_PARAM = "reachability_token";
        private const string REACHABILITY_TOKEN_HEADER = "X-Reachability-Token";
        private const int CONNECTION_TEST_TIMEOUT = 10000; // 10 second

        private static JuggernautReachability _instance;
        public static JuggernautReachability Instance
        {
            get { if (_instance == null) { _instance = new JuggernautReachability(); } return _instance; }
        }

        private JuggernautReachability() { }

        /// <summary>
        /// Test that Juggernaut service is reachable by opening a socket connection.
        /// Success is recorded if the connection is established before the timeout.
        /// </summary>
        /// <param name="url">fully qualified juggernaut websocket connection url</param>
        public JuggernautResult ReachabilityForUrl(string url)
        {
            bool result;

            try
            {
                // Any exception during the test becomes a failed result and is logged as info
                // rather than thrown.
                result = Instance.Reachable(url);
            }
            catch (Exception e)
            {
                result = false;
                LogManager.Instance.LogInfo("Reachability: Exception testing Juggernaut Reachability.\n" + e.ToString());
            }

            return new JuggernautResult(serviceName(url), result);
        }

        private bool Reachable(string url)
        {
            var cookies = new NameValueCollection();
            var uri = new Uri(url);
            var query = HttpUtility.ParseQueryString(uri.Query);
            // The token arrives in the URL query. It is moved into the X-Reachability-Token entry
            // sent with the connection, and the query is stripped from the socket URL below.
            var reachabilityToken = query.Get(REACHABILITY_TOKEN_PARAM);

            cookies.Add(REACHABILITY_TOKEN_HEADER, reachabilityToken);

            var wsUrl = uri.GetLeftPart(UriPartial.Path);

            object o = new object();
            bool reachable = false;

            var client = new Client(wsUrl, cookies);

            // Session identifiers come from the signed-in device or, failing that, the anonymous
            // session; with neither, none are set on the client.
            var device = UserManager.Instance.GetDevice();
            if (device != null)
            {
                client.JuggernautUri = device.JuggernautUri;
                client.JuggernautUuid = device.JuggernautSessionUuid;
            }
            else
            {
                var anonymous_session = UserManager.Instance.GetAnonymousSession();
                if (anonymous_session != null)
                {
                    client.JuggernautUri = anonymous_session.JuggernautUri;
                    client.JuggernautUuid = anonymous_session.JuggernautSessionUuid;
                }
            }

            if (ProxyHelper.ProxyAuthAvailable())
            {
                client.ProxyUserName = ProxyHelper.ProxyUserName;
                client.ProxyPassword = ProxyHelper.ProxyPassword;
                client.ClientWebProxy = ProxyHelper.WebProxy;
            }

            // Only this handler sets reachable; the others just wake the waiter, so a close or
            // error means failure.
            client.On("connect", (fn) =>
            {
                lock (o)
                {
                    reachable = true;
                    Monitor.Pulse(o);
                }
            });
            client.SocketConnectionClosed += (evt, args) =>
            {
                lock (o)
                {
                    Monitor.Pulse(o);
                }
            };
            client.Error += (evt, args) =>
            {
                lock (o)
                {
                    Monitor.Pulse(o);
                }
            };
            client.On("disconnect", (fn) =>
            {
                lock (o)
                {
                    Monitor.Pulse(o);
                }
            });
            client.On("error", (data) =>
            {
                lock (o)
                {
                    Monitor.Pulse(o);
                }
            });

            // Connect runs on its own thread so the wait below can time out even if Connect
            // blocks; a thrown exception wakes the waiter early.
            new System.Threading.Thread(() =>
            {
                try
                {
                    client.Connect();
                }
                catch (Exception ex)
                {
                    lock (o)
                    {
                        LogManager.Instance.LogError("Exception thrown in JuggernautReachability SocketIOClient.Connect:" + ex);
                        Monitor.Pulse(o);
                    }
                }
            }).Start();

            lock (o)
            {
                // Waits at most 10 seconds. If a pulse came before this wait began, the full
                // timeout elapses, but reachable is already true by then if connect fired.
                Monitor.Wait(o, CONNECTION_TEST_TIMEOUT);
            }

            new System.Threading.Thread(() =>
            {
                try
                {
                    client.Close();
                }
                catch (Exception ex)
                {
                    LogManager.Instance.LogError("Exception thrown in JuggernautReachability SocketIOClient.Close:" + ex);
                }
            }).Start();

            return reachable;
        }

        /// <summary>
        /// Keeps the URL's scheme and authority, dropping path and query.
        /// </summary>
        public static string serviceName(string url)
        {
            var uri = new Uri(url);
            return uri.GetLeftPart(UriPartial.Authority);
        }
    }
}
