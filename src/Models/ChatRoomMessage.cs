/*
 * Message model under /chat_rooms/{chat_room_id}/chat_room_messages, bound to ChatRoom.Id.
 * ClientUuid and chat_room_mentions are both read and sent, while state, the room and the
 * all/present mention lists are only read. ChatRoomName has no mapping and is set on the client.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{chat_room_id}/chat_room_messages",
        RemoteType = "chat_room_message",
        URLParameterBindings = new[] { "chat_room_id", "ChatRoom.Id" })]
    public class ChatRoomMessage : AbstractMessage
    {
        [DeserializeFrom("chat_room")]
        public ChatRoom ChatRoom { get; set; }

        [DeserializeFrom("client_uuid"), SerializeTo("client_uuid")]
        public string ClientUuid { get; set; }

        [DeserializeFrom("state")]
        public MessageState State { get; set; }

        [DeserializeFrom("chat_room_mentions"), SerializeTo("chat_room_mentions")]
        public List<ChatRoomMention> ChatRoomMentions { get; set; }

        [DeserializeFrom("all_chat_room_mentions")]
        public List<AllChatRoomMention> AllChatRoomMentions { get; set; }

        [DeserializeFrom("present_chat_room_mentions")]
        public List<PresentChatRoomMention> PresentChatRoomMentions { get; set; }

        public string ChatRoomName { get; set; }
    }
}
