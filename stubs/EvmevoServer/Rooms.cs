// Plain stand-in for the Evmevo server (see Server.cs): chat rooms, their members and roles (admin, participant),
// open tabs, settings, and their messages with @-mentions (of a member, @all, @present), pushed on the room's
// channel and, for each mention, to the mentioned account's devices. Paging and attachments are in Conversations.cs.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    public class RoomMember
    {
        public long Id = Server.NextId();
        public Account Account;
        public string Role = "participant";
    }

    public class ChatRoom : Record
    {
        public string Name;
        public string ClientUuid;
        public bool Open;
        public Account Owner;
        /// <summary>The meeting whose chat the room is, if any.</summary>
        public long? MeetingId;
        public readonly List<RoomMember> Members = new List<RoomMember>();
        /// <summary>The members whose tab of the room is open: its subscribers.</summary>
        public readonly HashSet<long> OpenTabs = new HashSet<long>();
        public readonly List<RoomMessage> Messages = new List<RoomMessage>();
        public readonly List<RoomMention> Mentions = new List<RoomMention>();

        public string Channel { get { return "/chat_rooms/" + Id; } }

        public RoomMember Member(Account account)
        {
            return Members.FirstOrDefault(m => m.Account.Id == account.Id);
        }

        public bool IsAdmin(Account account)
        {
            var member = Member(account);
            return member != null && member.Role == "admin";
        }

        public int UnreadMentions(Account account)
        {
            return Mentions.Count(m => m.Account.Id == account.Id && m.State == "unread");
        }

        /// <summary>The room; with a viewer, also the viewer's unread mentions (self_mention_count).</summary>
        public JObject Json(Account viewer = null)
        {
            var json = new JObject
            {
                { "id", Id },
                { "name", Name },
                { "channel", Channel },
                { "client_uuid", ClientUuid },
                { "open?", Open },
                { "leavable?", true },
                { "profile", Owner.Json() },
                { "subscribers", new JArray(Members.Where(m => OpenTabs.Contains(m.Account.Id)).Select(m => m.Account.Json())) },
                { "non_subscribers", new JArray(Members.Where(m => !OpenTabs.Contains(m.Account.Id)).Select(m => m.Account.Json())) },
                {
                    "chat_room_memberships", new JArray(Members.Select(m => new JObject
                    {
                        { "id", m.Id }, { "member_id", m.Account.Id }, { "profile_id", m.Account.Id }, { "member_type", "Profile" }, { "role", m.Role }
                    }))
                },
                { "unread_mention_counts", new JObject(Members.Select(m => new JProperty(m.Account.Id.ToString(), UnreadMentions(m.Account)))) },
                { "lock_version", LockVersion },
                { "created_at", CreatedAt },
                { "updated_at", UpdatedAt }
            };
            if (viewer != null)
            {
                json["self_mention_count"] = UnreadMentions(viewer);
            }
            if (MeetingId != null)
            {
                json["meeting_id"] = MeetingId;
            }
            return json;
        }
    }

    public class RoomMessage : ChatMessage
    {
        public ChatRoom Room;
        public readonly List<RoomMention> Mentions = new List<RoomMention>();

        public override long ParentId { get { return Room.Id; } }

        public override bool Shows(Account account)
        {
            return Room.Member(account) != null;
        }

        /// <summary>
        /// The message with its mentions of a member, of @all and of @present (each always a list); withRooms puts
        /// the room into each mention, as the program's push handler reads it.
        /// </summary>
        public JObject Json(bool withRooms = false)
        {
            var json = BaseJson();
            json["state"] = "sent";
            foreach (var kind in new[] { "", "all", "present" })
            {
                json[(kind == "" ? "" : kind + "_") + "chat_room_mentions"] = new JArray(Mentions.Where(m => m.Kind == kind).Select(m => m.Json(null, withRooms)));
            }
            return json;
        }
    }

    /// <summary>A mention of one account in a room message: direct (Kind ""), or through @all or @present.</summary>
    public class RoomMention : Record
    {
        public RoomMessage Message;
        public Account Account;
        public int Offset;
        public int Length;
        public string Kind = "";
        public string State = "unread";

        public JObject Json(Account viewer, bool withRoom = true)
        {
            var json = new JObject
            {
                { "id", Id },
                { "offset", Offset },
                { "length", Length },
                { "profile", Account.Json() },
                { "state", State },
                { "noisy?", true },
                { "lock_version", LockVersion },
                { "created_at", CreatedAt },
                { "updated_at", UpdatedAt }
            };
            if (withRoom)
            {
                json["chat_room"] = Message.Room.Json(viewer);
                var message = Message.BaseJson();
                message["state"] = "sent";
                json["chat_room_message"] = message;
            }
            return json;
        }
    }

    public static partial class Server
    {
        /// <summary>The most members a room may have for @all and @present (codes 7001 and 7002 beyond it).</summary>
        public const int MentionAllLimit = 50;

        public static readonly List<ChatRoom> ChatRooms = new List<ChatRoom>();

        static partial void MapRooms()
        {
            On("GET", "/chat_rooms", c =>
            {
                var me = c.Me;
                return Json(new JArray(ChatRooms.Where(r => r.Member(me) != null).Select(r => r.Json(me))));
            });
            On("GET", "/open_chat_rooms", c =>
            {
                var me = c.Me;
                return Json(new JArray(ChatRooms.Where(r => r.Member(me) != null && r.OpenTabs.Contains(me.Id)).Select(r => r.Json(me))));
            });
            On("POST", "/chat_rooms", c =>
            {
                var me = c.Me;
                var sent = c.Obj("chat_room");
                var name = ((string)sent["name"] ?? "").Trim();
                if (name == "")
                {
                    return Error(422, "name", 1);
                }
                var room = new ChatRoom { Name = name, ClientUuid = (string)sent["client_uuid"], Owner = me };
                room.Members.Add(new RoomMember { Account = me, Role = "admin" });
                ChatRooms.Add(room);
                return Json(room.Json(me), 201);
            });
            On("DELETE", "/chat_rooms/:id", c =>
            {
                var room = FindRoom(c, true);
                ChatRooms.Remove(room);
                Publish(room.Channel, "destroy", "ChatRoom", room.Json());
                return Json(new JObject());
            });
            On("PUT", "/chat_rooms/:id/settings", c =>
            {
                var room = FindRoom(c, true);
                var sent = c.Obj("chat_room");
                var name = ((string)sent["name"] ?? "").Trim();
                room.Name = name == "" ? room.Name : name;
                room.Open = (bool?)sent["open"] ?? room.Open;
                return RoomChanged(room, c);
            });
            On("POST", "/chat_rooms/:id/invite", c =>
            {
                var room = FindRoom(c);
                foreach (var id in (c.Obj("chat_room")["profile_ids"] as JArray ?? new JArray()).Select(t => (long)t))
                {
                    AddMember(room, FindAccount(id), c);
                }
                return RoomChanged(room, c);
            });
            On("POST", "/chat_rooms/:id/memberships", c =>
            {
                var room = FindRoom(c);
                AddMember(room, FindAccount((long)c.Obj("member")["profile_id"]), c);
                return RoomChanged(room, c);
            });
            On("PUT", "/chat_rooms/:id/profiles/:profile/membership", c =>
            {
                var room = FindRoom(c, true);
                var member = room.Members.FirstOrDefault(m => m.Account.Id == c.Id("profile")) ?? throw NotFound();
                var role = ((string)c.Obj("member")["role"] ?? member.Role).ToLowerInvariant();
                if (role != "admin" && role != "participant")
                {
                    return Error(422, "role", 1);
                }
                if (role == "participant" && IsLastAdmin(room, member))
                {
                    return Error(403, "base", 1);
                }
                member.Role = role;
                return RoomChanged(room, c);
            });
            On("DELETE", "/chat_rooms/:id/profiles/:profile/membership", c =>
            {
                var room = FindRoom(c, c.Id("profile") != c.Me.Id);
                var member = room.Members.FirstOrDefault(m => m.Account.Id == c.Id("profile")) ?? throw NotFound();
                if (room.Members.Count == 1)
                {
                    ChatRooms.Remove(room);
                    Publish(room.Channel, "destroy", "ChatRoom", room.Json());
                    return Json(room.Json(c.Me));
                }
                if (IsLastAdmin(room, member))
                {
                    return Error(403, "base", 1);
                }
                room.Members.Remove(member);
                room.OpenTabs.Remove(member.Account.Id);
                return RoomChanged(room, c);
            });
            foreach (var open in new[] { true, false })
            {
                On("POST", open ? "/chat_rooms/:id/open_tab" : "/chat_rooms/:id/close_tab", c =>
                {
                    var room = FindRoom(c);
                    if (open ? room.OpenTabs.Add(c.Me.Id) : room.OpenTabs.Remove(c.Me.Id))
                    {
                        return RoomChanged(room, c);
                    }
                    return Json(room.Json(c.Me));
                });
            }
            On("POST", "/chat_rooms/:id/read", c =>
            {
                var room = FindRoom(c);
                foreach (var mention in room.Mentions.Where(m => m.Account.Id == c.Me.Id && m.State == "unread"))
                {
                    MentionRead(mention);
                }
                return Json(room.Json(c.Me));
            });
            On("POST", "/chat_room_mentions/:id/read", c =>
            {
                var me = c.Me;
                var mention = ChatRooms.SelectMany(r => r.Mentions).FirstOrDefault(m => m.Id == c.Id() && m.Account.Id == me.Id) ?? throw NotFound();
                MentionRead(mention);
                return Json(mention.Json(me));
            });

            On("GET", "/chat_rooms/:id/chat_room_messages", c => Json(new JArray(PageOf(FindRoom(c).Messages, c).Select(m => m.Json()))));
            On("POST", "/chat_rooms/:id/chat_room_messages", PostRoomMessage);
        }

        /// <summary>The caller's room: 404 when there is none, 403 when the caller isn't a member (or, for admin, no admin).</summary>
        private static ChatRoom FindRoom(Call c, bool admin = false)
        {
            var me = c.Me;
            var room = ChatRooms.FirstOrDefault(r => r.Id == c.Id()) ?? throw NotFound();
            if (room.Member(me) == null || (admin && !room.IsAdmin(me)))
            {
                throw Error(403, "base", 1);
            }
            return room;
        }

        private static bool IsLastAdmin(ChatRoom room, RoomMember member)
        {
            return member.Role == "admin" && room.Members.Count(m => m.Role == "admin") == 1;
        }

        /// <summary>Adds a participant; in a room that isn't open, only an admin may.</summary>
        private static void AddMember(ChatRoom room, Account account, Call c)
        {
            if (!room.Open && !room.IsAdmin(c.Me))
            {
                throw Error(403, "base", 1);
            }
            if (room.Member(account) == null)
            {
                room.Members.Add(new RoomMember { Account = account });
            }
        }

        /// <summary>Pushes the changed room on its channel, to every subscriber (the caller's tab too), and answers it.</summary>
        private static Reply RoomChanged(ChatRoom room, Call c)
        {
            room.Touch();
            Publish(room.Channel, "update", "ChatRoom", room.Json());
            return Json(room.Json(c.Me));
        }

        private static void MentionRead(RoomMention mention)
        {
            mention.State = "read";
            mention.Touch();
            mention.Message.Room.Touch();
        }

        /// <summary>
        /// A room message (form chat_room_message[content, client_uuid, attachment, chat_room_mentions[][offset, length,
        /// profile_id]], profile_id -1 for @all and -2 for @present): pushed on the room's channel but to the sender's
        /// connection, and each mentioned account (@all: every other member; @present: those whose presence is
        /// available) gets a ChatRoomMention on its devices.
        /// </summary>
        private static Reply PostRoomMessage(Call c)
        {
            var me = c.Me;
            var room = FindRoom(c);
            var sent = c.Obj("chat_room_message");
            var wanted = (sent["chat_room_mentions"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            if (wanted.Any(w => (long?)w["profile_id"] == -1) && room.Members.Count > MentionAllLimit)
            {
                return Error(422, "chat_room_mentions", 7001);
            }
            if (wanted.Any(w => (long?)w["profile_id"] == -2) && room.Members.Count > MentionAllLimit)
            {
                return Error(422, "chat_room_mentions", 7002);
            }
            Upload file;
            c.Files.TryGetValue("chat_room_message[attachment]", out file);
            var content = (string)sent["content"] ?? "";
            if (content.Trim() == "" && file == null)
            {
                return Error(422, "content", 1);
            }
            var message = new RoomMessage { Room = room, Author = me, Content = content, ClientUuid = (string)sent["client_uuid"], Attachment = file };
            var others = room.Members.Select(m => m.Account).Where(a => a.Id != me.Id).ToList();
            foreach (var w in wanted)
            {
                var id = (long?)w["profile_id"] ?? 0;
                var kind = id == -1 ? "all" : id == -2 ? "present" : "";
                var accounts = id == -1 ? others : id == -2 ? others.Where(a => a.PresenceDot == "available").ToList()
                    : room.Members.Select(m => m.Account).Where(a => a.Id == id).ToList();
                foreach (var account in accounts)
                {
                    message.Mentions.Add(new RoomMention { Message = message, Account = account, Kind = kind, Offset = (int?)w["offset"] ?? 0, Length = (int?)w["length"] ?? 0 });
                }
            }
            room.Messages.Add(message);
            room.Mentions.AddRange(message.Mentions);
            if (message.Mentions.Count > 0)
            {
                room.Touch();
            }
            var json = message.Json(true);
            Publish(room.Channel, "create", "ChatRoomMessage", json, null, c.SessionUuid);
            foreach (var mention in message.Mentions.Where(m => m.Account.Id != me.Id).GroupBy(m => m.Account.Id).Select(g => g.First()))
            {
                PushToAccount(mention.Account, "create", "ChatRoomMention", mention.Json(mention.Account), c);
            }
            return Json(json, 201);
        }
    }
}
