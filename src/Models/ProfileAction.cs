/*
 * Names profile actions; enable_scheduled_meetings is the only one.
 */
namespace RenveDex.Models
{
    public enum ProfileAction
    {
        enable_scheduled_meetings
    }
}
