using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    /// <summary>
    /// Stores the settings of a chat room.
    /// </summary>
    [ResourceInfo("/chat_rooms/{chat_room_id}/settings", URLParameterBindings = new string[] { "chat_room_id", "ChatRoom.Id" }, RemoteType = "chat_room")]
    public class ChatRoomSettings : EvmevoModel
    {
        /// <summary>
        /// Gets or sets the chat room. Its Id is used to create the URL for the PUT request.
        /// </summary>
        [DeserializeFrom("/")]
        public ChatRoom ChatRoom { get; set; }
                
        // IsOpen and Name have no DeserializeFrom, so they are only sent in requests and a
        // response never fills them.
        [SerializeTo("open")]
        public bool IsOpen { get; set; }

        [SerializeTo("name")]
        public string Name { get; set; }        
    }
}
