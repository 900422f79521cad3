namespace RenveDex.Events
{
    /// <summary>
    /// No payload; the event type itself is the whole message.
    /// </summary>
    public class ScrollToHomeEvent : EvmevoBaseEvent
    {
    }
}
