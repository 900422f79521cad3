namespace RenveDex.Models.Repositories
{
    /// <summary>
    /// Error codes the client reports itself when an anonymous session cannot join its meeting.
    /// </summary>
    public static class EvmevoErrorCode
    {
        /// <summary>
        /// -1 keeps UnknownError apart from the join codes 10001 to 10003.
        /// </summary>
        public const int UnknownError = -1;
        public const int MeetingNotStarted = 10001;
        public const int MeetingHasEnded = 10002;
        public const int Pin_In_Use = 10003;
    }
}
