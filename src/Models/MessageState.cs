/*
 * Explicit values 0 to 5 keep each message state's number fixed even if entries move.
 */
namespace RenveDex.Models
{
    public enum MessageState
    {
        Unknown = 0,
        Sending = 1,
        Sent = 2,
        Delivered = 3,
        Read = 4,
        Error = 5
    }
}
