/*
 * Holder whose ThreadInfo is read from the thread_info key.
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class TextConversationThread : EvmevoModel
    {
        [DeserializeFrom("thread_info")]
        public ThreadInfo ThreadInfo { get; set; }
    }
}
