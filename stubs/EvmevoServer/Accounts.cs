// Plain stand-in for the Evmevo server (see Server.cs): accounts, their sessions (the _relay_session cookie),
// their Windows devices, and the reachability config. The rest of the account's resources are in Profiles.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    /// <summary>
    /// A user: a profile with its password, the tokens of its sessions and its devices.
    /// </summary>
    public partial class Account
    {
        public long Id;
        public string Email;
        public string Password;
        public string FirstName = "";
        public string LastName = "";
        public string BridgePasscode;
        public string ManualAvailability = "automatic";
        public bool Guest;
        public readonly List<string> Tokens = new List<string>();
        public readonly List<Device> Devices = new List<Device>();

        public string FullName { get { return (FirstName + " " + LastName).Trim(); } }
        public string Channel { get { return "/profiles/" + Id; } }
        public string PresenceChannel { get { return "/presence/" + Id; } }

        /// <summary>available, busy, away or none: the manual choice, else what its devices report.</summary>
        public string PresenceDot
        {
            get
            {
                if (ManualAvailability != "automatic")
                {
                    return ManualAvailability;
                }
                var states = Devices.Where(d => d.Enabled).Select(d => d.State).ToList();
                return states.Contains("available") ? "available" : states.Count > 0 ? "away" : "none";
            }
        }

        /// <summary>The profile as the program reads it.</summary>
        public JObject Json()
        {
            var json = new JObject
            {
                { "id", Id },
                { "email", Email },
                { "first_name", FirstName },
                { "last_name", LastName },
                { "full_name", FullName },
                { "display_name", FullName == "" ? Email : FullName },
                { "registered?", !Guest },
                { "presence_dot", PresenceDot },
                { "manual_availability", ManualAvailability },
                { "channel", Channel },
                { "bridge_passcode", BridgePasscode },
                { "meeting_join_url", Server.Url + "/join/" + BridgePasscode },
                { "paywall_settings", new JObject { { "disable_install_plugin", true }, { "disable_schedule_meeting", true }, { "disable_vanity_url", true } } }
            };
            AddProfileFields(json);
            return json;
        }

        partial void AddProfileFields(JObject json);
    }

    /// <summary>
    /// A Windows device of an account: its push channel and the push session (uuid) its connection uses.
    /// </summary>
    public class Device
    {
        public long Id;
        public Account Account;
        public string Token;
        public string Uuid;
        public bool Enabled = true;
        public string State = "available";
        public string Channel { get { return "/devices/" + Id; } }

        public JObject Json()
        {
            return PushFields(new JObject { { "id", Id }, { "channel", Channel }, { "enabled", Enabled }, { "device_token", Token } });
        }

        /// <summary>Adds where and as whom the device's push connection connects (a guest's session has them too).</summary>
        public JObject PushFields(JObject json)
        {
            json["juggernaut_host"] = Server.Host;
            json["juggernaut_port"] = Server.Port;
            json["juggernaut_secure"] = false;
            json["juggernaut_uri"] = Channel;
            json["juggernaut_session_uuid"] = Uuid;
            return json;
        }
    }

    public static partial class Server
    {
        public static readonly List<Account> Accounts = new List<Account>();

        public static Account FindAccount(long id)
        {
            return Accounts.FirstOrDefault(a => a.Id == id) ?? throw NotFound();
        }

        public static Account FindAccount(string email)
        {
            return Accounts.FirstOrDefault(a => !a.Guest && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Pushes a record to every enabled device of the account, but the caller's own connection.</summary>
        public static void PushToAccount(Account account, string type, string klass, JToken record, Call cause = null)
        {
            foreach (var device in account.Devices.Where(d => d.Enabled))
            {
                Publish(device.Channel, type, klass, record, null, cause == null ? null : cause.SessionUuid);
            }
        }

        /// <summary>A new session for the account: its profile, with the token in the _relay_session cookie.</summary>
        public static Reply StartSession(Account account)
        {
            var json = account.Json();
            json["presence_channel"] = account.PresenceChannel;
            json["reachability_config"] = ReachabilityConfig();
            return GiveToken(account, Json(json, 201));
        }

        /// <summary>A new token for the account, sent with the reply as the _relay_session cookie.</summary>
        public static Reply GiveToken(Account account, Reply reply)
        {
            var token = Guid.NewGuid().ToString("N");
            account.Tokens.Add(token);
            reply.Headers.Add("Set-Cookie", "_relay_session=" + token + "; Path=/");
            return reply;
        }

        private static JObject ReachabilityConfig()
        {
            var audio = new JObject { { "hostinfo", Host + ":" + Port }, { "mode", 1 } };
            return new JObject { { "push", new JArray(Url) }, { "screen", new JArray(Url) }, { "audio", new JArray(audio) } };
        }

        private static void MapAccounts()
        {
            // Sign-in: Basic email:password, or the saved token as the cookie.
            On("POST", "/v2/sessions", c =>
            {
                var auth = c.Headers["Authorization"];
                Account account;
                if (auth != null && auth.StartsWith("Basic "))
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6)));
                    int colon = pair.IndexOf(':');
                    account = FindAccount(pair.Substring(0, colon));
                    if (account == null || account.Password != pair.Substring(colon + 1))
                    {
                        return Error(401, "base", 3000);
                    }
                }
                else
                {
                    account = c.Account ?? throw Error(401, "base", 3000);
                    account.Tokens.Remove(c.Token);
                }
                return StartSession(account);
            });
            On("DELETE", "/v2/sessions/:id", c =>
            {
                c.Me.Tokens.Remove(c.Token);
                return Json(new JObject());
            });
            On("GET", "/reachability_config", c => Json(ReachabilityConfig()));
            On("POST", "/signups", c =>
            {
                var sent = c.Obj("signup");
                var email = ((string)sent["email"] ?? "").Trim();
                if (email == "" || FindAccount(email) != null)
                {
                    return Error(422, "emails.address", 1001);
                }
                var account = new Account
                {
                    Id = NextId(),
                    Email = email,
                    Password = (string)sent["password"],
                    FirstName = (string)sent["first_name"] ?? "",
                    LastName = (string)sent["last_name"] ?? "",
                    BridgePasscode = NextPasscode()
                };
                Accounts.Add(account);
                return Json(new JObject { { "id", account.Id }, { "email", email } }, 201);
            });

            On("POST", "/profiles/:id/windows_devices", c =>
            {
                var me = c.Me;
                if (me.Id != c.Id())
                {
                    return Error(403, "base", 1);
                }
                var sent = c.Obj("windows_device");
                var device = new Device { Id = NextId(), Account = me, Token = (string)sent["device_token"], Uuid = Guid.NewGuid().ToString() };
                me.Devices.RemoveAll(d => d.Token == device.Token);
                me.Devices.Add(device);
                return Json(device.Json(), 201);
            });
            On("PUT", "/profiles/:id/windows_devices/:device", c =>
            {
                var device = FindDevice(c);
                device.Enabled = (bool?)c.Obj("windows_device")["enabled"] ?? device.Enabled;
                PresenceChanged(device.Account);
                return Json(device.Json());
            });
            foreach (var state in new[] { "available", "idle", "locked" })
            {
                On("POST", "/profiles/:id/windows_devices/:device/" + state, c =>
                {
                    var device = FindDevice(c);
                    device.Enabled = true;
                    device.State = state;
                    PresenceChanged(device.Account);
                    return Json(new JObject());
                });
            }
            MapProfiles();
        }

        /// <summary>A new PIN that no account or meeting has.</summary>
        public static string NextPasscode()
        {
            return (1000000 + NextId() * 7919 % 9000000).ToString();
        }

        private static Device FindDevice(Call c)
        {
            return c.Me.Devices.FirstOrDefault(d => d.Id == c.Id("device")) ?? throw NotFound();
        }

        /// <summary>Tells those who watch the account's presence (Profiles.cs and the others add to it).</summary>
        public static void PresenceChanged(Account account)
        {
            var update = new JObject { { "profile_id", account.Id }, { "presence_dot", account.PresenceDot } };
            foreach (var channel in PresenceWatchers.SelectMany(w => w(account)).Distinct().ToList())
            {
                Publish(channel, "create", "ProfilePresenceUpdate", update);
            }
        }

        /// <summary>The channels that watch an account's presence, one source per kind of watcher.</summary>
        public static readonly List<Func<Account, IEnumerable<string>>> PresenceWatchers = new List<Func<Account, IEnumerable<string>>>
        {
            account => new[] { account.PresenceChannel }
        };

        static partial void MapProfiles();
    }
}
