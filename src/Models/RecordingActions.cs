/*
 * STARTED is 1 and STOPPED is 2, so the default value 0 names neither.
 */
namespace RenveDex.Models
{
    public enum RecordingActions
    {
        STARTED = 1, STOPPED = 2
    }
}
