namespace RenveDex.Audio
{
    /// <summary>
    /// Values follow declaration order from 0, so AudioCueSign_on is 0 and AudioCueReconnectFailed
    /// is 8.
    /// </summary>
    public enum AudioCue
    {
        AudioCueSign_on,
        AudioCueFirstCaller,
        AudioCueFirstCaller1,
        AudioCueOthersJoined,
        AudioCueOthersLeft,
        AudioCueRemoteMuted,
        AudioCueReconnecting,
        AudioCueReconnected,
        AudioCueReconnectFailed
    }
}
