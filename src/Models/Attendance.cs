/*
 * Holds one attendee's entry in a meeting: which profile it is, whether the bridge may be locked,
 * and the preferred dial-in number and passcode.
 */
#region

using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

#endregion

namespace RenveDex.Models
{
    public class Attendance : EvmevoModel
    {
        [DeserializeFrom("attendance_id")]
        public long AttendanceId { get; set; }

        [DeserializeFrom("bridge_lockable?")]
        public bool IsBridgeLockable { get; set; }

        [DeserializeFrom("profile_id")]
        public long ProfileId { get; set; }

        [DeserializeFrom("preferred_dialin")]
        public string PreferredDialin { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }

        /// <summary>
        /// Looks up the attendee in meeting.Attendees whose Id equals ProfileId, returning null
        /// when none matches; that list must already be loaded.
        /// </summary>
        public Profile GetProfile(Meeting meeting)
        {
            return meeting.Attendees.Find(x => x.Id == ProfileId);
        }
    }
}
