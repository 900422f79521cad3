namespace RenveDex.Events
{
    public class JoinMeetingByIdEvent : EvmevoBaseEvent
    {
        /// <summary>
        /// Nullable, so handlers must check HasValue before using the id.
        /// </summary>
        public long? MeetingId { get; set; }
    }
}
