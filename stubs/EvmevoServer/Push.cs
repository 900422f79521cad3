// Plain stand-in for the Evmevo server (see Server.cs): the Juggernaut push host at /socket.io/, speaking
// Engine.IO v3 over long-polling only ("upgrades":[]), as the program's SocketIoClientDotNet client does.
// A connection is known by the push session (uuid) of its device; it subscribes to channels with
// {"type":"subscribe","channel":C}, and each push to a channel reaches the connections subscribed to it as
// 42["message",{"channel":C,"data":{"type","klass","record","from"}}], in ASCII. A client's typing
// indicator ({"type":"event","channel":C,"data":{"type":"publish","klass":K}}) is relayed to the channel's
// subscribers of other accounts (none of the sender's own devices), with its sender as "from".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    /// <summary>
    /// Keeps each long-polling connection's outgoing packets in its own queue, all guarded by one
    /// lock (pushSync) that Publish, the GET and POST handlers and Receive share; Monitor.PulseAll
    /// wakes waiting polls when a packet is queued or a connection is removed. A GET without sid
    /// does the handshake, which first drops connections unseen for 90 seconds. A GET with sid
    /// waits up to 20 seconds, then returns every queued packet, or "6" if none came and the
    /// connection remains, or "1" if it was removed. A POST splits its body into packets,
    /// binary-framed or text, and Receive drops the connection on "1" or "41", answers a "2" ping
    /// with "3" and the same payload, and applies subscribe, unsubscribe and event messages. A
    /// missing or unknown sid gets a 400 reply.
    /// </summary>
    public class PushConnection
    {
        public string Sid;
        public string Uuid;
        public readonly Queue<string> Packets = new Queue<string>();
        public readonly HashSet<string> Channels = new HashSet<string>();
        public DateTime LastSeen = DateTime.UtcNow;
    }

    public static partial class Server
    {
        private static readonly object pushSync = new object();
        private static readonly Dictionary<string, PushConnection> connections = new Dictionary<string, PushConnection>();
        private static readonly JsonSerializerSettings ascii = new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii };

        /// <summary>
        /// Pushes to the connections subscribed to the channel, but those whose push sessions are except.
        /// </summary>
        public static void Publish(string channel, string type, string klass, JToken record, JToken from = null, params string[] except)
        {
            var data = new JObject { { "type", type }, { "klass", klass } };
            if (record != null)
            {
                data["record"] = record;
            }
            if (from != null)
            {
                data["from"] = from;
            }
            var packet = "42" + JsonConvert.SerializeObject(new JArray("message", new JObject { { "channel", channel }, { "data", data } }), ascii);
            lock (pushSync)
            {
                foreach (var connection in connections.Values.Where(p => p.Channels.Contains(channel) && !except.Contains(p.Uuid)))
                {
                    connection.Packets.Enqueue(packet);
                }
                Monitor.PulseAll(pushSync);
            }
        }

        private static void MapPush()
        {
            On("GET", "/socket.io", c =>
            {
                var sid = c.Query["sid"];
                if (sid == null)
                {
                    return Handshake(c);
                }
                var connection = Connection(sid);
                var deadline = DateTime.UtcNow.AddSeconds(20);
                var sent = new List<string>();
                lock (pushSync)
                {
                    TimeSpan left;
                    while (connection.Packets.Count == 0 && connections.ContainsKey(sid) && (left = deadline - DateTime.UtcNow) > TimeSpan.Zero)
                    {
                        Monitor.Wait(pushSync, left);
                    }
                    while (connection.Packets.Count > 0)
                    {
                        sent.Add(connection.Packets.Dequeue());
                    }
                    connection.LastSeen = DateTime.UtcNow;
                }
                return Payload(sent.Count == 0 ? new List<string> { connections.ContainsKey(sid) ? "6" : "1" } : sent);
            }, true);
            On("POST", "/socket.io", c =>
            {
                var connection = Connection(c.Query["sid"]);
                foreach (var packet in Packets(c.Raw))
                {
                    Receive(connection, packet);
                }
                return new Reply(200, "ok", "text/plain; charset=UTF-8");
            }, true);
        }

        private static Reply Handshake(Call c)
        {
            var connection = new PushConnection { Sid = Guid.NewGuid().ToString("N"), Uuid = c.Query["uuid"] };
            lock (pushSync)
            {
                foreach (var stale in connections.Values.Where(p => p.LastSeen < DateTime.UtcNow.AddSeconds(-90)).ToList())
                {
                    connections.Remove(stale.Sid);
                }
                connections[connection.Sid] = connection;
            }
            var open = new JObject { { "sid", connection.Sid }, { "upgrades", new JArray() }, { "pingInterval", 25000 }, { "pingTimeout", 60000 } };
            return Payload(new List<string> { "0" + open.ToString(Formatting.None), "40" });
        }

        private static PushConnection Connection(string sid)
        {
            lock (pushSync)
            {
                PushConnection connection;
                if (sid == null || !connections.TryGetValue(sid, out connection))
                {
                    throw new Reply(400, "{\"code\":1,\"message\":\"Session ID unknown\"}");
                }
                connection.LastSeen = DateTime.UtcNow;
                return connection;
            }
        }

        /// <summary>Engine.IO's text payload: each packet as its length, a colon and the packet.</summary>
        private static Reply Payload(List<string> packets)
        {
            return new Reply(200, string.Concat(packets.Select(p => p.Length + ":" + p)), "text/plain; charset=UTF-8");
        }

        /// <summary>
        /// The packets of a polling POST: binary-framed (0x00, the length's digits as bytes, 0xFF, the packet), as
        /// the client sends them, or the text payload.
        /// </summary>
        private static IEnumerable<string> Packets(byte[] body)
        {
            if (body.Length > 0 && body[0] <= 1)
            {
                int at = 0;
                while (at < body.Length)
                {
                    int length = 0;
                    at++;
                    while (body[at] != 0xFF)
                    {
                        length = length * 10 + body[at++];
                    }
                    at++;
                    yield return Encoding.UTF8.GetString(body, at, length);
                    at += length;
                }
                yield break;
            }
            var text = Encoding.UTF8.GetString(body);
            for (int at = 0; at < text.Length;)
            {
                int colon = text.IndexOf(':', at);
                int length = int.Parse(text.Substring(at, colon - at));
                yield return text.Substring(colon + 1, length);
                at = colon + 1 + length;
            }
        }

        private static void Receive(PushConnection connection, string packet)
        {
            if (packet == "1" || packet == "41")
            {
                lock (pushSync)
                {
                    connections.Remove(connection.Sid);
                    Monitor.PulseAll(pushSync);
                }
            }
            else if (packet.StartsWith("2"))
            {
                lock (pushSync)
                {
                    connection.Packets.Enqueue("3" + packet.Substring(1));
                    Monitor.PulseAll(pushSync);
                }
            }
            else if (packet.StartsWith("42"))
            {
                var args = JArray.Parse(packet.Substring(2));
                var message = args.Count > 1 ? (args[1].Type == JTokenType.String ? JObject.Parse((string)args[1]) : (JObject)args[1]) : null;
                if (message == null)
                {
                    return;
                }
                var channel = (string)message["channel"];
                var type = (string)message["type"];
                bool subscribed;
                lock (pushSync)
                {
                    if (type == "subscribe")
                    {
                        connection.Channels.Add(channel);
                    }
                    else if (type == "unsubscribe")
                    {
                        connection.Channels.Remove(channel);
                    }
                    subscribed = connection.Channels.Contains(channel);
                }
                if (type == "event" && subscribed)
                {
                    var data = (JObject)message["data"];
                    JObject from;
                    string[] own;
                    lock (Sync)
                    {
                        var device = Accounts.SelectMany(a => a.Devices).FirstOrDefault(d => d.Uuid == connection.Uuid);
                        if (device == null)
                        {
                            return;
                        }
                        from = device.Account.Json();
                        own = device.Account.Devices.Select(d => d.Uuid).ToArray();
                    }
                    Publish(channel, (string)data["type"], (string)data["klass"], data["record"], from, own);
                }
            }
        }
    }
}
