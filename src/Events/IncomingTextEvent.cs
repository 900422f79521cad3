/*
 * Event carrying a received text message and a flag saying whether it is new.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class IncomingTextEvent : EvmevoBaseEvent
    {
        public TextMessage ReceivedMessage { get; set; }

        public bool IsNew { get; set; }
    }
}
