/*
 * Request model posted under a meeting's attendances route: the meeting_id placeholder is bound to
 * Meeting.Id, and Profile is written as profile_id from its Id.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/meetings/{meeting_id}/attendances",
        RemoteType = "attendance",
        URLParameterBindings = new[] { "meeting_id", "Meeting.Id" })]
    public class MeetingAddCallerAction : EvmevoModel
    {
        public Meeting Meeting { get; set; }

        [SerializeRefPropertyTo("Id", "profile_id")]
        public Profile Profile { get; set; }
    }
}
