// Plain stand-in for the Evmevo server (see Server.cs): text conversations (one-to-one and group) and their
// messages, paged; read and delivered receipts; the recent and favourite lists; the files attached to text and
// room messages, served back at their URL; and the message search over the conversations and rooms a user is in.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    /// <summary>
    /// A kept record that the program versions: Touch moves its lock_version (newer wins) and updated_at on.
    /// </summary>
    public abstract class Record
    {
        public long Id = Server.NextId();
        public string CreatedAt = Server.Now();
        public string UpdatedAt = Server.Now();
        public int LockVersion;

        public void Touch()
        {
            LockVersion++;
            UpdatedAt = Server.Now();
        }
    }

    /// <summary>
    /// A message of a conversation or a chat room, with its attached file.
    /// </summary>
    public abstract class ChatMessage : Record
    {
        public string Uuid = Guid.NewGuid().ToString();
        public Account Author;
        public string Content = "";
        public string ClientUuid;
        public Upload Attachment;

        public abstract long ParentId { get; }
        public abstract bool Shows(Account account);

        /// <summary>The message's own fields, as a search result's context shows it.</summary>
        public JObject BaseJson()
        {
            var json = new JObject
            {
                { "id", Id },
                { "uuid", Uuid },
                { "content", Content },
                { "client_uuid", ClientUuid },
                { "profile", Author.Json() },
                { "attachment_only", Attachment != null && Content == "" },
                { "lock_version", LockVersion },
                { "created_at", CreatedAt },
                { "updated_at", UpdatedAt }
            };
            if (Attachment != null)
            {
                json["attachment"] = new JObject
                {
                    { "filename", Attachment.FileName },
                    { "content_type", Attachment.ContentType },
                    { "size", Attachment.Data.Length },
                    { "url", "/attachments/" + Id + "/" + Uri.EscapeDataString(Attachment.FileName) }
                };
            }
            return json;
        }
    }

    public class TextMessage : ChatMessage
    {
        public TextConversation Conversation;
        /// <summary>Each recipient's receipt: sent, delivered or read.</summary>
        public readonly Dictionary<long, string> Receipts = new Dictionary<long, string>();

        public override long ParentId { get { return Conversation.Id; } }

        public override bool Shows(Account account)
        {
            return Conversation.Has(account);
        }

        /// <summary>The message as the viewer reads it, with its receipts and the whole conversation.</summary>
        public JObject Json(Account viewer, bool noisy = false)
        {
            var json = ShortJson();
            json["noisy?"] = noisy;
            json["text_conversation"] = Conversation.Json(viewer);
            return json;
        }

        public JObject ShortJson()
        {
            var json = BaseJson();
            json["receipts"] = new JArray(Receipts.Select(r => new JObject { { "profile_id", r.Key }, { "state", r.Value } }));
            return json;
        }
    }

    public class TextConversation : Record
    {
        public List<Account> Members = new List<Account>();
        public readonly List<TextMessage> Messages = new List<TextMessage>();
        /// <summary>The accounts that closed its tab: it leaves their recent list until the next message.</summary>
        public readonly HashSet<long> HiddenFor = new HashSet<long>();

        public string Channel { get { return "/text_conversations/" + Id; } }
        public string PresenceChannel { get { return Channel + "/presence"; } }
        public long LastActivity { get { return Messages.Count > 0 ? Messages[Messages.Count - 1].Id : Id; } }

        public bool Has(Account account)
        {
            return Members.Any(m => m.Id == account.Id);
        }

        public int Unread(Account account)
        {
            string state;
            return Messages.Count(m => m.Receipts.TryGetValue(account.Id, out state) && state != "read");
        }

        public string DisplayName(Account viewer)
        {
            return string.Join(", ", Members.Where(m => m.Id != viewer.Id).Select(o => o.FullName == "" ? o.Email : o.FullName));
        }

        /// <summary>The conversation as the viewer reads it: profile_ids and display_name name the others.</summary>
        public JObject Json(Account viewer)
        {
            var others = Members.Where(m => m.Id != viewer.Id).ToList();
            var json = new JObject
            {
                { "id", Id },
                { "channel", Channel },
                { "presence_channel", PresenceChannel },
                { "display_name", DisplayName(viewer) },
                { "profiles", new JArray(Members.Select(m => m.Json())) },
                { "profile_ids", new JArray(others.Select(o => o.Id)) },
                { "group?", Members.Count > 2 },
                { "unread_counts", new JObject(Members.Select(m => new JProperty(m.Id.ToString(), Unread(m)))) },
                { "lock_version", LockVersion },
                { "created_at", CreatedAt },
                { "updated_at", UpdatedAt }
            };
            if (Messages.Count > 0)
            {
                json["last_message"] = Messages[Messages.Count - 1].ShortJson();
            }
            return json;
        }
    }

    public static partial class Server
    {
        /// <summary>Messages in a page of history, and hits in a page of search results.</summary>
        public const int MessagePageSize = 20;
        public const int SearchPageSize = 10;

        public static readonly List<TextConversation> TextConversations = new List<TextConversation>();
        /// <summary>Each account's favourite conversations, in the order it gave them.</summary>
        public static readonly Dictionary<long, List<TextConversation>> FavoriteConversations = new Dictionary<long, List<TextConversation>>();

        static partial void MapConversations()
        {
            PresenceWatchers.Add(account => TextConversations.Where(t => t.Has(account)).Select(t => t.PresenceChannel).ToList());

            On("GET", "/text_conversations", c =>
            {
                var me = c.Me;
                var mine = TextConversations.Where(t => t.Has(me));
                var ids = c.Query.GetValues("profile_ids[]");
                if (ids != null)
                {
                    var wanted = new HashSet<long>(ids.Select(long.Parse)) { me.Id };
                    mine = mine.Where(t => wanted.SetEquals(t.Members.Select(m => m.Id))).Take(1);
                }
                return Json(new JArray(mine.Select(t => t.Json(me))));
            });
            On("POST", "/text_conversations", c =>
            {
                var me = c.Me;
                var sent = c.Obj("text_conversation");
                var members = new List<Account> { me };
                foreach (var id in (sent["profile_ids"] as JArray ?? new JArray()).Select(t => (long)t))
                {
                    var member = FindAccount(id);
                    if (!members.Contains(member))
                    {
                        members.Add(member);
                    }
                }
                if (members.Count < 2)
                {
                    return Error(422, "profile_ids", 1);
                }
                var ids = new HashSet<long>(members.Select(m => m.Id));
                var conversation = TextConversations.FirstOrDefault(t => ids.SetEquals(t.Members.Select(m => m.Id)));
                if (conversation == null)
                {
                    conversation = new TextConversation { Members = members };
                    TextConversations.Add(conversation);
                }
                Upload file;
                c.Files.TryGetValue("text_conversation[text_messages][][attachment]", out file);
                var created = new JArray();
                foreach (var message in (sent["text_messages"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    created.Add(AddTextMessage(conversation, me, message, file, c).Json(me));
                    file = null;
                }
                conversation.HiddenFor.Remove(me.Id);
                var json = conversation.Json(me);
                json["text_messages"] = created;
                return Json(json, 201);
            });
            On("GET", "/text_conversations/:id", c => Json(FindConversation(c).Json(c.Me)));
            On("POST", "/text_conversations/:id/hide", c =>
            {
                var conversation = FindConversation(c);
                conversation.HiddenFor.Add(c.Me.Id);
                return Json(conversation.Json(c.Me));
            });
            On("POST", "/text_conversations/:id/favorite", c =>
            {
                var conversation = FindConversation(c);
                var favorites = Favorites(c.Me);
                favorites.Remove(conversation);
                favorites.Insert(0, conversation);
                return Json(conversation.Json(c.Me));
            });
            On("POST", "/text_conversations/:id/unfavorite", c =>
            {
                var conversation = FindConversation(c);
                Favorites(c.Me).Remove(conversation);
                return Json(conversation.Json(c.Me));
            });
            On("POST", "/text_conversations/:id/read", c =>
            {
                var conversation = FindConversation(c);
                foreach (var message in conversation.Messages.Where(m => m.Receipts.ContainsKey(c.Me.Id)).ToList())
                {
                    SetReceipt(message, c.Me, "read", c);
                }
                return Json(conversation.Json(c.Me));
            });
            On("GET", "/recent_text_conversations", c =>
            {
                var me = c.Me;
                return Json(new JArray(TextConversations.Where(t => t.Has(me) && !t.HiddenFor.Contains(me.Id))
                    .OrderByDescending(t => t.LastActivity).Select(t => t.Json(me))));
            });
            On("GET", "/favorite_text_conversations", c =>
            {
                var me = c.Me;
                return Json(new JArray(Favorites(me).Where(t => t.Has(me)).Select(t => t.Json(me))));
            });
            On("PUT", "/favorite_text_conversations/:id", c =>
            {
                var conversation = FindConversation(c);
                var favorites = Favorites(c.Me);
                var position = (int?)c.Obj("favorite_text_conversation")["position"] ?? 1;
                favorites.Remove(conversation);
                favorites.Insert(Math.Max(0, Math.Min(position - 1, favorites.Count)), conversation);
                return Json(conversation.Json(c.Me));
            });

            On("GET", "/text_conversations/:id/text_messages", c =>
            {
                var me = c.Me;
                return Json(new JArray(PageOf(FindConversation(c).Messages, c).Select(m => m.Json(me))));
            });
            On("POST", "/text_conversations/:id/text_messages", c =>
            {
                var conversation = FindConversation(c);
                Upload file;
                c.Files.TryGetValue("text_message[attachment]", out file);
                return Json(AddTextMessage(conversation, c.Me, c.Obj("text_message"), file, c).Json(c.Me), 201);
            });
            foreach (var state in new[] { "read", "delivered" })
            {
                On("POST", "/text_conversations/:id/text_messages/:message/" + state, c =>
                {
                    var message = FindConversation(c).Messages.FirstOrDefault(m => m.Id == c.Id("message")) ?? throw NotFound();
                    SetReceipt(message, c.Me, state, c);
                    return Json(message.Json(c.Me));
                });
            }

            On("GET", "/attachments/:id/:name", c =>
            {
                var me = c.Me;
                var message = AllMessages().FirstOrDefault(m => m.Id == c.Id() && m.Attachment != null && m.Shows(me)) ?? throw NotFound();
                return new Reply(message.Attachment.Data, message.Attachment.ContentType);
            });
            On("GET", "/v1/search_results.json", Search);
        }

        private static TextConversation FindConversation(Call c)
        {
            var me = c.Me;
            return TextConversations.FirstOrDefault(t => t.Id == c.Id() && t.Has(me)) ?? throw NotFound();
        }

        private static List<TextConversation> Favorites(Account account)
        {
            List<TextConversation> favorites;
            if (!FavoriteConversations.TryGetValue(account.Id, out favorites))
            {
                FavoriteConversations[account.Id] = favorites = new List<TextConversation>();
            }
            return favorites;
        }

        /// <summary>
        /// Adds a message (content, client_uuid, and the attached file) to the conversation, shows the conversation
        /// again to those who hid it, and pushes the message to every member's devices but the sender's connection.
        /// </summary>
        private static TextMessage AddTextMessage(TextConversation conversation, Account author, JObject sent, Upload file, Call cause)
        {
            var content = (string)sent["content"] ?? "";
            if (content.Trim() == "" && file == null)
            {
                throw Error(422, "content", 1);
            }
            var message = new TextMessage { Conversation = conversation, Author = author, Content = content, ClientUuid = (string)sent["client_uuid"], Attachment = file };
            foreach (var member in conversation.Members.Where(m => m.Id != author.Id))
            {
                message.Receipts[member.Id] = "sent";
            }
            conversation.Messages.Add(message);
            conversation.HiddenFor.Clear();
            conversation.Touch();
            foreach (var member in conversation.Members)
            {
                PushToAccount(member, "create", "TextMessage", message.Json(member, true), cause);
            }
            return message;
        }

        /// <summary>Sets the reader's receipt (delivered only after sent) and pushes the update to the sender.</summary>
        private static void SetReceipt(TextMessage message, Account reader, string state, Call cause)
        {
            string current;
            if (!message.Receipts.TryGetValue(reader.Id, out current) || current == state || current == "read")
            {
                return;
            }
            message.Receipts[reader.Id] = state;
            message.Touch();
            message.Conversation.Touch();
            PushToAccount(message.Author, "update", "TextMessage", message.Json(message.Author), cause);
        }

        /// <summary>
        /// A page of history, oldest first: ?page=n counts pages from the newest (an empty page ends it), ?before=id
        /// and ?after=id give the page next to a message, ?target_id=id the page that ends with it (the program
        /// jumps to the last message of that answer).
        /// </summary>
        public static List<T> PageOf<T>(List<T> all, Call c) where T : ChatMessage
        {
            Func<string, int> indexOf = key => all.FindIndex(m => m.Id == long.Parse(c.Query[key]));
            int start, end;
            if (c.Query["before"] != null)
            {
                end = indexOf("before");
                start = end - MessagePageSize;
            }
            else if (c.Query["after"] != null)
            {
                start = indexOf("after");
                start = start < 0 ? all.Count : start + 1;
                end = start + MessagePageSize;
            }
            else if (c.Query["target_id"] != null)
            {
                end = indexOf("target_id") + 1;
                start = end - MessagePageSize;
            }
            else
            {
                int page;
                int.TryParse(c.Query["page"], out page);
                end = all.Count - (Math.Max(page, 1) - 1) * MessagePageSize;
                start = end - MessagePageSize;
            }
            start = Math.Max(start, 0);
            end = Math.Min(end, all.Count);
            return end > start ? all.GetRange(start, end - start) : new List<T>();
        }

        private static IEnumerable<ChatMessage> AllMessages()
        {
            return TextConversations.SelectMany(t => t.Messages).Cast<ChatMessage>().Concat(ChatRooms.SelectMany(r => r.Messages));
        }

        /// <summary>
        /// query=[in:ID ][from:ID ]text&amp;page=n (0 and 1 are the first page): the caller's text and room messages
        /// that hold the text, in the conversation or room ID, from the profile ID, newest first; each hit with the
        /// messages before and after it as its context, or alone when it has no neighbour on a side.
        /// </summary>
        private static Reply Search(Call c)
        {
            var me = c.Me;
            var text = (c.Query["query"] ?? "").Trim();
            long? parent = null, from = null;
            while (true)
            {
                var token = text.Split(' ')[0];
                long id;
                if (token.StartsWith("in:") && long.TryParse(token.Substring(3), out id))
                {
                    parent = id;
                }
                else if (token.StartsWith("from:") && long.TryParse(token.Substring(5), out id))
                {
                    from = id;
                }
                else
                {
                    break;
                }
                text = text.Substring(token.Length).Trim();
            }
            if (text == "" && parent == null && from == null)
            {
                return Json(new JArray());
            }
            int page;
            int.TryParse(c.Query["page"], out page);
            var hits = AllMessages()
                .Where(m => m.Shows(me) && (parent == null || m.ParentId == parent) && (from == null || m.Author.Id == from)
                    && m.Content.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderByDescending(m => m.Id)
                .Skip((Math.Max(page, 1) - 1) * SearchPageSize).Take(SearchPageSize);
            return Json(new JArray(hits.Select(hit =>
            {
                var textMessage = hit as TextMessage;
                var room = hit as RoomMessage;
                var siblings = textMessage != null ? textMessage.Conversation.Messages.Cast<ChatMessage>().ToList() : room.Room.Messages.Cast<ChatMessage>().ToList();
                int at = siblings.IndexOf(hit);
                var context = at > 0 && at < siblings.Count - 1 ? siblings.GetRange(at - 1, 3) : new List<ChatMessage> { hit };
                return new JObject
                {
                    { "id", hit.Id },
                    { "parent_type", textMessage != null ? "TextConversation" : "ChatRoom" },
                    { "parent_id", hit.ParentId },
                    { "target_type", textMessage != null ? "TextMessage" : "ChatRoomMessage" },
                    { "target_id", hit.Id },
                    { "display_name", textMessage != null ? textMessage.Conversation.DisplayName(me) : room.Room.Name },
                    { "context", new JArray(context.Select(m => m.BaseJson())) }
                };
            })));
        }
    }
}
