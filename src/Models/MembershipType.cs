/*
 * Says whether a membership belongs to a conference bridge caller or a profile.
 */
namespace RenveDex.Models
{
    public enum MembershipType
    {
        ConferenceBridgeCaller,
        Profile
    }
}
