// TEMPORARY declaration shells of missing types (area Models): each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
using RenveDex.OnBoardingTasks;
namespace RenveDex.Models
{
    public partial class AdHocMeeting {
    }
    public partial class Call : EvmevoModel {
    }
    public partial class CallAddSpeakers : EvmevoModel {
    }
    public partial class CallNonSpeakers : EvmevoModel {
    }
    public partial class CallParticipationAction : EvmevoModel {
    }
    public partial class CallRemoveSpeakers : EvmevoModel {
    }
    public partial class ChatRoom : EvmevoModel {
    }
    public partial class ChatRoomCloseTabAction {
    }
    public partial class ChatRoomMessage : AbstractMessage {
    }
    public partial class ChatRoomOpenTabAction : EvmevoModel {
    }
    public partial class Contact : EvmevoModel {
    }
    public partial class DialIn : EvmevoModel {
    }
    public partial class DisableMuteOnJoin : EvmevoModel {
    }
    public partial class EnableMuteOnJoin : EvmevoModel {
    }
    public partial class EndCallAction : EvmevoModel {
    }
    public partial class InviteToRoom : EvmevoModel {
    }
    public partial class JoinableMeetings {
    }
    public partial class MatchedContact {
    }
    public partial class MeetingSettings : EvmevoModel {
    }
    public partial class MessageChatRoomResults : ChatRoomMessage {
    }
    public partial class MessageResult {
    }
    public partial class MessageSearchConversationAfter : TextMessage {
    }
    public partial class MessageSearchConversationBefore : TextMessage {
    }
    public partial class MessageSearchRoomAfter : ChatRoomMessage {
    }
    public partial class MessageSearchRoomBefore : ChatRoomMessage {
    }
    public partial class MessageSearchesCollections {
    }
    public partial class MessageTextConversationResults : TextMessage {
    }
    public partial class OpenChatRoom : EvmevoModel {
    }
    public partial class PasscodeReminder {
    }
    public partial class PaywallSettings {
    }
    public partial class ProfileAvailabilitiy {
    }
    public partial class ProfilePermissions {
    }
    public partial class ProfilePresenceUpdate {
    }
    public partial class ProfileSettingsUpdate {
    }
    public partial class RecentTextConversation : EvmevoModel {
    }
    public partial class RegisteredContact : EvmevoModel {
    }
    public partial class RunningLateAction {
    }
    public partial class StartRecording : EvmevoModel {
    }
    public partial class StopRecording : EvmevoModel {
    }
    public partial class TextConversation : EvmevoModel {
    }
    public partial class TextMessage : AbstractMessage {
    }
}
namespace RenveDex.Models.Repositories
{
    public interface IEvmevoRepository<T> { }
    public interface IEvmevoRepositoryError { }
    public static partial class EvmevoErrorCode {
    }
}
namespace RenveDex.Models.Serialization
{
    public interface IEvmevoJsonSerializationAdapter { }
    public interface IEvmevoSerialization { }
}
