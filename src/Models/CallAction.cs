/*
 * Names the call-level actions; mute_others is the only one.
 */
namespace RenveDex.Models
{
    public enum CallAction
    {
        mute_others
    }
}
