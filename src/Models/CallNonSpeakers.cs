/*
 * Resource under /calls/{call_id}/non_speakers, with call_id taken from Call.Id. Each entry reads
 * its profile from the response.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{call_id}/non_speakers", URLParameterBindings = new[] { "call_id", "Call.Id" })]
    public class CallNonSpeakers : EvmevoModel
    {
        public Call Call { get; set; }

        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }
    }
}
