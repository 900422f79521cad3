namespace RenveDex.Audio
{
    public enum ConnectionEvent
    {
        /// <summary>
        /// Numbering starts at 1, so default(ConnectionEvent), which is 0, matches no member.
        /// </summary>
        RECONNECT_START = 1,
        RECONNECT_OK,
        RECONNECT_FAILED,
        RECONNECT_CANCELLED,
        CONNECTION_FAILURE,
        SERVER_HUNGUP,
        SERVER_HUNGUP_CALL_FULL,
        SERVER_HUNGUP_DISCONNECT_AUDIO,
        SERVER_HUNGUP_OTHER_DEVICE,
        START_AUDIO,
        PROXY_AUTH_ERROR
    }
}
