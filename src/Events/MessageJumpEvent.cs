namespace RenveDex.Events
{
    public class MessageJumpEvent : EvmevoBaseEvent
    {
        /// <summary>
        /// Nullable, so the event can be sent without a message id.
        /// </summary>
        public long? MessageId { get; set; }
    }
}
