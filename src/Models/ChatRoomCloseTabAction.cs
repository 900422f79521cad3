/*
 * Tells the server a chat room's tab was closed by posting to /chat_rooms/{room_id}/close_tab with
 * the room's id. Do logs success and then calls ok. A failure is only logged, so ok never runs and
 * the caller is not told. ChatRoom must be set before Do, since the URL and the log use its Id.
 */
using System;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{room_id}/close_tab",
        RemoteType = "chat_room",
        URLParameterBindings = new[] { "room_id", "ChatRoom.Id" })]
    public class ChatRoomCloseTabAction : EvmevoModel
    {
        public ChatRoomCloseTabAction() { }

        public ChatRoomCloseTabAction(ChatRoom room)
        {
            this.ChatRoom = room;
        }

        [DeserializeFrom("/")]
        public ChatRoom ChatRoom { get; set; }

        public void Do(Action ok = null)
        {
            EvmevoRepository<ChatRoomCloseTabAction>.Instance.Create(this,
                x =>
                {
                    LogManager.Instance.LogInfo(string.Format("Sent close tab info for chat room {0}", ChatRoom.Id));
                    if (ok != null)
                    {
                        ok();
                    }
                },
                err =>
                {
                    LogManager.Instance.LogError("Error sending close tab info..." + err.Message);
                }, true);
        }
    }
}
