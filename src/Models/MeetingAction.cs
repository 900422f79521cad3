/*
 * Names meeting actions; end is the only one, at value 0.
 */
namespace RenveDex.Models
{
    public enum MeetingAction
    {
        end
    }
}
