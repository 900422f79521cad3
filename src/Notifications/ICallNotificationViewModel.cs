/*
 * Contract for call notification view models that exposes their Meeting.
 */
using RenveDex.Models;

namespace RenveDex.Notifications {
    public interface ICallNotificationViewModel {
        Meeting Meeting { get; set; }
    }
}
