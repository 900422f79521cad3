/*
 * Request to /calls/{call_id}/remove_speakers, with call_id filled from Call.Id and
 * participation_ids listing the participations to remove.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{call_id}/remove_speakers", URLParameterBindings = new[] { "call_id", "Call.Id" })]
    public class CallRemoveSpeakers : EvmevoModel
    {
        public Call Call { get; set; }

        [SerializeTo("participation_ids")]
        public List<long?> ParticipationIds { get; set; }
    }
}
