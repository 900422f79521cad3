// TEMPORARY declaration shells of missing types (area Views): each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
using RenveDex.OnBoardingTasks;
namespace RenveDex.Views
{
    public partial class About : System.Windows.Window { }
    public partial class AudioAndVideoSettingsView : System.Windows.Window { }
    public partial class CallFeedbackView : System.Windows.Window { }
    public partial class ContactCustomerCareView : System.Windows.Window { }
    public partial class ContactSelectView : System.Windows.Window { }
    public partial class ContactView : System.Windows.Window { }
    public partial class ContactsSelectorView : System.Windows.Window { }
    public partial class CreateRoomView : System.Windows.Window { }
    public partial class EditMembersView : System.Windows.Window { }
    public partial class EditRoomView : System.Windows.Window { }
    public partial class EnableMeetAtEvmevoComView : System.Windows.Window { }
    public partial class FeedbackView : System.Windows.Window { }
    public partial class GetEvmevoMobileView : System.Windows.Window { }
    public partial class InviteView : System.Windows.Window { }
    public partial class JoinMeetingView : System.Windows.Window { }
    public partial class LoginWindow : System.Windows.Window { }
    public partial class MeetingInfoView : System.Windows.Window { }
    public partial class MeetingWindowView : System.Windows.Window { }
    public partial class NetworkDiagnosticView : System.Windows.Window { }
    public partial class PasswordRequiredView : System.Windows.Window { }
    public partial class PresenterControlsView : System.Windows.Window { }
    public partial class RoomsPickerView : System.Windows.Window { }
    public partial class SaveAttachmentView : System.Windows.Window { }
    public partial class ScheduleDialogView : System.Windows.Window { }
    public partial class ScheduleMeetingView : System.Windows.Window { }
    public partial class ScreenClientView : System.Windows.Window { }
    public partial class ScreenSharePausedView : System.Windows.Window { }
    public partial class SearchView : System.Windows.Window { }
    public partial class SettingsView : System.Windows.Window { }
    public partial class SignInWithPingIdentityView : System.Windows.Window { }
    public partial class StartNewMeetingView : System.Windows.Window { }
    public partial class SuggestedContacts : System.Windows.Window { }
    public partial class UpdatePersonalizedLinkView : System.Windows.Window { }
    public partial class VideoClientView : System.Windows.Controls.UserControl { }
    public partial class VideoSideBarView : System.Windows.Window { }
    public partial class WindowsImageViewer : System.Windows.Window { }
}
namespace RenveDex.Controls
{
    public partial class AudioReconnect : System.Windows.Window { }
    public partial class EvmevoCustomDialog : System.Windows.Window { }
    public partial class MutedBanner : System.Windows.Controls.UserControl { }
    public partial class ScreenPresenterSwitchNotification : System.Windows.Window { }
    public static partial class ConversationRichTextBox { }
    public static partial class PanAndZoomBorder { }
}
namespace RenveDex.Notifications
{
    public partial class IncomingCallPopup : System.Windows.Window { }
    public partial class IncomingGroupCallPopup : System.Windows.Window { }
    public partial class OutgoingCallPopup : System.Windows.Window { }
}
