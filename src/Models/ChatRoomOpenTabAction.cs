/*
 * Tells the server a chat room's tab was opened by posting to /chat_rooms/{room_id}/open_tab with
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
    [ResourceInfo("/chat_rooms/{room_id}/open_tab",
        RemoteType = "chat_room",
        URLParameterBindings = new[] { "room_id", "ChatRoom.Id" })]
    public class ChatRoomOpenTabAction : EvmevoModel
    {
        public ChatRoomOpenTabAction() { }

        public ChatRoomOpenTabAction(ChatRoom room)
        {
            this.ChatRoom = room;
        }

        [DeserializeFrom("/")]
        public ChatRoom ChatRoom { get; set; }

        public void Do(Action ok = null)
        {
            EvmevoRepository<ChatRoomOpenTabAction>.Instance.Create(this,
                x =>
                {
                    LogManager.Instance.LogInfo(string.Format("Sent open tab info for chat room {0}", ChatRoom.Id));
                    if (ok != null)
                    {
                        ok();
                    }
                },
                err =>
                {
                    LogManager.Instance.LogError("Error sending open tab info..." + err.Message);
                }, true);
        }
    }
}
