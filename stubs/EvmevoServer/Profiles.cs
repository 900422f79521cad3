// Plain stand-in for the Evmevo server (see Server.cs): what an account keeps beside its sign-in. Its profile
// settings and the profile fields they add; emails (add, verify, make primary, delete); the vanity name; manual
// presence; contacts, invites and contact suggestions; the auto-completes; feedbacks and SMS messages; and the
// Ping Identity single sign-on page with the /sso_sessions call that turns its evmevo://sso_session link into
// a session. A changed profile is pushed to all of its account's devices ("update" "Profile").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    public partial class Account
    {
        public readonly JObject Settings = new JObject
        {
            { "invite_unregistered_attendees_setting", "0" },
            { "use_personalized_pin_setting", "0" },
            { "disable_getting_started_tips", false }
        };
        public readonly Dictionary<string, string> WhitelistTokens = new Dictionary<string, string>();
        public readonly HashSet<long> RejectedSuggestions = new HashSet<long>();
        public string VanityName;
        public bool ScheduledMeetingsEnabled;

        /// <summary>The settings as /profile_settings answers them (and the profile's "settings" holds them).</summary>
        public JObject SettingsJson()
        {
            return new JObject
            {
                { "id", Id },
                { "settings", Settings.DeepClone() },
                { "manual_availability", ManualAvailability },
                { "privacy_mask", 0 },
                { "features", new JArray() }
            };
        }

        partial void AddProfileFields(JObject json)
        {
            json["settings"] = SettingsJson();
            json["text_conversation_settings"] = new JObject { { "participant_limit", 20 } };
            json["scheduled_meetings_enabled"] = ScheduledMeetingsEnabled;
            if (VanityName != null)
            {
                json["vanity_name"] = VanityName;
                json["vanity_url"] = Server.Url + "/meet/" + VanityName;
                json["display_vanity_url_prefix"] = Server.Host + ":" + Server.Port + "/meet/";
                json["display_vanity_url"] = Server.Host + ":" + Server.Port + "/meet/" + VanityName;
            }
        }
    }

    /// <summary>An email address of an account; the account's own Email is its primary one.</summary>
    public class EmailAddress
    {
        public long Id;
        public Account Account;
        public string Address;
        public bool Verified;
        public string Token = Guid.NewGuid().ToString("N");

        public JObject Json()
        {
            return new JObject
            {
                { "id", Id },
                { "address", Address },
                { "primary?", Account != null && Address == Account.Email },
                { "pending?", !Verified },
                { "verification_status", Verified ? "verified" : "verification_pending" }
            };
        }
    }

    /// <summary>A profile in an owner's contacts (an invited email that has no account yet is a placeholder profile).</summary>
    public class ContactEntry
    {
        public long Id;
        public Account Owner;
        public Account Profile;

        public JObject Json()
        {
            return new JObject { { "id", Id }, { "profile", Profile.Json() } };
        }
    }

    /// <summary>An invite sent to an email: accepted once that email signs up.</summary>
    public class InviteEntry
    {
        public long Id;
        public Account Inviter;
        public string Email;
        public Account Profile;
        public bool Accepted;
    }

    /// <summary>A kept post: a feedback (with its client logs) or an SMS message.</summary>
    public class PostEntry
    {
        public long Id;
        public Account Account;
        public JObject Fields;
        public Upload File;
        public string CreatedAt;
    }

    public static partial class Server
    {
        public static readonly List<EmailAddress> Emails = new List<EmailAddress>();
        public static readonly List<ContactEntry> Contacts = new List<ContactEntry>();
        public static readonly List<InviteEntry> Invites = new List<InviteEntry>();
        public static readonly List<PostEntry> Feedbacks = new List<PostEntry>();
        public static readonly List<PostEntry> SmsMessages = new List<PostEntry>();
        private static readonly Dictionary<string, Account> ssoGrants = new Dictionary<string, Account>();
        private static readonly Regex emailSyntax = new Regex("^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$");

        /// <summary>Pushes the account's profile to all its devices, the caller's too: its session profile is replaced by it.</summary>
        public static void ProfileChanged(Account account)
        {
            PushToAccount(account, "update", "Profile", account.Json());
        }

        static partial void MapProfiles()
        {
            PresenceWatchers.Add(account =>
            {
                SettleInvites();
                return Contacts.Where(c => c.Profile == account).Select(c => c.Owner.PresenceChannel).ToList();
            });
            MapProfileSettings();
            MapEmailAddresses();
            MapContactLists();
            MapAccountPosts();
            MapPingSso();
        }

        private static Account MyProfile(Call c)
        {
            return c.Me.Id == c.Id() ? c.Me : throw Error(403, "base", 1);
        }

        private static void MapProfileSettings()
        {
            On("GET", "/profile_settings/:id", c =>
            {
                var me = MyProfile(c);
                var json = me.SettingsJson();
                var client = c.Query["client_static_id"] ?? "";
                string token;
                if (!me.WhitelistTokens.TryGetValue(client, out token))
                {
                    token = me.WhitelistTokens[client] = Guid.NewGuid().ToString("N").Substring(0, 12);
                }
                json["client_whitelist_token"] = token;
                return Json(json);
            });
            On("PUT", "/profile_settings/:id", c =>
            {
                var me = MyProfile(c);
                foreach (var field in c.Obj("settings").Properties().Where(p => p.Name != "client_static_id" && p.Name != "client_type" && p.Name != "lock_version"))
                {
                    me.Settings[field.Name] = field.Value;
                }
                ProfileChanged(me);
                return Json(me.SettingsJson());
            });
            On("PUT", "/profiles/:id/manual_availability", c =>
            {
                var me = MyProfile(c);
                var sent = ((string)c.Obj("profile")["manual_availability"] ?? "").ToLowerInvariant();
                if (!new[] { "automatic", "available", "busy" }.Contains(sent))
                {
                    return Error(422, "manual_availability", 1);
                }
                me.ManualAvailability = sent;
                PresenceChanged(me);
                ProfileChanged(me);
                return Json(me.Json());
            });
            On("POST", "/profiles/:id/enable_scheduled_meetings", c =>
            {
                var me = MyProfile(c);
                me.ScheduledMeetingsEnabled = true;
                ProfileChanged(me);
                return Json(new JObject());
            });
            On("POST", "/vanity_names", c =>
            {
                var me = c.Me;
                if ((bool?)me.Json()["paywall_settings"]?["disable_vanity_url"] == true)
                {
                    return Error(422, "attendees", 10001);
                }
                var name = ((string)c.Obj("vanity_name")["name"] ?? "").Trim();
                if (name.Length < 3)
                {
                    return Error(422, "display_vanity_name", 9101);
                }
                if (!Regex.IsMatch(name, "^[A-Za-z0-9][A-Za-z0-9._-]*$"))
                {
                    return Error(422, "display_vanity_name", 9102);
                }
                if (Accounts.Any(a => a != me && string.Equals(a.VanityName, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return Error(422, "display_vanity_name", 9103);
                }
                me.VanityName = name;
                ProfileChanged(me);
                return Json(new JObject
                {
                    { "id", me.Id },
                    { "display_vanity_name", name },
                    { "meeting_join_url", Url + "/meet/" + name },
                    { "passcode", me.BridgePasscode }
                }, 201);
            });
            On("DELETE", "/vanity_names/:id", c =>
            {
                c.Me.VanityName = null;
                ProfileChanged(c.Me);
                return Json(new JObject());
            });
        }

        /// <summary>The account's addresses, its primary one first (kept as a verified record of its own).</summary>
        private static List<EmailAddress> EmailsOf(Account account)
        {
            if (!Emails.Any(e => e.Account == account && e.Address == account.Email))
            {
                Emails.Add(new EmailAddress { Id = NextId(), Account = account, Address = account.Email, Verified = true });
            }
            return Emails.Where(e => e.Account == account).OrderBy(e => e.Address != account.Email).ThenBy(e => e.Id).ToList();
        }

        private static bool EmailTaken(string address, Account except)
        {
            var owner = FindAccount(address);
            return (owner != null && owner != except)
                || Emails.Any(e => e.Account != except && e.Verified && string.Equals(e.Address, address, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The verification message: no mail leaves the stand-in, its link is printed.</summary>
        private static void SendVerification(EmailAddress email)
        {
            Console.WriteLine("Verification message to {0}: {1}/email_verifications/{2}", email.Address, Url, email.Token);
        }

        private static EmailAddress MyEmail(Call c)
        {
            return EmailsOf(c.Me).FirstOrDefault(e => e.Id == c.Id()) ?? throw NotFound();
        }

        private static void MapEmailAddresses()
        {
            On("GET", "/emails", c => Json(new JArray(EmailsOf(c.Me).Select(e => e.Json()))));
            On("POST", "/emails", c =>
            {
                var me = c.Me;
                var address = ((string)c.Obj("email")["address"] ?? "").Trim();
                if (!emailSyntax.IsMatch(address))
                {
                    return Error(422, "address", 1);
                }
                if (EmailTaken(address, me))
                {
                    var taken = new EmailAddress { Id = NextId(), Address = address, Verified = true }.Json();
                    taken["pending?"] = true;
                    return Json(taken, 201);
                }
                var email = EmailsOf(me).FirstOrDefault(e => string.Equals(e.Address, address, StringComparison.OrdinalIgnoreCase));
                if (email == null)
                {
                    email = new EmailAddress { Id = NextId(), Account = me, Address = address };
                    Emails.Add(email);
                    SendVerification(email);
                }
                return Json(email.Json(), 201);
            });
            On("POST", "/emails/:id/primary", c =>
            {
                var email = MyEmail(c);
                if (!email.Verified || EmailTaken(email.Address, c.Me))
                {
                    return Error(422, "address", 1);
                }
                c.Me.Email = email.Address;
                ProfileChanged(c.Me);
                return Json(email.Json());
            });
            On("POST", "/emails/:id/verification_messages", c =>
            {
                var email = Emails.FirstOrDefault(e => e.Id == c.Id() && (c.Account == null || e.Account == c.Account)) ?? throw NotFound();
                if (!email.Verified)
                {
                    SendVerification(email);
                }
                return Json(new JObject(), 201);
            });
            On("DELETE", "/emails/:id", c =>
            {
                var email = MyEmail(c);
                if (email.Address == c.Me.Email)
                {
                    return Error(422, "address", 2);
                }
                Emails.Remove(email);
                return Json(new JObject());
            });
            On("GET", "/email_verifications/:token", c =>
            {
                var email = Emails.FirstOrDefault(e => e.Token == c.Segments["token"]);
                if (email == null || EmailTaken(email.Address, email.Account))
                {
                    return AccountPage("Email not verified", "<p>This link is not valid, or the address belongs to another account.</p>", 404);
                }
                email.Verified = true;
                return AccountPage("Email verified", "<p>" + WebUtility.HtmlEncode(email.Address) + " is verified.</p>");
            });
        }

        /// <summary>
        /// Invites whose email now has an account are accepted: the inviter and the new account become each other's
        /// contacts, in place of the placeholder profile.
        /// </summary>
        private static void SettleInvites()
        {
            foreach (var invite in Invites.Where(i => !i.Accepted).ToList())
            {
                var account = FindAccount(invite.Email);
                if (account == null)
                {
                    continue;
                }
                invite.Accepted = true;
                Contacts.RemoveAll(c => c.Owner == invite.Inviter && c.Profile == invite.Profile);
                AddContact(invite.Inviter, account);
                AddContact(account, invite.Inviter);
            }
        }

        private static ContactEntry AddContact(Account owner, Account profile)
        {
            var entry = Contacts.FirstOrDefault(c => c.Owner == owner && c.Profile == profile);
            if (entry == null && owner != profile)
            {
                entry = new ContactEntry { Id = NextId(), Owner = owner, Profile = profile };
                Contacts.Add(entry);
            }
            return entry;
        }

        private static List<ContactEntry> ContactsOf(Account owner, bool registeredOnly)
        {
            SettleInvites();
            return Contacts.Where(c => c.Owner == owner && !(registeredOnly && c.Profile.Guest)).ToList();
        }

        private static void MapContactLists()
        {
            foreach (var path in new[] { "/contacts", "/registered_contacts" })
            {
                bool registered = path == "/registered_contacts";
                On("GET", path, c => Json(new JArray(ContactsOf(c.Me, registered).Select(e => e.Json()))));
                On("POST", path, c =>
                {
                    var sent = c.Obj("contact");
                    var profile = sent["profile_id"] != null ? FindAccount((long)sent["profile_id"]) : FindAccount((string)sent["email"] ?? "") ?? throw NotFound();
                    if (profile == c.Me || (registered && profile.Guest))
                    {
                        return Error(422, "profile", 1);
                    }
                    return Json(AddContact(c.Me, profile).Json(), 201);
                });
                On("DELETE", path + "/:id", c =>
                {
                    Contacts.RemoveAll(e => e.Owner == c.Me && e.Id == c.Id());
                    return Json(new JObject());
                });
            }
            foreach (var path in new[] { "/contact_auto_completes", "/registered_contact_auto_completes" })
            {
                bool registered = path == "/registered_contact_auto_completes";
                On("POST", path, c =>
                {
                    var me = c.Me;
                    var q = (c.Param("q") ?? "").Trim();
                    var candidates = Accounts.Where(a => !a.Guest)
                        .Concat(registered ? new Account[0] : ContactsOf(me, false).Select(e => e.Profile))
                        .Distinct()
                        .Where(a => a != me && q != "" && (a.Email.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0 || a.FullName.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0));
                    return Json(new JArray(candidates.OrderBy(a => a.FullName == "" ? a.Email : a.FullName).Take(25)
                        .Select(a => new JObject { { "id", a.Id }, { "email", a.Email }, { "full_name", a.FullName == "" ? a.Email : a.FullName } })));
                });
            }
            On("POST", "/invites", c =>
            {
                var me = c.Me;
                var sent = c.Obj("profile");
                var email = ((string)(sent["profile"] as JObject ?? sent)["email"] ?? "").Trim();
                if (!emailSyntax.IsMatch(email))
                {
                    return Error(422, "email", 1);
                }
                var profile = FindAccount(email);
                if (profile == me)
                {
                    return Json(new JObject { { "profile", me.Json() } }, 201);
                }
                if (profile != null)
                {
                    AddContact(me, profile);
                    AddContact(profile, me);
                }
                else
                {
                    profile = Invites.Where(i => !i.Accepted && string.Equals(i.Email, email, StringComparison.OrdinalIgnoreCase)).Select(i => i.Profile).FirstOrDefault();
                    if (profile == null)
                    {
                        profile = new Account { Id = NextId(), Email = email, Guest = true };
                        Accounts.Add(profile);
                    }
                    AddContact(me, profile);
                }
                var invite = new InviteEntry { Id = NextId(), Inviter = me, Email = email, Profile = profile, Accepted = !profile.Guest };
                Invites.Add(invite);
                return Json(new JObject { { "id", invite.Id }, { "profile", profile.Json() } }, 201);
            });
            On("GET", "/contact_suggestions", c =>
            {
                var me = c.Me;
                var mine = new HashSet<Account>(ContactsOf(me, false).Select(e => e.Profile));
                Func<Account, bool> open = a => a != me && !a.Guest && !mine.Contains(a) && !me.RejectedSuggestions.Contains(a.Id);
                var domain = me.Email.Substring(me.Email.IndexOf('@') + 1);
                var suggestions = Contacts.Where(e => e.Profile == me).Select(e => e.Owner)
                    .Concat(Accounts.Where(a => a.Email.EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase)))
                    .Where(open).Distinct().ToList();
                var others = Contacts.Where(e => mine.Contains(e.Owner)).Select(e => e.Profile)
                    .Where(a => open(a) && !suggestions.Contains(a)).Distinct();
                return Json(new JObject
                {
                    { "suggestions", new JArray(suggestions.Select(a => a.Json())) },
                    { "others", new JArray(others.Select(a => a.Json())) }
                });
            });
            On("POST", "/rejected_contact_suggestions", c =>
            {
                var id = (long?)c.Obj("rejected_contact_suggestion")["profile_id"] ?? throw Error(422, "profile_id", 1);
                c.Me.RejectedSuggestions.Add(FindAccount(id).Id);
                return Json(new JObject { { "id", NextId() }, { "profile_id", id } }, 201);
            });
        }

        private static void MapAccountPosts()
        {
            On("POST", "/feedbacks", c =>
            {
                Upload logs;
                c.Files.TryGetValue("feedback[client_logs]", out logs);
                var feedback = new PostEntry { Id = NextId(), Account = c.Account, Fields = c.Obj("feedback"), File = logs, CreatedAt = Now() };
                Feedbacks.Add(feedback);
                Console.WriteLine("Feedback {0} from {1}: {2}{3}", feedback.Id, c.Account == null ? "(no session)" : c.Account.Email,
                    (string)feedback.Fields["comments"], logs == null ? "" : " [client logs, " + logs.Data.Length + " bytes]");
                return Json(new JObject { { "id", feedback.Id }, { "created_at", feedback.CreatedAt } }, 201);
            });
            On("POST", "/sms_messages", c =>
            {
                var sent = c.Obj("sms_message");
                var digits = Regex.Replace((string)sent["to"] ?? "", "[\\s()+.-]", "");
                if (digits.Length < 7 || digits.Length > 15 || !digits.All(char.IsDigit))
                {
                    return Error(422, "to", 1);
                }
                var sms = new PostEntry { Id = NextId(), Account = c.Me, Fields = sent, CreatedAt = Now() };
                SmsMessages.Add(sms);
                return Json(new JObject { { "id", sms.Id }, { "created_at", sms.CreatedAt } }, 201);
            });
        }

        private static Reply AccountPage(string title, string body, int status = 200)
        {
            return new Reply(status, "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>"
                + title + "</h1>" + body + "</body></html>", "text/html; charset=UTF-8");
        }

        private static Reply PingSignInPage(string domain, string message = "", int status = 200)
        {
            var d = WebUtility.HtmlEncode(domain);
            return AccountPage("Ping Identity: sign in to " + d, message + "<form method=\"post\" action=\"/auth/ping_identity\">"
                + "<input type=\"hidden\" name=\"domain\" value=\"" + d + "\">"
                + "<p>Email <input name=\"email\" type=\"email\"> @" + d + "</p><p>Password <input name=\"password\" type=\"password\"></p>"
                + "<p><button type=\"submit\">Sign in</button></p></form>", status);
        }

        /// <summary>
        /// The page at the PingIdentityUrl setting (/auth/ping_identity?domain={0}) stands in for the sign-in service:
        /// an account of that email domain signs in with its password and is led to evmevo://sso_session?relay_session=T,
        /// which the program posts back as /sso_sessions?relay_session=T.
        /// </summary>
        private static void MapPingSso()
        {
            On("GET", "/auth/ping_identity", c =>
            {
                var domain = (c.Query["domain"] ?? "").Trim().TrimStart('@');
                if (domain == "" || domain.Contains("{"))
                {
                    return AccountPage("Ping Identity", "<form method=\"get\" action=\"/auth/ping_identity\"><p>Your company's domain "
                        + "<input name=\"domain\"></p><p><button type=\"submit\">Continue</button></p></form>");
                }
                return PingSignInPage(domain);
            });
            On("POST", "/auth/ping_identity", c =>
            {
                var domain = (c.Param("domain") ?? "").Trim();
                var email = (c.Param("email") ?? "").Trim();
                var account = FindAccount(email);
                if (account == null || account.Password != c.Param("password")
                    || !account.Email.EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase))
                {
                    return PingSignInPage(domain, "<p>No account of " + WebUtility.HtmlEncode(domain) + " has that email and password.</p>", 401);
                }
                var grant = Guid.NewGuid().ToString("N");
                ssoGrants[grant] = account;
                var link = "evmevo://sso_session?relay_session=" + grant;
                return new Reply(200, "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta http-equiv=\"refresh\" content=\"0;url=" + link
                    + "\"><title>Signed in</title></head><body><h1>Signed in</h1><p><a href=\"" + link + "\">Open Evmevo as "
                    + WebUtility.HtmlEncode(account.Email) + "</a></p></body></html>", "text/html; charset=UTF-8");
            });
            On("POST", "/sso_sessions", c =>
            {
                Account account;
                var grant = c.Query["relay_session"] ?? "";
                if (!ssoGrants.TryGetValue(grant, out account))
                {
                    return Error(403, "base", 1);
                }
                ssoGrants.Remove(grant);
                return GiveToken(account, Json(new JObject(), 201));
            });
        }
    }
}
