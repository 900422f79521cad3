/*
 * Data-less event; its type alone signals saving active rooms.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class SaveActiveRoomsEvent : EvmevoBaseEvent
    {
    }
}
