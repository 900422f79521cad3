/*
 * Event payload carrying one received chat room mention to subscribers.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class IncomingMentionEvent
    {
        public ChatRoomMention ReceivedMention { get; set; }
    }
}
