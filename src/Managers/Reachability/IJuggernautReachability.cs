/*
 * Checks whether a Juggernaut host can be reached and returns a JuggernautResult.
 */
namespace RenveDex.Managers.Reachability
{
    public interface IJuggernautReachability
    {
        JuggernautResult ReachabilityForUrl(string host);
    }
}
