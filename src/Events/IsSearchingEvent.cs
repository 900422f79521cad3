namespace RenveDex.Events
{
    /// <summary>
    /// No payload; sending it is the signal, nothing else travels.
    /// </summary>
    public class IsSearchingEvent : EvmevoBaseEvent
    {
    }
}
