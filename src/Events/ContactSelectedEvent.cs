/*
 * Event carrying the profile that was selected as the receiver.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class ContactSelectedEvent: EvmevoBaseEvent
    {
        public Profile Receiver { get; set; }
    }
}
