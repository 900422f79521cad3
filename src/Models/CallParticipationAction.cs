/*
 * Request to /call_participation/{id}/{action}, with id from CallParticipation.Id and action from
 * Action, such as ParticipationAction.decline in Call.SendDeclineToServer. The parameterless
 * constructor leaves both unset.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/call_participation/{id}/{action}", URLParameterBindings = new[] { "id", "CallParticipation.Id", "action", "Action" })]
    public class CallParticipationAction : EvmevoModel
    {
        public CallParticipationAction() { }

        public CallParticipationAction(CallParticipation participation, ParticipationAction action)
        {
            this.CallParticipation = participation;
            this.Action = action;
        }

        [DeserializeFrom("/")]
        public CallParticipation CallParticipation { get; set; }

        public ParticipationAction Action { get; set; }
    }
}
