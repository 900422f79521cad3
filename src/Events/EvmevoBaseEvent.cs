namespace RenveDex.Events
{
    /// <summary>
    /// Common base for the app's events; it carries no data or behaviour.
    /// </summary>
    public class EvmevoBaseEvent
    {
    }
}
