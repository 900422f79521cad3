/*
 * Answers, for one URL at a time, whether it is reachable.
 */
namespace RenveDex.Screen
{
    public interface IScreenReachability
    {
        bool ReachabilityForUrl(string url);
    }
}
