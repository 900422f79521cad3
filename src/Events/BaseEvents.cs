/*
 * Message classes passed between parts of the app. Most derive from EvmevoBaseEvent, and many
 * carry no data at all: their type alone is the signal. A few carry a payload: a login session
 * with a quit flag, a network flag, a dev flag, a member count pair, or the element that finished
 * filtering.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    #region Anonymous Events
    /// <summary>
    /// Carries the anonymous session together with a flag that says whether the app should quit
    /// once the call is left.
    /// </summary>
    public class AnonymousLoginEvent : EvmevoBaseEvent
    {
        public AnonymousSession AnonymousSession { get; set; }
        // flag to indicate whether need to quit the app after leaving the call.
        public bool NeedQuitAppAfterLeaveCall { get; set; }
    }
    #endregion

    #region ApplicationDeactivatedEvent
    public class ApplicationDeactivatedEvent : EvmevoBaseEvent
    {
    }
    #endregion

    #region FilterCompletedEvent
    /// <summary>
    /// This is the only class here that does not derive from EvmevoBaseEvent. Its payload is the
    /// object the filter ran on, set once in the constructor.
    /// </summary>
    public class FilterCompletedEvent
    {
        public FilterCompletedEvent(System.Windows.DependencyObject obj)
        {
            this.AssociatedObject = obj;
        }

        public System.Windows.DependencyObject AssociatedObject { get; private set; }
    }
    #endregion
    
    #region LeaveCallByPinEvent
    public class LeaveCallByPinEvent : EvmevoBaseEvent
    {
    }
    #endregion

    #region JuggernautReconnectingEvent
    public class JuggernautReconnectingEvent : EvmevoBaseEvent
    { }
    #endregion

    #region NetworkAvailabilityChangedEvent
    /// <summary>
    /// IsAvailable can only be set through the constructor, so each instance reports one fixed
    /// state.
    /// </summary>
    public class NetworkAvailabilityChangedEvent : EvmevoBaseEvent
    {
        public NetworkAvailabilityChangedEvent(bool isAvailable)
        {
            this.IsAvailable = isAvailable;
        }

        public bool IsAvailable { get; private set; }
    }
    #endregion

    #region OnboardingTaskEvent
    public class OnboardingTaskEvent : EvmevoBaseEvent
    {
        public bool IsDevEvent { get; set; }
    }
    #endregion

    #region PollJoinableMeetingsEvent
    public class PollJoinableMeetingsEvent : EvmevoBaseEvent
    {
    }
    #endregion

    #region RefreshGroupMessageEvent
    public class RefreshGroupMessageEvent : EvmevoBaseEvent
    {
    }
    #endregion

    #region RemoteControlEndEvent
    public class RemoteControlEndEvent : EvmevoBaseEvent
    {
    }
    #endregion

    #region RemoteControlStartEvent
    public class RemoteControlStartEvent : EvmevoBaseEvent
    {
    }
    #endregion

    #region MemberCountChangedEvent
    /// <summary>
    /// Carries the count before and after a change. For example, OldValue 3 and NewValue 4 mean one
    /// member was added.
    /// </summary>
    public class MemberCountChangedEvent : EvmevoBaseEvent
    {
        public int OldValue { get; set; }
        public int NewValue { get; set; }
    }
    #endregion
}
