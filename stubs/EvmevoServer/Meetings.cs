// Plain stand-in for the Evmevo server (see Server.cs): meetings and their calls. An instant (ad hoc) meeting
// rings its attendees' devices. A PIN opens a meeting by its passcode or by an attendee's own passcode, or
// opens a conference bridge (an account's personal PIN, or one made for a scheduled meeting), which starts a
// new meeting when none is going on; guests join by PIN through an anonymous session. With no audio server,
// a participation is present once its client joins: by PIN, or by subscribing to the call's push channel, as
// the roster does when a ring is answered; it has hung up once its client leaves that channel (dropped when its
// push connection is gone), and a call with nobody left in it ends. Every change is pushed as the program
// listens: the meeting on its channel, the call and the roster on the call's channels, and the joinable
// meetings to the devices of those concerned. Each meeting has a chat room, whose members are its attendees.
// Also: dial-in numbers (each attendee's as its saved country) and conference bridges.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    /// <summary>
    /// An account's part in a call: status as the program's CallParticipationStatus names it.
    /// </summary>
    public class ParticipationRecord
    {
        public long Id = Server.NextId();
        public Account Account;
        public string Status;
        public string Passcode = Server.NextPasscode();
        public bool Speaker = true;
        public bool Admin;
        public Account Muter;
        public string LateEta;
        public readonly JArray RunningLate = new JArray();
        public readonly string CreatedAt = Server.Now();

        public bool Online { get { return Status == "present" || Status == "active" || Status == "checked_in"; } }
    }

    /// <summary>
    /// A PIN that starts a meeting of its owner whenever none of its own is going on.
    /// </summary>
    public class BridgeRecord
    {
        public long Id = Server.NextId();
        public Account Owner;
        public string Passcode;
        public string Klass;
        public bool Personal;
        public MeetingRecord Current;
    }

    /// <summary>
    /// A meeting and its call (CallId 0 until someone starts it).
    /// </summary>
    public class MeetingRecord
    {
        public long Id = Server.NextId();
        public string Klass;
        public string Passcode;
        public Account Organizer;
        public BridgeRecord Bridge;
        public bool Locked;
        public readonly string CreatedAt = Server.Now();
        public string EndedAt;
        public Account Ender;
        public bool DisableAttendeeUnmute, DisableRecordMeeting, DisableRemoteMute;
        public long CallId;
        public string CallCreatedAt;
        public bool Recording;
        public Account MuteOnJoinBy;
        public ChatRoom Chat;
        public int Version = 1;
        public readonly List<ParticipationRecord> Participations = new List<ParticipationRecord>();
        public readonly List<JObject> Reminders = new List<JObject>();

        public string Channel { get { return "/meetings/" + Id; } }
        public string CallChannel { get { return "/calls/" + CallId; } }
        public string RosterChannel { get { return CallChannel + "/roster"; } }
        public string JoinUrl { get { return Server.Url + "/join/" + Passcode; } }
        public bool Live { get { return CallId != 0 && EndedAt == null; } }

        /// <summary>A one-to-one ad hoc call, as the program tells it from a group call.</summary>
        public bool OneToOne { get { return Klass == "AdHocMeeting" && Locked && Attendees.Count == 2; } }

        /// <summary>The class the program's push actions take it as (there is no Webinar class).</summary>
        public string PushKlass { get { return Klass == "Webinar" ? "Meeting" : Klass; } }

        public List<Account> Attendees
        {
            get { return new[] { Organizer }.Concat(Participations.Select(p => p.Account)).Distinct().ToList(); }
        }

        public ParticipationRecord Own(Account account)
        {
            return Participations.FirstOrDefault(p => p.Account == account);
        }

        public bool IsAdmin(Account account)
        {
            var own = Own(account);
            return account == Organizer || (own != null && own.Admin);
        }

        public string Summary
        {
            get
            {
                var others = Attendees.Where(a => a != Organizer).ToList();
                if (Klass == "AdHocMeeting" && others.Count > 0)
                {
                    return string.Join(", ", Attendees.Select(Server.AttendeeName));
                }
                return Server.AttendeeName(Organizer) + (Klass == "Webinar" ? "'s Webinar" : "'s Meeting");
            }
        }

        /// <summary>The meeting as the program reads it; "noisy?" when it rings the viewer.</summary>
        public JObject Json(Account viewer)
        {
            var own = viewer == null ? null : Own(viewer);
            var json = new JObject
            {
                { "id", Id },
                { "klass", Klass },
                { "channel", Channel },
                { "lock_version", Version },
                { "created_at", CreatedAt },
                { "passcode", Passcode },
                { "meeting_id_for_display", Passcode },
                { "summary", Summary },
                { "organizer", Organizer.Json() },
                { "attendees", new JArray(Attendees.Select(a => a.Json())) },
                { "attendances", new JArray(Participations.Select(p => new JObject
                    {
                        { "attendance_id", p.Id }, { "profile_id", p.Account.Id }, { "passcode", p.Passcode },
                        { "preferred_dialin", Server.PreferredDialIn(p.Account) }, { "bridge_lockable?", true }
                    })) },
                { "bridge_locked?", Locked },
                { "joinable?", EndedAt == null },
                { "noisy?", own != null && own.Status == "invited" && Live },
                { "ongoing?", Live },
                { "meeting_join_url", JoinUrl },
                { "screen_share_url", JoinUrl },
                { "dialins", new JArray(Server.DialIns.Select(d => d.DeepClone())) },
                { "disable_attendee_unmute", DisableAttendeeUnmute },
                { "disable_record_meeting", DisableRecordMeeting },
                { "disable_remote_mute", DisableRemoteMute },
                { "meeting_chat_room", Chat.Json(viewer) }
            };
            if (EndedAt != null)
            {
                json["ended_at"] = EndedAt;
            }
            if (Ender != null)
            {
                json["ender"] = Ender.Json();
            }
            if (CallId != 0)
            {
                json["call"] = CallJson();
            }
            return json;
        }

        public JObject CallJson()
        {
            var json = new JObject
            {
                { "id", CallId },
                { "channel", CallChannel },
                { "roster_channel", RosterChannel },
                { "lock_version", Version },
                { "created_at", CallCreatedAt },
                { "recording?", Recording },
                { "audio_host", Server.Host },
                { "audio_port", Server.Port },
                { "participations", new JArray(Participations.Select(ParticipationJson)) },
                { "roster", RosterJson() }
            };
            if (MuteOnJoinBy != null)
            {
                json["mute_on_join_by"] = MuteOnJoinBy.Json();
            }
            return json;
        }

        public JObject ParticipationJson(ParticipationRecord p)
        {
            var json = new JObject
            {
                { "id", p.Id },
                { "status", p.Status },
                { "passcode", p.Passcode },
                { "profile", p.Account.Json() },
                { "call_id", CallId },
                { "speaker?", p.Speaker },
                { "call_admin", p.Admin },
                { "pots?", false },
                { "running_late_actions", p.RunningLate.DeepClone() },
                { "meeting_id_for_display", Passcode },
                { "meeting_join_url", JoinUrl },
                { "screen_share_url", JoinUrl },
                { "lock_version", Version },
                { "created_at", p.CreatedAt }
            };
            if (p.Muter != null)
            {
                json["muter"] = p.Muter.Json();
            }
            if (p.LateEta != null)
            {
                json["late_eta"] = p.LateEta;
            }
            return json;
        }

        /// <summary>The roster: the participants (a webinar's speakers only), with its revision.</summary>
        public JObject RosterJson()
        {
            var participants = Participations.Where(p => Klass != "Webinar" || p.Speaker).Select(p =>
            {
                var json = ParticipationJson(p);
                json["participant_id"] = p.Account.Id;
                json["participant_type"] = "Profile";
                json["full_name"] = Server.AttendeeName(p.Account);
                json["email?"] = p.Account.Email != null;
                json["messaging?"] = !p.Account.Guest;
                return json;
            });
            return new JObject { { "id", CallId }, { "revision", Version }, { "inactive_present_count", 0 }, { "participants", new JArray(participants) } };
        }
    }

    /// <summary>
    /// A guest's session: its account (Guest) and the meeting it joined.
    /// </summary>
    public class GuestSession
    {
        public long Id = Server.NextId();
        public Account Guest;
        public MeetingRecord Meeting;
    }

    public static partial class Server
    {
        public static readonly List<MeetingRecord> Meetings = new List<MeetingRecord>();
        public static readonly List<BridgeRecord> Bridges = new List<BridgeRecord>();
        private static readonly List<GuestSession> guestSessions = new List<GuestSession>();
        private static readonly Dictionary<string, DateTime> callSubscriptions = new Dictionary<string, DateTime>();

        /// <summary>The dial-in numbers (reference data; fictional numbers).</summary>
        public static readonly JObject[] DialIns =
        {
            DialIn("us", "United States", "+1 555 010 0100", "+1 800 555 0100"),
            DialIn("ca", "Canada", "+1 555 010 0101", ""),
            DialIn("gb", "United Kingdom", "+44 20 7946 0100", ""),
            DialIn("de", "Germany", "+49 30 901820 100", "")
        };

        /// <summary>
        /// The number of the dial-in of the account's saved country (preferred_dialin_iso): its toll-free number when
        /// that is saved (preferred_dialin_toll_free) and the country has one, else its toll number; with none saved, the first.
        /// </summary>
        public static string PreferredDialIn(Account account)
        {
            var dialIn = DialIns.FirstOrDefault(d => (string)d["country_code"] == (string)account.Settings["preferred_dialin_iso"]) ?? DialIns[0];
            var tollFree = (string)dialIn["toll_free_number"];
            return (bool?)account.Settings["preferred_dialin_toll_free"] == true && tollFree != "" ? tollFree : (string)dialIn["toll_number"];
        }

        private static JObject DialIn(string code, string name, string toll, string tollFree)
        {
            return new JObject { { "country_code", code }, { "display_country_name", name }, { "toll_number", toll }, { "toll_free_number", tollFree } };
        }

        public static string AttendeeName(Account account)
        {
            return account.FullName != "" ? account.FullName : account.Email ?? "Guest";
        }

        static partial void MapMeetings()
        {
            On("POST", "/ad_hoc_meetings", c =>
            {
                var me = c.Me;
                var sent = c.Obj("ad_hoc_meeting");
                var attendees = ((sent["attendee_ids"] as JArray) ?? new JArray())
                    .Select(id => Accounts.FirstOrDefault(a => !a.Guest && a.Id == (long)id) ?? throw Error(422, "attendees", 1))
                    .Where(a => a != me).Distinct().ToList();
                var locked = (bool?)sent["bridge_locked"] ?? true;
                var personal = (bool?)sent["create_bridge_passcode"] == false && !locked && !Meetings.Any(m => m.EndedAt == null && m.Passcode == me.BridgePasscode);
                var meeting = new MeetingRecord { Klass = "AdHocMeeting", Organizer = me, Locked = locked, Passcode = personal ? me.BridgePasscode : NextPasscode() };
                AddMeeting(meeting);
                StartCall(meeting);
                var organizer = AddParticipation(meeting, me, "present");
                foreach (var attendee in attendees)
                {
                    AddParticipation(meeting, attendee, "invited");
                }
                // a one-to-one caller hears it ring until the other answers
                if (meeting.OneToOne)
                {
                    organizer.Status = "active";
                }
                foreach (var p in meeting.Participations.Where(p => p.Status == "invited"))
                {
                    PushToAccount(p.Account, "create", meeting.PushKlass, meeting.Json(p.Account), c);
                }
                PushJoinable(meeting, c);
                return Json(meeting.Json(me), 201);
            });
            On("POST", "/pin_joins", c =>
            {
                var me = c.Me;
                ParticipationRecord own;
                var meeting = MeetingForPin(((string)c.Body["pin"] ?? "").Trim(), me, out own);
                if (meeting.EndedAt == null)
                {
                    own = own ?? meeting.Own(me);
                    if (own == null && meeting.Locked && me != meeting.Organizer)
                    {
                        return Error(422, "meeting", 6002);
                    }
                    StartCall(meeting);
                    own = own ?? AddParticipation(meeting, me, "present");
                    own.Status = "present";
                    SettleMeeting(meeting, c);
                    PushJoinable(meeting, c);
                }
                return Json(new JObject { { "id", NextId() }, { "meeting", meeting.Json(me) } }, 201);
            });
            On("GET", "/joinable_meetings", c => Json(new JArray(JoinableFor(c.Me))));
            On("GET", "/upcoming_meetings", c =>
            {
                var me = c.Me;
                return Json(new JArray(Bridges.Where(b => b.Owner == me && !b.Personal).Select(b =>
                {
                    var meeting = MeetingOf(b);
                    var json = meeting.Json(me);
                    if (meeting.CallId != 0)
                    {
                        json["started_at"] = meeting.CallCreatedAt;
                    }
                    json["attendance"] = new JObject
                    {
                        { "attendance_id", b.Id }, { "profile_id", me.Id }, { "passcode", b.Passcode }, { "preferred_dialin", PreferredDialIn(me) }
                    };
                    return json;
                })));
            });
            On("GET", "/meetings/:id", c => Json(VisibleMeeting(c, FindMeeting(c.Id())).Json(c.Me)));
            On("GET", "/calls/:id", c => Json(VisibleMeeting(c, FindCall(c.Id())).CallJson()));

            On("POST", "/meetings/:id/settings", c =>
            {
                var meeting = AdministeredMeeting(c, FindMeeting(c.Id()));
                var sent = c.Obj("settings");
                meeting.DisableAttendeeUnmute = (bool?)sent["disable_attendee_unmute"] ?? meeting.DisableAttendeeUnmute;
                meeting.DisableRecordMeeting = (bool?)sent["disable_record_meeting"] ?? meeting.DisableRecordMeeting;
                meeting.DisableRemoteMute = (bool?)sent["disable_remote_mute"] ?? meeting.DisableRemoteMute;
                var settings = new JObject
                {
                    { "disable_attendee_unmute", meeting.DisableAttendeeUnmute },
                    { "disable_record_meeting", meeting.DisableRecordMeeting },
                    { "disable_remote_mute", meeting.DisableRemoteMute }
                };
                Publish(meeting.Channel, "create", "MeetingSettingsChangeEvent",
                    new JObject { { "id", NextId() }, { "klass", "MeetingSettingsChangeEvent" }, { "meeting_id", meeting.Id }, { "settings", settings } }, null, c.SessionUuid);
                PushMeeting(meeting, c);
                return Json(meeting.Json(c.Me));
            });
            foreach (var action in new[] { "lock", "unlock" })
            {
                On("PUT", "/meetings/:id/" + action, c =>
                {
                    var meeting = AdministeredMeeting(c, FindMeeting(c.Id()));
                    meeting.Locked = action == "lock";
                    PushMeeting(meeting, c);
                    return Json(meeting.Json(c.Me));
                });
            }
            On("POST", "/meetings/:id/passcode_reminders", c =>
            {
                var meeting = VisibleMeeting(c, FindMeeting(c.Id()));
                var profile = FindAccount((long?)c.Obj("passcode_reminder")["profile_id"] ?? 0);
                var reminder = new JObject { { "id", NextId() }, { "meeting_id", meeting.Id }, { "profile_id", profile.Id }, { "created_at", Now() } };
                meeting.Reminders.Add(reminder);
                return Json(reminder, 201);
            });
            On("POST", "/meetings/:id/attendances", c =>
            {
                var meeting = VisibleMeeting(c, FindMeeting(c.Id()));
                var account = FindAccount((long?)c.Obj("attendance")["profile_id"] ?? 0);
                if (meeting.EndedAt != null || account.Guest)
                {
                    return Error(422, "attendees", 1);
                }
                StartCall(meeting);
                var p = meeting.Own(account) ?? AddParticipation(meeting, account, "invited");
                if (!p.Online)
                {
                    p.Status = "invited";
                    SettleMeeting(meeting, c);
                    PushToAccount(account, "create", meeting.PushKlass, meeting.Json(account), c);
                    PushJoinable(meeting, c);
                }
                return Json(new JObject { { "id", p.Id }, { "profile_id", account.Id }, { "passcode", p.Passcode } }, 201);
            });
            On("POST", "/meetings/:id/end", c =>
            {
                var meeting = VisibleMeeting(c, FindMeeting(c.Id()));
                if (meeting.EndedAt == null)
                {
                    EndMeeting(meeting, c.Me);
                    PushMeeting(meeting, c);
                    PushJoinable(meeting, c);
                }
                return Json(meeting.Json(c.Me));
            });

            foreach (var action in new[] { "decline", "hung_up", "mute" })
            {
                On("POST", "/call_participation/:id/" + action, c =>
                {
                    MeetingRecord meeting;
                    var p = FindParticipation(c, action == "mute", out meeting);
                    if (action == "mute")
                    {
                        p.Muter = c.Me;
                    }
                    else
                    {
                        p.Status = action == "decline" ? "declined" : "hung_up";
                    }
                    SettleMeeting(meeting, c);
                    return Json(meeting.ParticipationJson(p));
                });
            }
            On("POST", "/call_participation/:id/running_late_actions", c =>
            {
                MeetingRecord meeting;
                var p = FindParticipation(c, false, out meeting);
                var seconds = (int?)c.Obj("running_late_action")["seconds"] ?? 300;
                var late = new JObject { { "id", NextId() }, { "seconds", seconds }, { "created_at", Now() } };
                p.RunningLate.Add(late);
                p.Status = "running_late";
                p.LateEta = DateTime.UtcNow.AddSeconds(seconds).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
                SettleMeeting(meeting, c);
                return Json(late, 201);
            });

            foreach (var action in new[] { "start_recording", "stop_recording", "mute_others", "enable_mute_on_join", "disable_mute_on_join", "add_speakers", "remove_speakers" })
            {
                On("POST", "/calls/:id/" + action, c =>
                {
                    var me = c.Me;
                    var meeting = VisibleMeeting(c, FindCall(c.Id()));
                    switch (action)
                    {
                        case "start_recording":
                        case "stop_recording":
                            meeting.Recording = action == "start_recording";
                            Publish(meeting.Channel, "create", "RecordingEvent", new JObject
                            {
                                { "id", NextId() }, { "call_id", meeting.CallId }, { "action", meeting.Recording ? "STARTED" : "STOPPED" },
                                { "performed_by_id", me.Id }, { "performed_at", Now() }
                            }, null, c.SessionUuid);
                            break;
                        case "mute_others":
                            foreach (var p in meeting.Participations.Where(p => p.Account != me && p.Online))
                            {
                                p.Muter = me;
                            }
                            break;
                        case "enable_mute_on_join":
                        case "disable_mute_on_join":
                            meeting.MuteOnJoinBy = action == "enable_mute_on_join" ? me : null;
                            break;
                        default:
                            var ids = ((c.Body["participation_ids"] as JArray) ?? new JArray()).Select(id => (long)id).ToList();
                            foreach (var p in meeting.Participations.Where(p => ids.Contains(p.Id)))
                            {
                                p.Speaker = action == "add_speakers";
                            }
                            break;
                    }
                    PushMeeting(meeting, c);
                    return Json(meeting.CallJson());
                });
            }
            On("GET", "/calls/:id/non_speakers", c =>
            {
                var meeting = VisibleMeeting(c, FindCall(c.Id()));
                return Json(new JArray(meeting.Participations.Where(p => !p.Speaker).Select(p => new JObject { { "id", p.Id }, { "profile", p.Account.Json() } })));
            });

            On("GET", "/dialins", c => Json(new JArray(DialIns)));
            foreach (var kind in new[] { "exclusive", "webinar" })
            {
                On("POST", "/" + kind + "_conference_bridges", c =>
                {
                    var bridge = new BridgeRecord { Owner = c.Me, Passcode = NextPasscode(), Klass = kind == "webinar" ? "Webinar" : "ConferenceBridgeMeeting" };
                    Bridges.Add(bridge);
                    var meeting = MeetingOf(bridge);
                    return Json(new JObject { { "id", bridge.Id }, { "passcode", bridge.Passcode }, { "meeting_join_url", meeting.JoinUrl }, { "meeting", meeting.Json(c.Me) } }, 201);
                });
            }

            On("POST", "/anonymous_sessions", c =>
            {
                var sent = c.Obj("anonymous_session");
                var name = ((string)sent["full_name"] ?? "").Trim();
                var guest = new Account { Id = NextId(), FirstName = name == "" ? "Guest" : name, Guest = true };
                ParticipationRecord own;
                var meeting = MeetingForPin(((string)sent["passcode"] ?? "").Trim(), guest, out own);
                if (meeting.EndedAt == null && meeting.Locked)
                {
                    return Error(422, "meeting", 4001);
                }
                var session = new GuestSession { Guest = guest, Meeting = meeting };
                var device = new Device { Id = NextId(), Account = guest, Uuid = Guid.NewGuid().ToString() };
                var json = device.PushFields(new JObject { { "id", session.Id }, { "principal", guest.Json() } });
                bool live = meeting.EndedAt == null;
                if (live)
                {
                    // the program tells an ended meeting from the answer and leaves: nothing is kept
                    guest.Devices.Add(device);
                    Accounts.Add(guest);
                    guestSessions.Add(session);
                    StartCall(meeting);
                    AddParticipation(meeting, guest, "present");
                    SettleMeeting(meeting, c);
                    PushJoinable(meeting, c);
                }
                json["meeting"] = meeting.Json(guest);
                return live ? GiveToken(guest, Json(json, 201)) : Json(json, 201);
            });
            On("DELETE", "/anonymous_sessions/:id", c =>
            {
                var session = guestSessions.FirstOrDefault(s => s.Id == c.Id()) ?? throw NotFound();
                if (c.Account != null && c.Account != session.Guest)
                {
                    return Error(403, "base", 1);
                }
                guestSessions.Remove(session);
                session.Guest.Tokens.Clear();
                session.Guest.Devices.ForEach(d => d.Enabled = false);
                var p = session.Meeting.Own(session.Guest);
                if (p != null && p.Online)
                {
                    p.Status = "hung_up";
                    SettleMeeting(session.Meeting, c);
                }
                return Json(new JObject());
            });

            new Thread(WatchCalls) { IsBackground = true, Name = "call watcher" }.Start();
        }

        private static void StartCall(MeetingRecord meeting)
        {
            if (meeting.CallId == 0)
            {
                meeting.CallId = NextId();
                meeting.CallCreatedAt = Now();
            }
        }

        private static ParticipationRecord AddParticipation(MeetingRecord meeting, Account account, string status)
        {
            var p = new ParticipationRecord
            {
                Account = account,
                Status = status,
                Admin = account == meeting.Organizer,
                Speaker = meeting.Klass != "Webinar" || account == meeting.Organizer
            };
            meeting.Participations.Add(p);
            if (meeting.Chat.Member(account) == null)
            {
                meeting.Chat.Members.Add(new RoomMember { Account = account });
            }
            return p;
        }

        /// <summary>Keeps a new meeting, with its chat room, whose first member (an admin) is its organizer.</summary>
        private static void AddMeeting(MeetingRecord meeting)
        {
            meeting.Chat = new ChatRoom { Name = meeting.Summary, Owner = meeting.Organizer, MeetingId = meeting.Id };
            meeting.Chat.Members.Add(new RoomMember { Account = meeting.Organizer, Role = "admin" });
            ChatRooms.Add(meeting.Chat);
            Meetings.Add(meeting);
        }

        /// <summary>
        /// What a PIN opens: a meeting going on with that passcode, a bridge's meeting (started anew when its last
        /// one ended), the meeting of an attendee's own passcode (422 pin 6003 when it is another's), or an ended
        /// meeting (not joinable); else 404.
        /// </summary>
        private static MeetingRecord MeetingForPin(string pin, Account joiner, out ParticipationRecord own)
        {
            own = null;
            var meeting = Meetings.FirstOrDefault(m => m.EndedAt == null && m.Passcode == pin);
            if (meeting != null)
            {
                return meeting;
            }
            var bridge = Bridges.FirstOrDefault(b => b.Passcode == pin);
            var owner = bridge == null && pin != "" ? Accounts.FirstOrDefault(a => !a.Guest && a.BridgePasscode == pin) : null;
            if (owner != null)
            {
                bridge = new BridgeRecord { Owner = owner, Passcode = pin, Klass = "ConferenceBridgeMeeting", Personal = true };
                Bridges.Add(bridge);
            }
            if (bridge != null)
            {
                return MeetingOf(bridge);
            }
            foreach (var live in Meetings.Where(m => m.EndedAt == null))
            {
                own = live.Participations.FirstOrDefault(p => p.Passcode == pin);
                if (own != null)
                {
                    return own.Account == joiner ? live : throw Error(422, "pin", 6003);
                }
            }
            return Meetings.LastOrDefault(m => m.Passcode == pin && pin != "") ?? throw NotFound();
        }

        /// <summary>The bridge's meeting: the one going on or waiting to start, else a new one.</summary>
        private static MeetingRecord MeetingOf(BridgeRecord bridge)
        {
            if (bridge.Current == null || bridge.Current.EndedAt != null)
            {
                bridge.Current = new MeetingRecord { Klass = bridge.Klass, Passcode = bridge.Passcode, Organizer = bridge.Owner, Bridge = bridge };
                AddMeeting(bridge.Current);
            }
            return bridge.Current;
        }

        private static MeetingRecord FindMeeting(long id)
        {
            return Meetings.FirstOrDefault(m => m.Id == id) ?? throw NotFound();
        }

        private static MeetingRecord FindCall(long id)
        {
            return Meetings.FirstOrDefault(m => m.CallId == id && id != 0) ?? throw NotFound();
        }

        /// <summary>The meeting, when the caller takes part in it or organizes it; else 404.</summary>
        private static MeetingRecord VisibleMeeting(Call c, MeetingRecord meeting)
        {
            return meeting.Own(c.Me) != null || meeting.Organizer == c.Me ? meeting : throw NotFound();
        }

        private static MeetingRecord AdministeredMeeting(Call c, MeetingRecord meeting)
        {
            return VisibleMeeting(c, meeting).IsAdmin(c.Me) ? meeting : throw Error(403, "base", 1);
        }

        /// <summary>A participation in a call the caller takes part in; only its own or an admin's, but to mute.</summary>
        private static ParticipationRecord FindParticipation(Call c, bool anyone, out MeetingRecord meeting)
        {
            var id = c.Id();
            meeting = Meetings.FirstOrDefault(m => m.Participations.Any(p => p.Id == id)) ?? throw NotFound();
            var p = VisibleMeeting(c, meeting).Participations.First(x => x.Id == id);
            return anyone || p.Account == c.Me || meeting.IsAdmin(c.Me) ? p : throw Error(403, "base", 1);
        }

        private static List<JObject> JoinableFor(Account account)
        {
            return Meetings.Where(m => m.Live && m.Own(account) != null).Select(m => m.Json(account)).ToList();
        }

        private static void EndMeeting(MeetingRecord meeting, Account ender)
        {
            meeting.EndedAt = Now();
            meeting.Ender = ender;
            foreach (var p in meeting.Participations.Where(p => p.Online))
            {
                p.Status = "hung_up";
            }
        }

        /// <summary>
        /// After a participation changed: a one-to-one caller joins once the other is present, a call with nobody
        /// left in it ends; then the change is pushed.
        /// </summary>
        private static void SettleMeeting(MeetingRecord meeting, Call cause)
        {
            if (meeting.Live)
            {
                var organizer = meeting.Own(meeting.Organizer);
                if (organizer != null && organizer.Status == "active" && meeting.Participations.Any(p => p != organizer && p.Status == "present"))
                {
                    organizer.Status = "present";
                }
                if (!meeting.Participations.Any(p => p.Online))
                {
                    EndMeeting(meeting, null);
                    PushJoinable(meeting, cause);
                }
            }
            PushMeeting(meeting, cause);
        }

        /// <summary>Pushes the meeting on its channel, and the call and its roster on the call's channels.</summary>
        private static void PushMeeting(MeetingRecord meeting, Call cause)
        {
            meeting.Version++;
            var except = cause == null ? null : cause.SessionUuid;
            Publish(meeting.Channel, "update", meeting.PushKlass, meeting.Json(null), null, except);
            if (meeting.CallId != 0)
            {
                var roster = meeting.RosterJson();
                Publish(meeting.CallChannel, "update", "Call", meeting.CallJson(), null, except);
                Publish(meeting.CallChannel, "update", "Roster", roster, null, except);
                Publish(meeting.RosterChannel, "update", "Roster", roster, null, except);
            }
        }

        /// <summary>Pushes their joinable meetings to the devices of those the meeting concerns.</summary>
        private static void PushJoinable(MeetingRecord meeting, Call cause)
        {
            foreach (var account in meeting.Attendees.Where(a => !a.Guest))
            {
                PushToAccount(account, "create", "JoinableMeetings", new JObject { { "meetings", new JArray(JoinableFor(account)) } }, cause);
            }
        }

        /// <summary>
        /// Watches the push connections' subscriptions to call channels: a participant's client that subscribes
        /// has joined the call (the roster subscribes when a ring is answered), one that has left the channel for
        /// two seconds has hung up, or dropped when its push connection is gone.
        /// </summary>
        private static void WatchCalls()
        {
            while (true)
            {
                Thread.Sleep(500);
                HashSet<string> subscribed;
                HashSet<string> connected;
                lock (pushSync)
                {
                    subscribed = new HashSet<string>(connections.Values.SelectMany(p => p.Channels
                        .Where(ch => ch.StartsWith("/calls/") && ch.IndexOf('/', 7) < 0).Select(ch => p.Uuid + " " + ch)));
                    connected = new HashSet<string>(connections.Values.Select(p => p.Uuid));
                }
                lock (Sync)
                {
                    try
                    {
                        var now = DateTime.UtcNow;
                        foreach (var key in subscribed.Where(k => !callSubscriptions.ContainsKey(k)).ToList())
                        {
                            CallSubscription(key, true, subscribed, connected);
                        }
                        foreach (var key in callSubscriptions.Keys.Where(k => !subscribed.Contains(k) && callSubscriptions[k] < now.AddSeconds(-2)).ToList())
                        {
                            callSubscriptions.Remove(key);
                            CallSubscription(key, false, subscribed, connected);
                        }
                        foreach (var key in subscribed)
                        {
                            callSubscriptions[key] = now;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
            }
        }

        private static void CallSubscription(string key, bool joined, HashSet<string> subscribed, HashSet<string> connected)
        {
            var uuid = key.Substring(0, key.IndexOf(' '));
            var channel = key.Substring(uuid.Length + 1);
            var device = Accounts.SelectMany(a => a.Devices).FirstOrDefault(d => d.Uuid == uuid);
            var meeting = Meetings.FirstOrDefault(m => m.Live && m.CallChannel == channel);
            var p = device == null || meeting == null ? null : meeting.Own(device.Account);
            if (p == null)
            {
                return;
            }
            if (joined)
            {
                // a one-to-one caller's own ringing subscribes too
                if (p.Status == "active" && p.Account == meeting.Organizer && meeting.OneToOne)
                {
                    return;
                }
                p.Status = "present";
            }
            else
            {
                if (!p.Online || p.Account.Devices.Any(d => subscribed.Contains(d.Uuid + " " + channel)))
                {
                    return;
                }
                p.Status = connected.Contains(uuid) ? "hung_up" : "dropped";
            }
            SettleMeeting(meeting, null);
        }
    }
}
