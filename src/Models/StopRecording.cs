/*
 * Request model for a call's stop_recording action, where {call_id} comes from Call.Id.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{call_id}/stop_recording", URLParameterBindings = new[] { "call_id", "Call.Id" })]
    public class StopRecording : EvmevoModel
    {
        public Call Call { get; set; }
    }
}
