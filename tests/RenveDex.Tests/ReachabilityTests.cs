using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RenveDex.Audio;
using RenveDex.Events;
using RenveDex.Managers;
using RenveDex.Managers.Reachability;
using RenveDex.Properties;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    // NetworkReachability and the relay's failure branch call wininet.dll (InternetGetConnectedState,
    // InternetCheckConnection), which Mono lacks: only the relay's success, the push hosts and the
    // interrupt run here. A relay failure would wait the full 60 s, and executeTests' worker thread
    // would die on wininet.dll, so neither is started.
    public class ReachabilityTests : AppTest
    {

        private string PushUrl(string host)
        {
            // The token in the URL is what reaches the server as the X-Reachability-Token cookie.
            return host + "/?reachability_token=tok";
        }

        private static string UnusedPortUrl()
        {
            // Port 0 lets the system pick a free port. Once the listener stops, normally nothing
            // listens on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port;
        }

        // The push host as a socket.io server: the engine.io handshake, the connect packet, then close
        // (so that the client stops polling before the server goes away).
        private void ServePushHost(params string[] pushUrls)
        {
            // Each packet in the polling body has its length and a colon in front. open.Length
            // keeps that prefix right if the handshake JSON changes.
            var open = "0{\"sid\":\"s1\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":60000}";
            // Screen and audio are empty, so the config names only the push hosts.
            Server.Respond("GET", "/socket.io/*", 200, open.Length + ":" + open + "2:401:1")
                  .Respond("GET", "/reachability_config*", 200,
                      "{\"push\":[" + string.Join(",", pushUrls.Select(u => "\"" + u + "\"")) + "],\"screen\":[],\"audio\":[]}");
        }

        // Network diagnostics: the relay answers /reachability_config, the push host it lists
        // connects with its reachability token, and both reach the Contact Support report.
        [Fact]
        public void RelayAndPushHostAreReportedReachable()
        {
            ServePushHost(PushUrl(Server.Url));

            // This call comes first: the push URL on the next line is read from the config it
            // loads.
            var relay = RestReachability.Instance.Reachable();
            var push = JuggernautReachability.Instance.ReachabilityForUrl(UserManager.Instance.ReachabilityConfig.PushReachability.Single());

            Assert.True(relay.isSuccess);
            // Service is the host without the reachability query.
            Assert.Equal(Server.Url, relay.Service);
            Assert.True(push.isSuccess);
            Assert.Equal(Server.Url, push.Service);
            Assert.Equal("X-Reachability-Token=tok", Server.WaitFor("GET", "/socket.io/").Headers["Cookie"]);
            var vm = new NetworkDiagnosticViewModel { Results = new ObservableCollection<ReachabilityManager.Result> { relay, push } };
            var body = vm.GenerateBody();
            // The report puts "\r\t" between a service and its result.
            Assert.Contains(relay.DisplayService + "\r\t" + Resources.ReachabilityResOk, body);
            Assert.Contains(push.DisplayService + "\r\t" + Resources.ReachabilityResOk, body);
        }

        // Rule: a push host nobody listens on is a failed result with the push host's cause and effect.
        [Fact]
        public void PushHostOnAnUnusedPortIsUnreachable()
        {
            var host = UnusedPortUrl();

            var result = JuggernautReachability.Instance.ReachabilityForUrl(PushUrl(host));

            Assert.False(result.isSuccess);
            // The failed result names the host without the query.
            Assert.Equal(host, result.Service);
            Assert.Equal(Resources.ReachabilityResNok, result.isSuccessStr);
            Assert.Equal(Resources.ReachabilityErrJuggCause, result.getErrorCause());
            Assert.Equal(Resources.ReachabilityErrJuggEffect, result.getErrorEffect());
        }

        // The audio and screen hosts are tested by the native media libraries (here their stand-ins): reachable
        // while a listener is there, not once it is closed.
        [Fact]
        public void AudioAndScreenHostsAreReachableOnlyWhileListening()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Audio takes host:port without a scheme; screen gets a full URL built from the same
            // host.
            var host = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            var mode = AudioClient.XtlTransportMode.XTL_TRANSPORT_WEBSOCKET_SSL;

            Assert.True(AudioSessionManager.Instance.ReachabilityForHost(host, mode).isSuccess);
            Assert.True(ScreenClientManager.Instance.ReachabilityForUrl("https://" + host + "/screen").isSuccess);
            listener.Stop();
            // With the listener closed, both checks must fail on the same host.
            Assert.False(AudioSessionManager.Instance.ReachabilityForHost(host, mode).isSuccess);
            Assert.False(ScreenClientManager.Instance.ReachabilityForUrl("https://" + host + "/screen").isSuccess);
        }

        // Rule: executeTestJuggPush holds when the relay answers and any one push host connects.
        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void PushCheckNeedsOneReachablePushHost(bool withLiveHost, bool expected)
        {
            // The unreachable URL is always listed first, so a pass needs the later live host; one
            // reachable host is enough.
            var urls = new[] { PushUrl(UnusedPortUrl()) };
            ServePushHost(withLiveHost ? urls.Concat(new[] { PushUrl(Server.Url) }).ToArray() : urls);

            Assert.Equal(expected, new ReachabilityManager().executeTestJuggPush());
            // Confirms the run fetched the push hosts from the relay's config.
            Server.WaitFor("GET", "/reachability_config");
        }

        // Rule: a stopped run reports itself interrupted with the results so far, and tests nothing more. A new run clears
        // an earlier stop, and a stop during a run would come after wininet.dll, so the stop is made before the run's worker.
        [Fact]
        public void InterruptedRunReportsInterruptedWithItsResults()
        {
            var manager = new ReachabilityManager();
            var results = new ObservableCollection<ReachabilityManager.Result>();

            // The stop comes before the run, so executeTests sees it before testing anything.
            manager.interruptTests();
            typeof(ReachabilityManager).GetMethod("executeTests", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(manager, new object[] { results, true, new ReachabilityCompletedEvent(true) });

            var completed = Events.WaitFor<ReachabilityCompletedEvent>();
            Assert.True(completed.Interupted);
            Assert.True(completed.IsSilent);
            Assert.Same(results, completed.results);
            // Not even /reachability_config is requested once the run is stopped.
            Assert.Empty(Server.Requests);
        }
    }
}
