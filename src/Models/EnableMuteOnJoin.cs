/*
 * Request model for a call's enable_mute_on_join action, where {call_id} comes from Call.Id.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{call_id}/enable_mute_on_join", URLParameterBindings = new[] { "call_id", "Call.Id" })]
    public class EnableMuteOnJoin : EvmevoModel
    {
        public Call Call { get; set; }
    }
}
