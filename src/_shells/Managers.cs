// TEMPORARY declaration shells of missing types (area Managers): each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
using RenveDex.OnBoardingTasks;
namespace RenveDex.ApplicationManagement
{
    public static partial class MiniDump {
    }
}
namespace RenveDex.ApplicationManagement.WINAPI
{
    public partial class Dbghelp {
        public enum MINIDUMP_TYPE { MiniDumpWithDataSegs }
    }
}
namespace RenveDex.ApplicationServices
{
    public partial class RecoveryData {
    }
    public partial class RecoverySettings {
    }
    public static partial class ApplicationRestartRecoveryManager {
    }
}
namespace RenveDex.Converters
{
    public static partial class BytesToStringConverter {
    }
}
namespace RenveDex.Events
{
    public partial class AddContactToFavoriteEvent {
    }
    public partial class AppDataReceivedEvent {
    }
    public partial class CancelCreateGroupMessageEvent {
    }
    public partial class CloseContactViewEvent {
    }
    public partial class EvmevoBaseEvent {
    }
    public partial class FinishToLoadManagedContactsEvent {
    }
    public partial class IsSearchingEvent {
    }
    public partial class JoinMeetingByIdEvent {
    }
    public partial class MessageJumpEvent {
    }
    public partial class MessageSearchEvent {
    }
    public partial class NetworkDiagnosticEvent {
    }
    public partial class NetworkIsPoorEvent {
    }
    public partial class ProfileUpdateEvent {
    }
    public partial class ProxyAuthErrorEvent {
    }
    public partial class RefreshSearchMessageEvent {
    }
    public partial class RemoveContactFromFavoriteEvent {
    }
    public partial class ScrollToHomeEvent {
    }
    public partial class ScrollToOffset {
    }
    public partial class TransferFilePatchEvent {
    }
    public partial class UpdateFavoritePositionEvent {
    }
    public partial class VideoDeviceSetEvent {
    }
}
namespace RenveDex.Helpers
{
    public partial class EvmevoDispatcherThread {
    }
    public partial class NotificationObject {
    }
    public partial class TextHelper {
    }
    public static partial class AirbrakeHelper {
    }
    public static partial class CompressionHelper {
    }
    public static partial class Constants {
    }
    public static partial class ContactSupportHelper {
    }
    public static partial class CopyHelper {
    }
    public static partial class EnumHelper {
    }
    public static partial class FileHelper {
    }
    public static partial class FreeBusyHelper {
    }
    public static partial class GroupMessageNameHelper {
    }
    public static partial class NativeHelper {
        public struct FLASHWINFO {
        }
        public enum TokenElevationType { TokenElevationTypeDefault, TokenElevationTypeFull, TokenElevationTypeLimited }
    }
    public static partial class ProcessStartHelper {
    }
    public static partial class ProtectedStorageHelper {
    }
    public static partial class ProxyHelper {
        public partial class proxy_params {
        }
    }
    public static partial class RolePermissionHelper {
    }
    public static partial class StartAtLoginHelper {
    }
    public static partial class StreamHelper {
    }
}
namespace RenveDex.Managers
{
    public partial class Juggernaut {
        public enum JuggernautConnectionState { connected, reconnecting }
    }
    public static partial class Net {
    }
}
namespace RenveDex.OnBoardingTasks
{
    public interface IOnboardingTask { }
}
namespace RenveDex.OnboardingTasks
{
    public partial class GetEvmevoMobileTask : IOnboardingTask {
    }
    public partial class SuggestedContactsTask : IOnboardingTask {
    }
}
namespace RenveDex.Services
{
    public static partial class TextConversationService {
    }
}
