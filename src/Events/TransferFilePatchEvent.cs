namespace RenveDex.Events
{
    /// <summary>
    /// Carries the path of the file to transfer as a string.
    /// </summary>
    public class TransferFilePatchEvent : EvmevoBaseEvent
    {
        public string FilePath { get; set; }
    }
}
