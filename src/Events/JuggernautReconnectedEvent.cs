/*
 * Data-less event; its type alone signals the Juggernaut reconnection.
 */
namespace RenveDex.Events
{
    public class JuggernautReconnectedEvent : EvmevoBaseEvent
    {
    }
}
