/*
 * Presence change for one profile, read from the wire. presence_dot maps onto
 * Profile.AvailabilityEnum, and free_at and busy_at are nullable, so either can be without a
 * value.
 */
using System;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class ProfilePresenceUpdate : EvmevoModel
    {
        [DeserializeFrom("profile_id")]
        public long ProfileId { get; set; }

        [DeserializeFrom("presence_dot")]
        public Profile.AvailabilityEnum PresenceStatus { get; set; }

        [DeserializeFrom("free_at")]
        public DateTime? FreeAt { get; set; }

        [DeserializeFrom("busy_at")]
        public DateTime? BusyAt { get; set; }
    }
}
