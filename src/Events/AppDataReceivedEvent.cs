namespace RenveDex.Events
{
    /// <summary>
    /// No payload; subscribers react to the event type alone.
    /// </summary>
    public class AppDataReceivedEvent : EvmevoBaseEvent
    {
    }
}
