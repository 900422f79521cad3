/*
 * Actions a participant can take: decline, hung_up or mute, numbered 0 to 2.
 */
namespace RenveDex.Models
{
    public enum ParticipationAction
    {
        decline,
        hung_up,
        mute
    }
}
