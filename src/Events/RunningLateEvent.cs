/*
 * Event carrying a meeting and the running-late delay in seconds.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class RunningLateEvent : EvmevoBaseEvent
    {
        public Meeting Meeting { get; set; }

        public int RunningLateSeconds { get; set; }
    }
}
