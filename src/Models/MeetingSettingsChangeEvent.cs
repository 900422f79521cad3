/*
 * Describes a settings change for one meeting: its klass, the meeting's numeric id, and three
 * disable flags matching those on Meeting, read from under settings.
 */
#region

using RenveDex.Models.Serialization;

#endregion

namespace RenveDex.Models
{
    class MeetingSettingsChangeEvent : EvmevoModel
    {
        [DeserializeFrom("klass")]
        public string Class { get; set; }

        [DeserializeFrom("meeting_id")]
        public int MeetingID { get; set; }

        [DeserializeFrom("settings/disable_attendee_unmute")]
        public bool DisableAttendeeUnmute { get; set; }

        [DeserializeFrom("settings/disable_record_meeting")]
        public bool DisableRecordMeeting { get; set; }

        [DeserializeFrom("settings/disable_remote_mute")]
        public bool DisableRemoteMute { get; set; }
    }
}
