/*
 * Keeps one socket.io connection to a push server, tracks which channels are wanted by registered
 * channel actions and event handlers, and passes each pushed message to the ones registered for
 * its channel. Every subscribe, unsubscribe or client event goes through Write, which sends only
 * while State is connected. On each connect, all wanted channels are subscribed again, so
 * registrations made while offline take effect later. When the current client closes or fails, it
 * is dropped and a one-shot five-second timer calls Connect again; each failed attempt schedules
 * the next. Shared lists are read and changed under syncRoot, and they are copied before callbacks
 * run outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Models;
using RenveDex.Models.Serialization;
using SocketIOClient;
using Client = SocketIOClient.Client;

namespace RenveDex.Managers
{
    /// <summary>
    /// Client of the Juggernaut 2 push server (over socket.io). It subscribes to channels with
    /// {"type":"subscribe","channel":...}; the server pushes {"channel":...,"data":{"type","klass","record","from"}},
    /// which is handed to the channel's actions and event handlers. A lost connection is retried until it is back.
    /// </summary>
    public class Juggernaut : IJuggernaut
    {
        public enum JuggernautConnectionState { disconnected, reconnecting, connected }

        /// <summary>
        /// Used as the due time of a one-shot timer with no period, so each close or error of the
        /// current client schedules one retry.
        /// </summary>
        private const int RECONNECT_DELAY = 5000; // 5 seconds

        /// <summary>
        /// This registration is returned as the opaque handle from AddChannelAction.
        /// RemoveChannelAction removes by this reference, so two registrations of the same delegate
        /// on the same channel stay separate.
        /// </summary>
        private class ChannelAction
        {
            public string Channel;
            public Action<string, string, string, Profile> Action;
        }

        /// <summary>
        /// Guards the four lists, client, reconnectTimer, messagesReceived and the State changes
        /// made in this class. Callbacks are always invoked after it is released.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly List<ChannelAction> channelActions = new List<ChannelAction>();
        private readonly List<Action> connectionActions = new List<Action>();
        private readonly List<Action<int>> disconnectionActions = new List<Action<int>>();
        private readonly List<IJuggernautEventHandler> handlers = new List<IJuggernautEventHandler>();
        /// <summary>
        /// Holds the current socket client, or null between Close or a drop and the next Connect.
        /// Connect and close callbacks from any other client instance are ignored by comparing
        /// their source against this field.
        /// </summary>
        private Client client;
        private Timer reconnectTimer;
        /// <summary>
        /// Set by the first successful connect and never cleared, so only later connects raise
        /// JuggernautReconnectedEvent.
        /// </summary>
        private bool hasBeenConnected;
        private int messagesReceived;

        public Juggernaut(string server, int port, bool secure)
        {
            Host = server;
            Port = port;
            Secure = secure;
            Headers = new NameValueCollection();
            // Connects at once when a host is given. JuggernautUri, JuggernautUuid and
            // CookieContainer are still unset here, so values assigned afterwards apply only from
            // the next connection attempt.
            Reconnect();
        }

        public string Host { get; set; }
        public int Port { get; set; }
        public bool Secure { get; set; }
        public string JuggernautUri { get; set; }
        public string JuggernautUuid { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public NameValueCollection Headers { get; set; }
        public JuggernautConnectionState State { get; set; }

        /// <summary>
        /// The session the server knows this connection by (sent as X-Session-ID so that pushes skip their sender).
        /// </summary>
        public string SessionID
        {
            get { return JuggernautUuid; }
        }

        public string CookieDomain
        {
            // Takes the host part of the configured relay URL, the same URL whose cookies Connect
            // sends.
            get { return new Uri(ConfigManager.AppSettings.relay_url).Host; }
        }

        #region Handlers and actions

        public void AddEventHandler(IJuggernautEventHandler handler)
        {
            lock (syncRoot)
            {
                handlers.Add(handler);
            }
            // Subscribe is sent every time. When not connected, Write drops it, and OnConnected
            // subscribes the channel later.
            Subscribe(handler.Channel);
        }

        public void RemoveEventHandler(IJuggernautEventHandler handler)
        {
            lock (syncRoot)
            {
                handlers.Remove(handler);
            }
            // The channel stays subscribed while any channel action or remaining handler still
            // uses it.
            UnsubscribeIfUnused(handler.Channel);
        }

        public void RemoveAllHandlers()
        {
            List<string> channels;
            lock (syncRoot)
            {
                // Channels are captured before the list is cleared. Each is then unsubscribed
                // unless a channel action still uses it.
                channels = handlers.Select(h => h.Channel).ToList();
                handlers.Clear();
            }
            channels.ForEach(UnsubscribeIfUnused);
        }

        public object AddChannelAction(string channel, Action<string, string, string, Profile> action)
        {
            var handle = new ChannelAction { Channel = channel, Action = action };
            lock (syncRoot)
            {
                channelActions.Add(handle);
            }
            Subscribe(channel);
            // The returned handle is what RemoveChannelAction needs to remove this action.
            return handle;
        }

        public void RemoveChannelAction(object handle)
        {
            var channelAction = handle as ChannelAction;
            if (channelAction == null)
            {
                return;
            }
            lock (syncRoot)
            {
                channelActions.Remove(channelAction);
            }
            UnsubscribeIfUnused(channelAction.Channel);
        }

        public object AddConnectionAction(Action action)
        {
            lock (syncRoot)
            {
                connectionActions.Add(action);
            }
            return action;
        }

        public void RemoveConnectionAction(object handle)
        {
            lock (syncRoot)
            {
                connectionActions.Remove(handle as Action);
            }
        }

        public object AddDisconnectionAction(Action<int> action)
        {
            lock (syncRoot)
            {
                disconnectionActions.Add(action);
            }
            return action;
        }

        public void RemoveDisconnectionAction(object handle)
        {
            lock (syncRoot)
            {
                disconnectionActions.Remove(handle as Action<int>);
            }
        }

        public void RemoveAllActions()
        {
            List<string> channels;
            lock (syncRoot)
            {
                channels = channelActions.Select(a => a.Channel).Distinct().ToList();
                channelActions.Clear();
                connectionActions.Clear();
                disconnectionActions.Clear();
            }
            channels.ForEach(UnsubscribeIfUnused);
        }

        #endregion

        /// <summary>
        /// Sends a client event of the type for the model class T to the channel.
        /// </summary>
        public void SendMessage<T>(string channel, string type)
        {
            // Sent only while connected, otherwise dropped. klass is the short type name, so
            // SendMessage<Call>(channel, type) sends "klass":"Call".
            Write(new JObject
            {
                { "type", "event" },
                { "channel", channel },
                { "data", new JObject { { "type", type }, { "klass", typeof(T).Name } } }
            });
        }

        /// <summary>
        /// Drops the connection and connects again with the current settings.
        /// </summary>
        public void Reconnect()
        {
            // Close runs first, so the old client's later close callback fails the source check
            // and starts no timer. With an empty Host the instance stays disconnected.
            Close();
            if (!string.IsNullOrEmpty(Host))
            {
                Connect();
            }
        }

        public void DebugPrintStats()
        {
            lock (syncRoot)
            {
                // The channel count is the union of action and handler channels, so a channel used
                // by both counts once.
                LogManager.Instance.LogInfo(string.Format("Juggernaut: {0} to {1}:{2}, {3} channels, {4} channel actions, {5} handlers, {6} messages received",
                    State, Host, Port, channelActions.Select(a => a.Channel).Union(handlers.Select(h => h.Channel)).Count(),
                    channelActions.Count, handlers.Count, messagesReceived));
            }
        }

        public void Dispose()
        {
            // Close runs first and leaves State disconnected, so no unsubscribe messages from the
            // removal calls reach the server.
            Close();
            RemoveAllActions();
            RemoveAllHandlers();
        }

        #region Connection

        private void Connect()
        {
            var scheme = Secure ? "https" : "http";
            var cookies = new NameValueCollection();
            if (CookieContainer != null)
            {
                // Only cookies the container holds for the relay URL are passed to the client, as
                // name/value pairs.
                foreach (Cookie cookie in CookieContainer.GetCookies(new Uri(ConfigManager.AppSettings.relay_url)))
                {
                    cookies.Add(cookie.Name, cookie.Value);
                }
            }

            var newClient = new Client(string.Format("{0}://{1}:{2}", scheme, Host, Port), cookies);
            newClient.JuggernautUri = JuggernautUri;
            newClient.JuggernautUuid = JuggernautUuid;
            if (ProxyHelper.ProxyAuthAvailable())
            {
                newClient.ProxyUserName = ProxyHelper.ProxyUserName;
                newClient.ProxyPassword = ProxyHelper.ProxyPassword;
                newClient.ClientWebProxy = ProxyHelper.WebProxy;
            }
            // Each handler captures newClient, so OnConnected and OnClosed can tell this client's
            // events from those of a replaced one.
            newClient.On("connect", message => OnConnected(newClient));
            newClient.On("message", message => OnMessage(message));
            // A normal close reports error 0 and a transport error reports 1 to the disconnection
            // actions and handlers.
            newClient.SocketConnectionClosed += (sender, args) => OnClosed(newClient, 0);
            newClient.Error += (sender, args) =>
            {
                LogManager.Instance.LogError("Juggernaut: connection error " + args.Message);
                OnClosed(newClient, 1);
            };

            // The field is set before Connect starts, so a connect callback that arrives at once
            // already matches it.
            lock (syncRoot)
            {
                client = newClient;
            }
            LogManager.Instance.LogInfo(string.Format("Juggernaut: connecting to {0}://{1}:{2}", scheme, Host, Port));
            newClient.Connect();
        }

        /// <summary>
        /// Clears client before closing it, so oldClient's close callback fails OnClosed's source
        /// check. It also disposes any pending reconnect timer, so no retry follows.
        /// </summary>
        private void Close()
        {
            Client oldClient;
            lock (syncRoot)
            {
                oldClient = client;
                client = null;
                if (reconnectTimer != null)
                {
                    reconnectTimer.Dispose();
                    reconnectTimer = null;
                }
                State = JuggernautConnectionState.disconnected;
            }
            if (oldClient != null)
            {
                oldClient.Close();
            }
        }

        private void OnConnected(Client source)
        {
            List<string> channels;
            List<Action> actions;
            List<IJuggernautEventHandler> eventHandlers;
            bool reconnected;
            lock (syncRoot)
            {
                // Ignores a connect from a client that Close or a newer Connect has replaced.
                if (source != client)
                {
                    return;
                }
                State = JuggernautConnectionState.connected;
                reconnected = hasBeenConnected;
                hasBeenConnected = true;
                // Union yields each wanted channel once, whether it is used by channel actions,
                // handlers or both.
                channels = channelActions.Select(a => a.Channel).Union(handlers.Select(h => h.Channel)).ToList();
                actions = connectionActions.ToList();
                eventHandlers = handlers.ToList();
            }

            LogManager.Instance.LogInfo("Juggernaut: connected, subscribing to " + channels.Count + " channels");
            // Order on connect: resubscribe, the reconnected event (skipped on the first connect),
            // connection actions, then each handler's Connected.
            channels.ForEach(Subscribe);
            if (reconnected)
            {
                EventManager.Instance.Send(new JuggernautReconnectedEvent());
            }
            actions.ForEach(action => action());
            eventHandlers.ForEach(handler => handler.Connected(this));
        }

        private void OnClosed(Client source, int error)
        {
            List<Action<int>> actions;
            List<IJuggernautEventHandler> eventHandlers;
            bool wasConnected;
            lock (syncRoot)
            {
                // Ignores closes and errors of a client already replaced or closed here, so one
                // drop schedules only one timer.
                if (source != client)
                {
                    return;
                }
                client = null;
                // Only a drop of an established connection notifies listeners. A failed attempt
                // while reconnecting just schedules the next retry.
                wasConnected = State == JuggernautConnectionState.connected;
                State = JuggernautConnectionState.disconnected;
                // One-shot timer: due after RECONNECT_DELAY, with period Timeout.Infinite.
                reconnectTimer = new Timer(state => OnReconnectTimer(), null, RECONNECT_DELAY, Timeout.Infinite);
                actions = disconnectionActions.ToList();
                eventHandlers = handlers.ToList();
            }
            // The dropped client is closed on a thread of its own, so this handler does not wait
            // for it.
            new Thread(() => source.Close()).Start();

            if (wasConnected)
            {
                LogManager.Instance.LogWarning("Juggernaut: disconnected (" + error + ")");
                EventManager.Instance.Send(new JuggernautDisconnectedEvent());
                actions.ForEach(action => action(error));
                eventHandlers.ForEach(handler => handler.Disconnected(error, this));
            }
        }

        private void OnReconnectTimer()
        {
            lock (syncRoot)
            {
                // Null means Close already cancelled this retry after the timer fired.
                if (reconnectTimer == null)
                {
                    return;
                }
                reconnectTimer.Dispose();
                reconnectTimer = null;
                State = JuggernautConnectionState.reconnecting;
            }
            EventManager.Instance.Send(new JuggernautReconnectingEvent());
            Connect();
        }

        #endregion

        #region Messages

        private void OnMessage(IMessage message)
        {
            try
            {
                // MessageText must be a JSON object. Any parse or shape failure is caught below,
                // and the message is dropped with a log entry.
                var json = JObject.Parse(message.MessageText);
                var channel = (string)json["channel"];
                var data = json["data"];
                // data may arrive as a JSON string whose text is itself an object. It is parsed
                // again so both forms are read the same way.
                if (data != null && data.Type == JTokenType.String)
                {
                    data = JToken.Parse((string)data);
                }

                var type = (string)data["type"];
                var className = (string)data["klass"];
                // record and from are handed on as JSON text. from is then deserialized into a
                // Profile, or is null when the field is absent or JSON null.
                var record = ToJson(data["record"]);
                var fromJson = ToJson(data["from"]);
                var from = fromJson == null ? null : EvmevoSerialization.Instance.FromWire<Profile>(fromJson);

                List<ChannelAction> actions;
                List<IJuggernautEventHandler> eventHandlers;
                lock (syncRoot)
                {
                    messagesReceived++;
                    // Matches by exact channel string and copies the lists, so callbacks run
                    // outside the lock and may register or remove others.
                    actions = channelActions.Where(a => a.Channel == channel).ToList();
                    eventHandlers = handlers.Where(h => h.Channel == channel).ToList();
                }

                actions.ForEach(a => a.Action(type, className, record, from));
                eventHandlers.ForEach(h => h.ReceivedMessage(this, channel, type, className, record, from));
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogError("Juggernaut: failed to handle message " + message.MessageText + ": " + ex);
            }
        }

        private static string ToJson(JToken token)
        {
            // Null or JSON null gives null. A string token gives its text without quotes, so "abc"
            // becomes abc. Objects and arrays give compact JSON such as {"id":1}.
            if (token == null || token.Type == JTokenType.Null)
            {
                return null;
            }
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }

        private void Subscribe(string channel)
        {
            Write(new JObject { { "type", "subscribe" }, { "channel", channel } });
        }

        private void UnsubscribeIfUnused(string channel)
        {
            lock (syncRoot)
            {
                // A channel is unsubscribed only when no channel action and no handler refers to
                // it.
                if (channelActions.Any(a => a.Channel == channel) || handlers.Any(h => h.Channel == channel))
                {
                    return;
                }
            }
            Write(new JObject { { "type", "unsubscribe" }, { "channel", channel } });
        }

        private void Write(JObject message)
        {
            Client current;
            lock (syncRoot)
            {
                // Messages are dropped, not queued, unless connected. Subscriptions are restored
                // by OnConnected.
                current = State == JuggernautConnectionState.connected ? client : null;
            }
            if (current != null)
            {
                current.Send(message.ToString(Formatting.None));
            }
        }

        #endregion
    }
}
