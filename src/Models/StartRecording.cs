/*
 * Request model for a call's start_recording action, where {call_id} comes from Call.Id.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{call_id}/start_recording", URLParameterBindings = new[] { "call_id", "Call.Id" })]
    public class StartRecording : EvmevoModel
    {
        public Call Call { get; set; }
    }
}
