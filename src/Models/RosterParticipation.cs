/*
 * A CallParticipation read from a roster entry. The base Profile getter builds a Profile from
 * ProfileId, FullName and CanBeMessaged, and HasEmailonServer uses HasEmail.
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class RosterParticipation : CallParticipation
    {
        [DeserializeFrom("participant_id")]
        public long? ProfileId { get; set; }

        [DeserializeFrom("participant_type")]
        public string ParticipantType { get; set; }

        [DeserializeFrom("full_name")]
        public string FullName { get; set; }

        [DeserializeFrom("email?")]
        public bool? HasEmail { get; set; }

        [DeserializeFrom("messaging?")]
        public bool? CanBeMessaged { get; set; }
    }
}
