/*
 * Thread details whose nullable ThreadId is read from thread_id.
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class ThreadInfo : EvmevoModel
    {
        [DeserializeFrom("thread_id")]
        public long? ThreadId { get; set; }
    }
}
