/*
 * Request model addressing /meetings/{id}/{action}: the id segment comes from Meeting.Id and the
 * action segment from Action. The two-argument constructor fills both at once.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/meetings/{id}/{action}", URLParameterBindings = new[] { "id", "Meeting.Id", "action", "Action" })]
    public class EndCallAction : EvmevoModel
    {
        public EndCallAction() { }

        public EndCallAction(Meeting meeting, MeetingAction action)
        {
            this.Meeting = meeting;
            this.Action = action;
        }

        public Meeting Meeting { get; set; }

        public MeetingAction Action { get; set; }
    }
}
