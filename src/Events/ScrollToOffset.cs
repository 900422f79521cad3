namespace RenveDex.Events
{
    /// <summary>
    /// Carries only the UniqueId string that identifies the scroll target.
    /// </summary>
    public class ScrollToOffset : EvmevoBaseEvent
    {
        public string UniqueId { get; set; }
    }
}
