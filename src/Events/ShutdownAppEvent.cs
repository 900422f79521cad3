/*
 * Message with no data; its type alone requests application shutdown.
 */
using RenveDex.Events;

namespace RenveDex.Events {
    public class ShutdownAppEvent : EvmevoBaseEvent {
    }
}
