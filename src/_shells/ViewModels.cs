// TEMPORARY declaration shells of missing types (area ViewModels): each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
using RenveDex.OnBoardingTasks;
namespace RenveDex.Notifications
{
    public interface ICallNotificationViewModel { }
    public partial class IncomingCallViewModel {
    }
}
namespace RenveDex.ViewModels
{
    public enum DialogType { Call, InviteOthers, Message, Room }
    public enum PasswordRequiredTypeEnum { Quit, SignOut, ViewSettings }
    public partial class NEOverlayVewModel {
    }
    public partial class WindowsImageViewerViewModel : BaseViewModel {
    }
    public static partial class MainViewModel {
    }
}
