namespace RenveDex.Audio
{
    public interface IAudioReachability
    {
        /// <summary>
        /// mode is the transport whose reachability of host is tested.
        /// </summary>
        bool ReachabilityForHost(string host, AudioClient.XtlTransportMode mode);
    }
}
