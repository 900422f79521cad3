/*
 * Meeting settings resource, where {meeting_id} comes from Meeting.Id and Meeting is read from the
 * "/" path. The three disable flags are serialized under their snake_case keys.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/meetings/{meeting_id}/settings", RemoteType = "settings", URLParameterBindings = new[] { "meeting_id", "Meeting.Id" })]
    public class MeetingSettings : EvmevoModel
    {
        [DeserializeFrom("/")]
        public Meeting Meeting { get; set; }

        [SerializeTo("disable_attendee_unmute")]
        public bool DisableAttendeeUnmute { get; set; }

        [SerializeTo("disable_record_meeting")]
        public bool DisableRecordMeeting { get; set; }

        [SerializeTo("disable_remote_mute")]
        public bool DisableRemoteMute { get; set; }
    }
}
