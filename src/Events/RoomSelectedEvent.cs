/*
 * Event carrying the chat room that was selected.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class RoomSelectedEvent : EvmevoBaseEvent
    {
        public ChatRoom Room { get; set; }
    }
}
