/*
 * A Meeting subtype for upcoming meetings that adds the scheduled start, the actual start and the
 * attendance. Both times are nullable, so a missing value stays null.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;

namespace RenveDex.Models
{
    [ResourceInfo("/upcoming_meetings", RemoteType = "upcoming_meetings")]
    public class UpComingMeetings: Meeting
    {
        [DeserializeFrom("start_at")]
        public DateTime? StartAt { get; set; }

        [DeserializeFrom("started_at")]
        public DateTime? StartedAt { get; set; }

        [DeserializeFrom("attendance")]
        public Attendance Attendance { get; set; }
    }
}
