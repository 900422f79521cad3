using RenveDex.Models;

namespace RenveDex.Events
{
    /// <summary>
    /// Unlike the other events here, this one does not derive from EvmevoBaseEvent. Its message is
    /// fixed at construction.
    /// </summary>
    public class ShowMessageInAppWindowEvent
    {
        public ShowMessageInAppWindowEvent(TextMessage message)
        {
            TextMessage = message;
        }

        public TextMessage TextMessage { get; private set; }
    }

    /// <summary>
    /// Defines an event notify the program must be forced to close now.
    /// </summary>
    public class ForceShudownEvent : EvmevoBaseEvent {}

    /// <summary>
    /// Defines an event notify need to start view desktop.
    /// </summary>
    public class StartViewScreenEvent : EvmevoBaseEvent {}

    /// <summary>
    /// Internal, so only this assembly can send or handle it.
    /// </summary>
    internal class StopScreenSessionReceiverEvent : EvmevoBaseEvent
    {
        public string Sender { get; set; }
    }

    public class SystemLockedEvent : EvmevoBaseEvent
    {
        public bool Locked { get; set; }
    }

    public class SystemIdleEvent : EvmevoBaseEvent
    {
        public bool Idle { get; set; }

        public int Seconds { get; set; }
    }

    public class LogoutAppEvent : EvmevoBaseEvent
    {
    }

    public class UnreadCountEvent : EvmevoBaseEvent
    {
        public int TotalUnreadCount { get; set; }
    }

    public class ViewMeetingChatEvent : EvmevoBaseEvent
    {
    }
}
