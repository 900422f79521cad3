/*
 * Lists a participant's possible call states, from invited and present to hung_up, dropped and
 * declined.
 */
namespace RenveDex.Models
{
    public enum CallParticipationStatus
    {
        present,
        checked_in,
        invited,
        hung_up,
        dropped,
        running_late,
        declined,
        inactive,
        active
    }
}
