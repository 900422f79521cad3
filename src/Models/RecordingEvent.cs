/*
 * Describes a recording action on a call as read from the server: which action, on which call, by
 * whom and when. Both ids are nullable, so either may be missing.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    [ResourceInfo("/send_recording", RemoteType = "recording_event")]
    public class RecordingEvent : EvmevoModel
    {
        [DeserializeFrom("call_id")]
        public long? CallId { get; set; }

        [DeserializeFrom("action")]
        public RecordingActions Action { get; set; }

        [DeserializeFrom("performed_by_id")]
        public long? PerformedBy { get; set; }

        [DeserializeFrom("performed_at")]
        public DateTime PerformedAt { get; set; }
    }
}
