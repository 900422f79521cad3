/*
 * Data-less event; its type alone signals the Juggernaut disconnection.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class JuggernautDisconnectedEvent : EvmevoBaseEvent
    {
    }
}
