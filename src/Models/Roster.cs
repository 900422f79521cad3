/*
 * A call roster as read from the server: the participant entries, a count taken from
 * "inactive_present_count", and a revision that stays null when absent.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using RenveDex.Models.Repositories;
using RenveDex.Managers;

namespace RenveDex.Models
{
    public class Roster : EvmevoModel
    {
        [DeserializeFrom("inactive_present_count")]
        public int PresentCount { get; set; }

        [DeserializeFrom("participants")]
        public List<RosterParticipation> Participations { get; set; }

        [DeserializeFrom("revision")]
        public int? Revision { get; set; }
    }
}
