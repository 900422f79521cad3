/*
 * Running-late notice for a call participation. {id} comes from Participation.Id, and Seconds is
 * mapped under seconds in both directions.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/call_participation/{id}/running_late_actions",
        RemoteType = "running_late_action",
        URLParameterBindings = new[] { "id", "Participation.Id" })]
    public class RunningLateAction : EvmevoModel
    {
        public CallParticipation Participation { get; set; }

        [DeserializeFrom("seconds"), SerializeTo("seconds")]
        public int Seconds { get; set; }
    }
}
