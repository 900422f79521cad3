/*
 * Marks a chat room read by handing itself to the generic repository's Create, then logs success
 * or logs and shows an error. Its ResourceInfo binds {room_id} to ChatRoom.Id, and
 * ExpandParameterBindings throws on that path when ChatRoom is null.
 */
using System;
using RenveDex.Models.Repositories;
using RenveDex.Models.Attributes;
using RenveDex.Managers;

namespace RenveDex.Models {
  [ResourceInfo("/chat_rooms/{room_id}/read",
      RemoteType = "chat_room",
      URLParameterBindings = new String[] { "room_id", "ChatRoom.Id" })]
  public class ChatRoomReadAction : EvmevoModel {

    public ChatRoomReadAction() { }

    public ChatRoomReadAction(ChatRoom room) {
      this.ChatRoom = room;
    }

    public ChatRoom ChatRoom {
      get;
      set;
    }    

    public void Do(Action ok = null) {
      EvmevoRepository<ChatRoomReadAction>.Instance.Create(
        this,
        (ChatRoomReadAction x) => {
          // Id is the action's own inherited Id, not ChatRoom.Id.
          LogManager.Instance.LogInfo(String.Format("Mark chat room {0} read successfully", Id));
          if (ok != null)
            ok();
        },
        (IEvmevoRepositoryError err) => {
          LogManager.Instance.LogError("Error marking chat room read..." + err.Message);
          err.ShowGeneralError(true);
        },
        true);
    }
  }
}
