using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using Xunit;

// The program's managers are singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenveDex.Tests.Support
{
    /// <summary>
    /// A request the fake Evmevo server received.
    /// </summary>
    public class ServerRequest
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Headers;
        public string ContentType;
        public string Body;
    }

    /// <summary>
    /// The Evmevo REST API, on 127.0.0.1: it keeps what it is sent and answers each request with the
    /// response set for its verb and path ("*" at the end of a path matches any rest), else 404; a response
    /// set with a condition is held until the condition holds.
    /// </summary>
    public class FakeEvmevoServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Each route holds the verb, the path pattern, the status, the body and an optional hold
        /// condition.
        /// </summary>
        private readonly List<Tuple<string, string, int, string, Func<bool>>> routes = new List<Tuple<string, string, int, string, Func<bool>>>();
        /// <summary>
        /// Concurrent because the serving thread adds to it while the test thread reads it.
        /// </summary>
        public readonly ConcurrentQueue<ServerRequest> Requests = new ConcurrentQueue<ServerRequest>();

        public FakeEvmevoServer()
        {
            // HttpListener prefixes need a fixed port, so a TcpListener on port 0 takes a free
            // port from the system and then lets it go.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // A background thread, so the serving loop never keeps the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public FakeEvmevoServer Respond(string method, string path, int status, string body, Func<bool> heldUntil = null)
        {
            lock (routes)
            {
                // New routes go in front and the first match wins, so a later Respond for the same
                // verb and path replaces an earlier one.
                routes.Insert(0, Tuple.Create(method, path, status, body, heldUntil));
            }
            return this;
        }

        public ServerRequest WaitFor(string method, string path, int timeoutMs = 15000)
        {
            ServerRequest found = null;
            // This returns the first matching request of this server's life, so two requests alike
            // can't be told apart. On timeout the message lists every request that did arrive.
            Wait.Until(() => (found = Requests.FirstOrDefault(r => r.Method == method && Matches(path, r.Path))) != null, timeoutMs,
                method + " " + path + " never reached the server; it got: " + string.Join(", ", Requests.Select(r => r.Method + " " + r.Path)));
            return found;
        }

        private static bool Matches(string pattern, string path)
        {
            return pattern.EndsWith("*") ? path.StartsWith(pattern.TrimEnd('*')) : pattern == path;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once Dispose closes the listener, and the thread then
                    // ends.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    var request = context.Request;
                    string body;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    var path = request.Url.AbsolutePath;
                    Tuple<string, string, int, string, Func<bool>> route;
                    lock (routes)
                    {
                        // Looked up under the lock because Respond may insert from the test thread
                        // at the same moment.
                        route = routes.FirstOrDefault(r => r.Item1 == request.HttpMethod && Matches(r.Item2, path));
                    }
                    if (route != null && route.Item5 != null)
                    {
                        // One thread serves every request in turn, so a held route also holds back
                        // every request that comes after it.
                        Wait.Until(route.Item5);
                    }
                    // With no route the answer is 404 with "{}". A route with a null body sends an
                    // empty body.
                    var bytes = Encoding.UTF8.GetBytes(route == null ? "{}" : route.Item4 ?? "");
                    context.Response.StatusCode = route == null ? 404 : route.Item3;
                    context.Response.ContentType = "application/json";
                    context.Response.KeepAlive = false;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // kept before the response ends: a client that has its answer finds its request here
                    Requests.Enqueue(new ServerRequest
                    {
                        Method = request.HttpMethod,
                        Path = path,
                        Query = request.QueryString,
                        Headers = request.Headers,
                        ContentType = request.ContentType,
                        Body = body
                    });
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the test is over and the server closed under the request
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// Runs what the program hands to the UI thread at once, on the calling thread.
    /// </summary>
    public class InlineUIRunner : IUIRunner
    {
        /// <summary>
        /// Every method runs its action before returning, BeginInvoke included, so posted UI work
        /// is finished when the program's call returns. Priority and timeout are ignored.
        /// </summary>
        public void BeginInvoke(DispatcherPriority priority, Action method) { method(); }
        public void Invoke(DispatcherPriority priority, Action method) { method(); }
        public void Invoke(DispatcherPriority priority, TimeSpan timeout, Action method) { method(); }
        public void BeginInvoke(Action method) { method(); }
        public void Invoke(Action method) { method(); }
    }

    /// <summary>
    /// The program's event manager over a messenger of the test's own, keeping every event sent.
    /// </summary>
    public class RecordingEventManager : IEventManager
    {
        private readonly Messenger messenger = new Messenger();
        public readonly ConcurrentQueue<object> Sent = new ConcurrentQueue<object>();

        public void Register<T>(object recipient, Action<T> action) { messenger.Register(recipient, action); }
        /// <summary>
        /// The event is recorded before it is delivered, so it is kept even if a recipient throws.
        /// </summary>
        public void Send<T>(T message) { Sent.Enqueue(message); messenger.Send(message); }
        public void Unregister<T>(object recipient) { messenger.Unregister<T>(recipient); }
        public void UnregisterAll(object recipient) { messenger.Unregister(recipient); }

        public T WaitFor<T>(Func<T, bool> match = null, int timeoutMs = 15000)
        {
            T found = default(T);
            // Events are searched in the order sent, including those from earlier in the same
            // test, and the first match is returned.
            Wait.Until(() => (found = Sent.OfType<T>().FirstOrDefault(e => match == null || match(e))) != null, timeoutMs,
                typeof(T).Name + " was never sent");
            return found;
        }
    }

    /// <summary>
    /// The push connection as JuggernautManager sees it: it keeps the channel actions the program
    /// registers, and Push hands them a message as the Juggernaut server would.
    /// </summary>
    public class FakeJuggernaut : IJuggernaut
    {
        private readonly List<Tuple<string, Action<string, string, string, Profile>>> channelActions =
            new List<Tuple<string, Action<string, string, string, Profile>>>();

        public string Host { get; set; }
        public int Port { get; set; }
        public bool Secure { get; set; }
        public string JuggernautUri { get; set; }
        public string JuggernautUuid { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public NameValueCollection Headers { get; set; }
        public Juggernaut.JuggernautConnectionState State { get; set; }
        public string SessionID { get { return JuggernautUuid; } }
        public string CookieDomain { get { return "127.0.0.1"; } }
        public int Reconnects { get; private set; }

        /// <summary>
        /// A copy, so callers can enumerate it while actions are added or removed.
        /// </summary>
        public IEnumerable<string> Channels { get { lock (channelActions) return channelActions.Select(a => a.Item1).ToList(); } }

        public void Push(string channel, string type, string className, string record, Profile from = null)
        {
            List<Action<string, string, string, Profile>> actions;
            lock (channelActions)
            {
                // A snapshot is taken under the lock and the actions run outside it, so an action
                // can add or remove channel actions without a deadlock or a changed-list error.
                actions = channelActions.Where(a => a.Item1 == channel).Select(a => a.Item2).ToList();
            }
            // The actions run on the caller's thread before Push returns.
            actions.ForEach(a => a(type, className, record, from));
        }

        public object AddChannelAction(string channel, Action<string, string, string, Profile> action)
        {
            // The handle is the tuple itself. Tuple equality compares the channel and the action,
            // so removing it takes out the first entry equal to it.
            var handle = Tuple.Create(channel, action);
            lock (channelActions) channelActions.Add(handle);
            return handle;
        }

        public void RemoveChannelAction(object handle)
        {
            lock (channelActions) channelActions.Remove(handle as Tuple<string, Action<string, string, string, Profile>>);
        }

        public void RemoveAllActions() { lock (channelActions) channelActions.Clear(); }
        public void AddEventHandler(IJuggernautEventHandler handler) { }
        public void RemoveEventHandler(IJuggernautEventHandler handler) { }
        public void RemoveAllHandlers() { }
        /// <summary>
        /// Connection and disconnection actions are never kept, so they never run.
        /// </summary>
        public object AddConnectionAction(Action action) { return action; }
        public void RemoveConnectionAction(object handle) { }
        public object AddDisconnectionAction(Action<int> action) { return action; }
        public void RemoveDisconnectionAction(object handle) { }
        public void SendMessage<T>(string channel, string type) { }
        /// <summary>
        /// Reconnect only counts calls; no connection changes.
        /// </summary>
        public void Reconnect() { Reconnects++; }
        public void DebugPrintStats() { }
        public void Dispose() { }
    }

    /// <summary>
    /// A manager of type T whose every call does nothing: the conversation and room managers hold view models, which
    /// can't load under Mono.
    /// </summary>
    public class NoManager<T> : RealProxy
    {
        private NoManager() : base(typeof(T)) { }

        /// <summary>
        /// Each read makes a new proxy; none is shared.
        /// </summary>
        public static T Instance { get { return (T)new NoManager<T>().GetTransparentProxy(); } }

        public override IMessage Invoke(IMessage call)
        {
            // Every call ends at once with no return value and no out arguments.
            return new ReturnMessage(null, null, 0, null, (IMethodCallMessage)call);
        }
    }

    public static class Wait
    {
        /// <summary>
        /// The condition is polled every 10 ms. One that already holds returns without sleeping.
        /// Side effects in the condition, such as the assignments in WaitFor, keep the values of
        /// its last run.
        /// </summary>
        public static void Until(Func<bool> condition, int timeoutMs = 15000, string because = "the condition never held")
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException(because);
                }
                Thread.Sleep(10);
            }
        }
    }

    /// <summary>
    /// The program as the tests run it: its settings point relay_url at a fake Evmevo server on this
    /// machine, UI work runs inline, events go to a recording event manager, the push connection is a
    /// FakeJuggernaut, and every manager starts afresh. Windows and dialogs can't load under Mono (no WPF
    /// there): a test starts below them. The native media clients run on their stand-ins (stubs/NativeMedia).
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly FakeEvmevoServer Server = new FakeEvmevoServer();
        /// <summary>
        /// Synchronized because the program's callback threads read and save settings alongside the
        /// test thread.
        /// </summary>
        private readonly Settings settings = (Settings)SettingsBase.Synchronized(new Settings()); // as Settings.Default
        protected readonly RecordingEventManager Events = new RecordingEventManager();
        protected readonly FakeJuggernaut Push = new FakeJuggernaut();

        static AppTest()
        {
            // Nothing reaches beyond this machine: a request to any other address goes to a proxy that isn't there.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9", true);
        }

        protected AppTest()
        {
            // The call does nothing; it only makes sure the static constructor of WpfCalls has run
            // before any test code.
            WpfCalls.FailOnce();
            // The provider is in place before ConfigManager gets the settings, so the settings it
            // hands out already point relay_url at this test's server.
            MemorySettingsProvider.Use(settings, Server.Url);
            ConfigManager.SetMock(settings);
            UIRunner.SetMock(new InlineUIRunner());
            EventManager.SetMock(Events);
            ResetManagers();
            // Set after ResetManagers, so the program's push connection is this test's
            // FakeJuggernaut.
            JuggernautManager.Instance = new JuggernautManager { juggernautInstance = Push };
        }

        /// <summary>
        /// This is a run of JSON members without braces. SignIn adds a comma before it, so
        /// profileJson must hold at least one member.
        /// </summary>
        protected const string UnpaidAccount =
            "\"paywall_settings\":{\"disable_install_plugin\":true,\"disable_schedule_meeting\":true,\"disable_vanity_url\":true}";

        /// <summary>
        /// Signs ann@example.com (profile 5, device 9 on channel dev-9) in through UserManager.
        /// </summary>
        protected void SignIn(string profileJson = UnpaidAccount)
        {
            Server.Respond("POST", "/v2/sessions", 201, "{\"id\":5,\"email\":\"ann@example.com\"," + profileJson + "}")
                  .Respond("POST", "/profiles/5/windows_devices", 201, "{\"id\":9,\"device_token\":\"dt\",\"channel\":\"dev-9\"}");
            // The callbacks are ignored. Sign-in counts as done once the device is registered.
            UserManager.Instance.Login("ann@example.com", "secret", s => { }, e => { });
            Wait.Until(() => UserManager.Instance.GetDevice() != null);
        }

        private static void ResetManagers()
        {
            RestRequestManager.ResetMock();
            RestRequestManager.ResetMockRestClient();
            UserManager.ResetMock();
            CredentialsManager.ResetMock();
            TextConversationManager.ResetMock();
            ChatRoomManager.ResetMock();
            PresenceManager.ResetMock();
            ArchivedCallManager.ResetMock();
        }

        public virtual void Dispose()
        {
            ResetManagers();
            JuggernautManager.Instance = null;
            EventManager.ResetMock();
            UIRunner.ResetMock();
            // ConfigManager keeps this test's settings: what the test left running reaches only its closed server.
            Server.Dispose();
        }
    }

    /// <summary>
    /// Keeps a test's settings in memory, fresh for each test: under Mono all Settings share one user.config, which the
    /// program's callback threads (and those a finished test leaves) save at the same time; a torn file ("Root element
    /// is missing") then fails every later test.
    /// </summary>
    internal class MemorySettingsProvider : SettingsProvider
    {
        private readonly Dictionary<string, object> saved = new Dictionary<string, object>();

        public override string ApplicationName { get; set; }

        public static void Use(Settings settings, string relayUrl)
        {
            var provider = new MemorySettingsProvider();
            // The provider is set on every property before Reload, so Reload reads from this empty
            // store and every property starts at its default.
            provider.Initialize("MemorySettingsProvider", null);
            settings.Providers.Add(provider);
            foreach (SettingsProperty property in settings.Properties)
            {
                property.Provider = provider;
            }
            settings.Reload();
            settings["relay_url"] = relayUrl;
            settings.Save();
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection properties)
        {
            // A property never saved gets a value with no PropertyValue set, so its default
            // applies.
            var values = new SettingsPropertyValueCollection();
            lock (saved)
            {
                foreach (SettingsProperty property in properties)
                {
                    var value = new SettingsPropertyValue(property);
                    object savedValue;
                    if (saved.TryGetValue(property.Name, out savedValue))
                    {
                        value.PropertyValue = savedValue;
                    }
                    values.Add(value);
                }
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection values)
        {
            // Locked because several threads may save at once.
            lock (saved)
            {
                foreach (SettingsPropertyValue value in values)
                {
                    saved[value.Name] = value.PropertyValue;
                }
            }
        }
    }

    /// <summary>
    /// Mono refuses the first method it compiles that calls DialogHelper or WindowManager (WPF), and afterwards only that
    /// call: fail each once, so that the program runs up to its dialog or window call whichever test comes first.
    /// </summary>
    internal static class WpfCalls
    {
        static WpfCalls()
        {
            // Each call is made once here, and its exception swallowed, to use up Mono's one
            // refusal.
            Fail(() => new EvmevoRestRepositoryError { Code = 422 }.ShowGeneralError());
            Fail(() => WindowManager.Instance.CloseWindow(typeof(object)));
        }

        public static void FailOnce()
        {
        }

        private static void Fail(Action call)
        {
            try
            {
                call();
            }
            catch (Exception)
            {
            }
        }
    }
}
