// TEMPORARY declaration shells of missing types (area Media): each is replaced by the real type, and this file then goes.
using RenveDex.Models;
using RenveDex.ViewModels;
using RenveDex.OnBoardingTasks;
namespace RenveDex.Audio
{
    public delegate void AudioClientLogCallback();
    public delegate void Destroy();
    public delegate void DeviceDetroy();
    public delegate void DeviceFlags();
    public delegate void DeviceId();
    public delegate void DeviceName();
    public enum AudioCue { AudioCueFirstCaller, AudioCueFirstCaller1, AudioCueOthersJoined, AudioCueOthersLeft, AudioCueReconnectFailed, AudioCueReconnected, AudioCueReconnecting, AudioCueRemoteMuted, AudioCueSign_on }
    public enum ConnectionEvent { CONNECTION_FAILURE, PROXY_AUTH_ERROR, RECONNECT_CANCELLED, RECONNECT_FAILED, RECONNECT_OK, RECONNECT_START, SERVER_HUNGUP, SERVER_HUNGUP_CALL_FULL, SERVER_HUNGUP_DISCONNECT_AUDIO, SERVER_HUNGUP_OTHER_DEVICE, START_AUDIO }
    public interface IAudioReachability { }
    public interface IAudioSession { }
    public partial class AudioSessionInfo {
    }
}
namespace RenveDex.Behaviors
{
    public partial class ScreenWindowBehavior {
        public enum ScreenWindowBehaviorEvent { EventWindowClosing, EventWindowResized }
    }
}
namespace RenveDex.Screen
{
    public delegate void RemoteControlAddParticipant();
    public delegate void RemoteControlBeginSession();
    public delegate void RemoteControlEventCallback();
    public delegate void RemoteControlHostDisplayDialog();
    public delegate void RemoteControlHostDisplayDialogCallback();
    public delegate void RemoteControlJoinRequestCallback();
    public delegate void RemoteControlRemoveParticipant();
    public delegate void RemoteControlRenderParticipantEvent();
    public delegate void RemoteControlSessionEnded();
    public delegate void ScreenClientCallback();
    public delegate void ScreenClientLogCallback();
    public delegate void SelectionCallback();
    public enum ScreenClientState { SCREEN_CLIENT_STATE_CLOSE, SCREEN_CLIENT_STATE_FAIL, SCREEN_CLIENT_STATE_OPEN, SCREEN_CLIENT_STATE_PRESENTER_END, SCREEN_CLIENT_STATE_PRESENTER_START, SCREEN_CLIENT_STATE_PRESENTER_SWITCH, SCREEN_CLIENT_STATE_PROXY_AUTH_FAIL, SCREEN_CLIENT_STATE_RECEIVE_SCREEN_CAPTURE, SCREEN_CLIENT_STATE_RECONNECTING, SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_END, SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_START, SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_END, SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_START, SCREEN_CLIENT_STATE_SHARING_START, SCREEN_CLIENT_STATE_SHARING_STOP }
    public enum remote_control_event_base_type_t { REMOTE_CONTROL_EVENT_KEY_DOWN, REMOTE_CONTROL_EVENT_KEY_RELEASE, REMOTE_CONTROL_EVENT_MOUSE_DOUBLE_CLICK, REMOTE_CONTROL_EVENT_MOUSE_DOWN, REMOTE_CONTROL_EVENT_MOUSE_HSCROLL, REMOTE_CONTROL_EVENT_MOUSE_MOVE, REMOTE_CONTROL_EVENT_MOUSE_UP, REMOTE_CONTROL_EVENT_MOUSE_VSCROLL, REMOTE_CONTROL_EVENT_RIGHT_BTN_DOWN, REMOTE_CONTROL_EVENT_RIGHT_BTN_UP }
    public enum remote_control_event_type_t { REMOTE_CONTROL_EVENT_KEYBOARD, REMOTE_CONTROL_EVENT_MOUSE }
    public enum remote_control_host_dialog_type_t { REMOTE_CONTROL_DIALOG_CANT_CONTROL_APP_SHARE, REMOTE_CONTROL_DIALOG_REQUEST_JOIN }
    public enum remote_control_join_approval_response_t { REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_NO, REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_YES }
    public enum remote_control_join_request_response_t { REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO, REMOTE_CONTROL_PARTICIPATION_RESPONSE_UNKNOWN, REMOTE_CONTROL_PARTICIPATION_RESPONSE_YES }
    public enum screen_client_loglevel_t { SCREEN_CLIENT_LOG_LEVEL_DEBUG, SCREEN_CLIENT_LOG_LEVEL_ERROR, SCREEN_CLIENT_LOG_LEVEL_FATAL, SCREEN_CLIENT_LOG_LEVEL_INFO, SCREEN_CLIENT_LOG_LEVEL_TRACE, SCREEN_CLIENT_LOG_LEVEL_WARNING }
    public interface IScreenClient { }
    public interface IScreenReachability { }
    public partial class ScreenClientImage {
    }
    public struct remote_control_event_base_t {
    }
    public struct remote_control_event_t {
    }
    public struct remote_control_participant_t {
    }
    public struct screen_client_interface_t {
    }
    public struct screen_client_reachability_s {
    }
}
namespace RenveDex.Video
{
    public enum video_client_capture_device_event_t { VIDEO_CLIENT_CAPTURE_DEVICE_EVENT_AVAILABLE, VIDEO_CLIENT_CAPTURE_DEVICE_EVENT_NOT_AVAILABLE }
    public enum video_client_capture_device_flag_t { VIDEO_CLIENT_CAPTURE_DEVICE_BUILT_IN, VIDEO_CLIENT_CAPTURE_DEVICE_FRONT_FACING }
    public enum video_client_pause_type_t { VIDEO_CLIENT_LOCAL_PAUSED_BY_BAD_NETWORKING, VIDEO_CLIENT_NOT_PAUSED, VIDEO_CLIENT_NO_PAUSE, VIDEO_CLIENT_PAUSED, VIDEO_CLIENT_REMOTE_PAUSED_BY_LOCAL_BAD_NETWORK, VIDEO_CLIENT_REMOTE_PAUSED_BY_USER }
    public enum video_client_service_type_t { VIDEO_CLIENT_SERVICE_CAMERA_DUPLEX, VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE }
    public interface IVideoClient { }
    public struct video_capture_device_list_t {
    }
    public struct video_capture_device_t {
    }
    public struct video_client_track_info_t {
    }
}
namespace RenveDex.Managers
{
    public static partial class ScreenClientManager {
    }
}
