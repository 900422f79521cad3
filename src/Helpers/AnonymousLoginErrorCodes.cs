/*
 * Groups named integer codes for anonymous login errors; UnknownError is -1, while the rest are
 * positive.
 */
namespace RenveDex.Helpers
{
    public static class AnonymousLoginErrorCodes
    {
        public const int UnknownError = -1;
        public const int MeetingNotStarted = 10001;
        public const int MeetingEnded = 10002;
        public const int PinInUse = 10003;
        public const int PinNotStarted = 6001;
    }
}
