/*
 * Holds the state behind the in-meeting roster window. This includes native callback delegates,
 * lock objects, per-status participant lists, and audio and video device choices. Both
 * constructors end in Refresh. Refresh builds the zoom commands, then stops early if there is no
 * audio session manager or no meeting. Otherwise it resets the video client view model and either
 * assigns the meeting for the signed-in user or leaves it. The zoom commands act on the
 * conversation text or on the pan-and-zoom border, depending on IsMouseInText. ScreenLogCallback
 * is a static native-style callback: it gets the instance back from a GCHandle context pointer and
 * passes the message to a dedicated logging thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using RenveDex.Audio;
using RenveDex.Controls;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Screen;
using RenveDex.Video;
using Newtonsoft.Json;
using Application = System.Windows.Application;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
        private const int VIDEO_CLIENT_STATUS_CALL_AT_CAPACITY_VIEW_ONLY = 206;
        private const int VIDEO_CLIENT_STATUS_CALL_AT_CAPACITY_TX_ONLY = 509;
        /// <summary>
        /// ScreenLogCallback turns its ctx pointer back into a RosterViewModel through
        /// GCHandle.FromIntPtr. Whatever handle that pointer came from must therefore stay
        /// allocated, and point at this instance, for as long as the callback can be invoked.
        /// </summary>
        private GCHandle hRvm;
        /// <summary>
        /// Delegates held in instance fields stay reachable as long as the view model does. A
        /// delegate handed to native code as a function pointer would otherwise be collectible
        /// while native code still holds that pointer.
        /// </summary>
        private AudioClientLogCallback audioClientLogCallback;
        private SelectionCallback selectionCallback;
        private RemoteControlJoinRequestCallback remoteControlJoinRequestCallback;
        private RemoteControlHostDisplayDialog displayDialogCallback;
        private RemoteControlBeginSession beginSessionCallback;
        private RemoteControlAddParticipant addParticipantCallback;
        private RemoteControlRemoveParticipant removeParticipantCallback;
        private RemoteControlRenderParticipantEvent renderParticipantEventCallback;
        private RemoteControlEventCallback remoteControlEventCallback;
        private IntPtr remoteControlEventCallbackCtx;
        private RemoteControlSessionEnded sessionEndedCallback;
        /// <summary>
        /// These delegate fields are static, so all RosterViewModel instances share one slot each.
        /// The last assignment wins for every instance.
        /// </summary>
        private static VideoClient.VideoClientRendererRender vcRenderCallback;
        private static VideoClient.VideoClientLoggingLog vcLoggingCallback;
        private static VideoClient.VideoClientObserverServiceState vcObserverCallback;
        private static VideoClient.VideoClientObserverCameraSendAvailable vcCameraSendAvailableCallback;
        private static VideoClient.VideoClientCaptureDeviceEvents vcCaptureDeviceEventsCallback;
        private IntPtr shareSource;
        /// <summary>
        /// Separate lock objects guard unrelated pieces of state, so that, for example, call
        /// updates and meeting assignment do not block each other.
        /// </summary>
        private readonly object callUpdateLock = new object();
        private readonly object gcHandleLock = new object();
        private readonly object assignMeetingLock = new object();
        private IScreenClient screenClient;
        private IVideoClient videoClient;
        private VideoClientViewModel vcvm = new VideoClientViewModel();
        /// <summary>
        /// ScreenLogCallback queues its log writes on this thread, so the thread that raised the
        /// callback only formats the message and returns.
        /// </summary>
        private EvmevoDispatcherThread loggingDispatchThread = new EvmevoDispatcherThread("LoggingDispatchThread", ThreadPriority.Normal);
        private EvmevoDispatcherThread remoteControlCC = new EvmevoDispatcherThread("RemoteControlCCThread", ThreadPriority.Normal);
        private int originalPresentVideoCount;
        private ScreenClientViewModel scvm = new ScreenClientViewModel();
        private IList<VolumeMessage> volumeList = new List<VolumeMessage>();
        private IList<QualityMessage> qualityList = new List<QualityMessage>();
        private readonly object actionHandleLock = new object();
        private readonly object createUpdatePrimeRosterHandleLock = new object();
        private readonly object createUpdateRosterHandleLock = new object();
        private readonly object recordingEventHandleLock = new object();
        private readonly object updateMeetingHandleLock = new object();
        private readonly object updateMeetingSettingsHandleLock = new object();
        private bool useMyAudio;
        private int callLockVersion = int.MinValue;
        private int rosterRevision = int.MinValue;
        private EvmevoCustomDialog callRecordingStartedDialog;
        private EvmevoCustomDialog callRecordingStoppedDialog;
        private PresenterControlsViewModel presenterControlsVM;
        private readonly object titleLock = new object();
        private string title = "";
        private bool _showScreenClientConnectionFailed;
        private bool _haveExperienceScreenClientConnectionIssue;
        private Timer timer;
        private Meeting currentMeeting;
        private object actionHandle;
        private object createUpdatePrimeRosterHandle;
        private object createUpdateRosterHandle;
        private object recordingEventHandle;
        private object updateMeetingHandle;
        private object updateMeetingSettingsHandle;
        private readonly object mutedLock = new object();
        private readonly object checkedInLock = new object();
        private readonly object useMyAudioLock = new object();
        private readonly object presentLock = new object();
        private readonly object shareButtonLock = new object();
        private readonly object shouldStartScreenShareLock = new object();
        private readonly object someoneLock = new object();
        private readonly object viewingLock = new object();
        private Window reconnectingStatusDialog;
        private bool _isFullScreenMode;
        private bool videoFirstAppear = true;
        private bool _isVideoViewVisible;
        private bool _isVideoViewDocked = true;
        private bool _isMultiScreenMenuVisible;
        private bool isCurrentUserMuted;
        private bool isCurrentUserNotCheckedIn;
        private bool isCurrentUserPresent;
        private bool isMultipersonOrScheduled;
        private bool isCurrentUserMeetingAdmin;
        private bool enableShareButton;
        private bool isCurrentUserSpeaker;
        private bool shouldStartScreenShare;
        private bool isControlled;
        private bool isViewingVideo;
        private bool isRosterVisible;
        private Profile someonePresenting;
        private bool isViewing;
        private readonly object viewingVideoLock = new object();
        private WindowState originalMainWindowState;
        private bool isVideoSideBarVisibleBeforeScreenShare;
        private readonly object rosterLock = new object();
        private readonly object presenterLock = new object();
        private bool isPresenting;
        private readonly object isJoinableLock = new object();
        /// <summary>
        /// Initial visibilities: the joinable-meeting view starts collapsed and the empty view
        /// starts visible, until roster data changes them.
        /// </summary>
        private Visibility isJoinableMeetingMode = Visibility.Collapsed;
        private readonly object isEmptyLock = new object();
        private Visibility isEmptyMode = Visibility.Visible;
        private readonly object presentPartsLock = new object();
        /// <summary>
        /// Each participant status has its own list paired with its own lock object. Code touching
        /// one list should take the matching lock, not a shared one.
        /// </summary>
        private List<CallParticipation> presentCallParticipations = new List<CallParticipation>();
        private readonly object invitedPartsLock = new object();
        private List<CallParticipation> invitedCallParticipations = new List<CallParticipation>();
        private readonly object hungupPartsLock = new object();
        private List<CallParticipation> hungupCallParticipations = new List<CallParticipation>();
        private readonly object droppedPartsLock = new object();
        private List<CallParticipation> droppedCallParticipations = new List<CallParticipation>();
        private readonly object runningLatePartsLock = new object();
        private List<CallParticipation> runningLateCallParticipations = new List<CallParticipation>();
        private readonly object checkedinPartsLock = new object();
        private List<CallParticipation> checkedinCallParticipations = new List<CallParticipation>();
        private readonly object declinedPartsLock = new object();
        private List<CallParticipation> declinedCallParticipations = new List<CallParticipation>();
        private readonly object inactivePartsLock = new object();
        private List<CallParticipation> inactiveCallParticipations = new List<CallParticipation>();
        private ObservableCollection<AudioDevice> inputAudioDevices = new ObservableCollection<AudioDevice>();
        private ObservableCollection<AudioDevice> outputAudioDevices = new ObservableCollection<AudioDevice>();
        private AudioDevice selectedInputAudioDevice;
        private AudioDevice selectedOutputAudioDevice;
        /// <summary>
        /// Fixed "same as system" entries, one for input and one for output, so the device pickers
        /// can offer following the system device alongside real devices.
        /// </summary>
        private AudioDevice inputSameAsSystem = new AudioDevice(Constants.SAMEASSYSTEM, "1", 5);
        private AudioDevice outputSameAsSystem = new AudioDevice(Constants.SAMEASSYSTEM, "1", 6);
        private bool isPresentCallersWithAudioGreaterThanZero;
        private string inputDeviceId = string.Empty;
        private string outputDeviceId = string.Empty;
        private ObservableCollection<VideoCaptureDevice> videoCaptureDevices = new ObservableCollection<VideoCaptureDevice>();
        private VideoCaptureDevice selectedVideoCaptureDevice;
        private uint networkIsPoorDialogShown;
        private bool networkIsPoorDialogIsUp;
        private bool networkIsPoorWithoutVideoDialogIsUp;
        private uint networkIsPoorDialogShownWithoutVideo;
        private bool needShowSelfMutedBanner;
        private readonly object isMuteAllOnJoinCheckedLock = new object();
        private bool _isMuteAllOnJoinChecked;
        private bool _isVideoWindowManuallyClosed;
        private bool _isVideoAlwaysInFront;
        private readonly object isVideoAlwaysInFrontLock = new object();
        private readonly object vcInitializedLock = new object();
        /// <summary>
        /// Starts as VIDEO_CLIENT_STATE_UNKNOWN, so the first reported service state differs from
        /// the stored one.
        /// </summary>
        private RenveDex.Video.VideoClient.video_client_service_state_t oldServiceState = RenveDex.Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_UNKNOWN;
        private bool _showVideoConnectionFailed;
        private bool callEndedDialogShowed;
        private Window _screenNotificationWindow;
        private Window _screenPresenterSwitchNotificationWindow;
        private EvmevoCustomDialog _remoteControlRequestDialog;
        private bool _firewall_UX_Shown_for_audio;
        private readonly object assignCallLock = new object();
        private bool audioInitFailureMessagePresented;
        private bool playFirstCallerBeep;
        private Timer firstCallerTimer;
        private bool othersHaveJoined;
        private bool _viewingEnabled;
        private readonly object viewingEnabledLock = new object();
        private BaseViewModel childVM;
        private bool isAttendeesSidebarExpanded;
        private bool isDetailedMeetingInfoExpended;
        private bool isMuteMenuChecked;
        private bool isMeetingRecorded;
        private Window meetingInfoWindow;
        private bool isEventModeEnabled;
        /// <summary>
        /// Meeting locking and attendee unmuting start enabled until meeting settings say
        /// otherwise.
        /// </summary>
        private bool isLockMeetingEnabled = true;
        private bool isAttendeeUnmuteEnabled = true;

        #region Properties

        /// <summary>
        /// Looked up from UserManager on every read rather than cached, so it follows sign-in
        /// changes and can be null.
        /// </summary>
        public Profile CurrentUser => UserManager.Instance.GetUser();

        public bool IsCurrentUserEnableMessaging
        {
            get
            {
                // With no signed-in user, messaging reports false instead of throwing on the null
                // profile.
                if (this.CurrentUser == null)
                    return false;

                return this.CurrentUser.IsPermissionEnabled(PermissionEnum.Messaging);
            }
        }

        /// <summary>
        /// Anonymous means UserManager holds an anonymous session, whether or not a regular user is
        /// also present.
        /// </summary>
        public bool IsAnonymous => (UserManager.Instance.GetAnonymousSession() != null);

        public IScreenClient ScreenClient => this.screenClient;

        public IVideoClient VideoClient => this.videoClient;

        public VideoClientViewModel Vcvm
        {
            get { return vcvm; }
            // Set through SetValueAndRaiseEvent so bindings to Vcvm see the replacement that
            // Refresh assigns.
            set { SetValueAndRaiseEvent<VideoClientViewModel>(ref vcvm, value, () => this.Vcvm); }
        }

        /// <summary>
        /// Chooses the target of the three zoom commands: true zooms the conversation text, false
        /// zooms the pan-and-zoom border. It is a plain auto-property, so whoever tracks the mouse
        /// must set it.
        /// </summary>
        public bool IsMouseInText { get; set; }

        public ICommand IncreaseZoomCommand { get; private set; }

        /// <summary>
        /// When the mouse is over text, the font scale grows only if a conversation rich text box
        /// exists. Otherwise the static zoom border grows. If the chosen target is null, nothing
        /// happens and nothing is reported.
        /// </summary>
        private void OnIncreaseZoom()
        {
            if (IsMouseInText)
            {
                if (ConversationRichTextBox.conversationRichTextBox != null)
                {
                    UIHelper.IncreaseFontScale();
                }
            }
            else
            {
                if (PanAndZoomBorder.zoomborder != null)
                {
                    PanAndZoomBorder.zoomborder.IncreaseScale();
                }
            }
        }

        public ICommand DecreaseZoomCommand { get; private set; }

        /// <summary>
        /// Mirrors OnIncreaseZoom with the same null checks, shrinking the font scale or the border
        /// scale instead.
        /// </summary>
        private void OnDecreaseZoom()
        {
            if (IsMouseInText)
            {
                if (ConversationRichTextBox.conversationRichTextBox != null)
                {
                    UIHelper.DecreaseFontScale();
                }
            }
            else
            {
                if (PanAndZoomBorder.zoomborder != null)
                {
                    PanAndZoomBorder.zoomborder.DecreaseScale();
                }
            }
        }

        public ICommand ExitZoomCommand { get; private set; }

        /// <summary>
        /// Resets whichever target IsMouseInText selects back to its default scale. The other
        /// target keeps its current zoom.
        /// </summary>
        private void OnExitZoom()
        {
            if (IsMouseInText)
            {
                if (ConversationRichTextBox.conversationRichTextBox != null)
                {
                    UIHelper.ResetScale();
                }
            }
            else
            {
                if (PanAndZoomBorder.zoomborder != null)
                {
                    PanAndZoomBorder.zoomborder.Reset();
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Leaves the commands unset. Anything created this way needs Refresh before its zoom
        /// commands can be bound.
        /// </summary>
        internal RosterViewModel()
        {
        }

        /// <summary>
        /// All setup happens in Refresh, so constructing with a meeting and refreshing an existing
        /// instance take the same path.
        /// </summary>
        internal RosterViewModel(Meeting dataContext, bool useMyAudio = true)
            : this()
        {
            this.Refresh(dataContext, useMyAudio);
        }

        /// <summary>
        /// Can be called again on an existing instance; each call replaces the three zoom commands
        /// with new DelegateCommand objects. Steps run in this order: commands, audio check,
        /// null-meeting check, video client view model, sidebar and audio flags, then meeting
        /// assignment or leaving.
        /// </summary>
        internal void Refresh(Meeting dataContext, bool useMyAudio = true)
        {
            this.IncreaseZoomCommand = new DelegateCommand(OnIncreaseZoom);
            this.DecreaseZoomCommand = new DelegateCommand(OnDecreaseZoom);
            this.ExitZoomCommand = new DelegateCommand(OnExitZoom);

            // The audio check comes before the null-meeting check. A missing audio session manager
            // therefore shows the error dialog even when dataContext is null, and returns with
            // only the commands set.
            if (AudioSessionManager.Instance == null)
            {
                DialogHelper.Instance.ShowDialog(RenveDex.Properties.Resources.RosterViewModel_Refresh_Audio_Error, RenveDex.Properties.Resources.RosterViewModel_Refresh_Failed_to_initialize_Audio__Audio_library_or_one_of_its_dependencies_is_missing__Please_install_Windows_Media_feature_pack_or_contact_Evmevo_support_, MessageBoxButton.OK, null);
                return;
            }

            // A null meeting returns quietly after the commands are built, leaving Vcvm, the
            // sidebar flag and UseMyAudio untouched.
            if (dataContext == null)
                return;

            this.Vcvm = new VideoClientViewModel();

            // The attendee sidebar opens for multi-person or scheduled meetings and stays closed
            // otherwise. The detailed meeting info panel always starts collapsed.
            this.IsAttendeesSidebarExpanded = dataContext.IsMultipersonOrScheduled;
            this.IsDetailedMeetingInfoExpended = false;
            // useMyAudio defaults to true, so a caller that omits it, such as new
            // RosterViewModel(meeting), ends up with UseMyAudio set to true.
            this.UseMyAudio = useMyAudio;

            Profile user = UserManager.Instance.GetUser();
            // Without a signed-in user, events are not registered and no meeting is assigned;
            // LeaveMeeting runs instead.
            if (user != null)
            {
                this.RegisterEvents();
                // AssignMeeting receives the user's id converted to uint, and the display name,
                // from the profile read just above.
                this.AssignMeeting(dataContext, (uint)user.Id.Value, user.DisplayName);
            }
            else
            {
                this.LeaveMeeting();
            }
        }

        /// <summary>
        /// presenterControlsVM is created only the first time and kept in the field. The window is
        /// then shown with a separate PresenterControlsViewModel built on every call, both
        /// constructed with this roster as their argument.
        /// </summary>
        private void ExecutePresentingSignal()
        {
            if (this.presenterControlsVM == null)
            {
                this.presenterControlsVM = new PresenterControlsViewModel(this);
            }

            PresenterControlsViewModel pcvm = new PresenterControlsViewModel(this);

            // Shows the presenter controls window, associated with RosterViewModel and positioned
            // horizontally centered. The numeric arguments are zero and the three flags are false.
            WindowManager.Instance.ShowWindow(typeof(PresenterControlsViewModel),
                                                  pcvm,
                                                  typeof(RosterViewModel),
                                                  0,
                                                  HorizontalPosition.Center,
                                                  0,
                                                  false,
                                                  false,
                                                  false);
        }

        public bool ShowScreenClientConnectionFailed
        {
            get { return _showScreenClientConnectionFailed; }
            // Changes go through SetValueAndRaiseEvent, like the other bindable properties, so the
            // connection-failed indicator updates when this is set.
            set { SetValueAndRaiseEvent<bool>(ref _showScreenClientConnectionFailed, value, () => this.ShowScreenClientConnectionFailed); }
        }

        #region Callbacks

        /// <summary>
        /// Static, so the caller needs no instance reference; the instance travels in ctx as a
        /// GCHandle pointer. The sequence is to recover the instance, format the message on the
        /// calling thread, then queue the log write.
        /// </summary>
        static void ScreenLogCallback(screen_client_loglevel_t level, string msg, IntPtr ctx)
        {
            RosterViewModel rvm = null;

            // The calling thread's id is read up front so each error path can include it in its
            // message.
            int tid = AppDomain.GetCurrentThreadId();

            // convert context to instance of the class
            try
            {
                // A handle whose target has been cleared yields null, and the callback then
                // returns without logging.
                rvm = (RosterViewModel)GCHandle.FromIntPtr(ctx).Target;

                if (rvm == null)
                    return;
            }
            catch (InvalidOperationException)
            {
                LogManager.Instance.LogError("ScreenLogCallback -- invalid ctx passed to callback -- tid: " + tid);
                return;
            }
            catch (InvalidCastException)
            {
                // someone passed bad context to call back
                LogManager.Instance.LogError("ScreenLogCallback -- invalid ctx passed to callback -- bad cast -- msg was " + msg + " tid:" + tid);
                return;
            }

            // The Win32 thread id is read here, on the thread that raised the callback. Reading it
            // inside the queued action would record the logging thread instead.
            string newMsg = string.Format("ScreenClient ({0})::{1}", NativeHelper.GetCurrentWin32ThreadId(), msg);

            // BeginInvoke queues the write and returns at once, so the native caller never waits
            // on LogManager. Messages from one source keep their order on the single logging
            // thread.
            rvm.loggingDispatchThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // Six levels map onto three log methods. DEBUG, INFO and TRACE go to LogInfo,
                // WARNING goes to LogWarning, and ERROR and FATAL go to LogError. Any other level
                // value matches no case and is dropped silently.
                switch (level)
                {
                    case screen_client_loglevel_t.SCREEN_CLIENT_LOG_LEVEL_DEBUG:
                        LogManager.Instance.LogInfo(newMsg);
                        break;

                    case screen_client_loglevel_t.SCREEN_CLIENT_LOG_LEVEL_INFO:
                        LogManager.Instance.LogInfo(newMsg);
                        break;

                    case screen_client_loglevel_t.SCREEN_CLIENT_LOG_LEVEL_TRACE:
                        LogManager.Instance.LogInfo(newMsg);
                        break;

                    case screen_client_loglevel_t.SCREEN_CLIENT_LOG_LEVEL_WARNING:
                        LogManager.Instance.LogWarning(newMsg);
                        break;

                    case screen_client_loglevel_t.SCREEN_CLIENT_LOG_LEVEL_ERROR:
                        LogManager.Instance.LogError(newMsg);
                        break;

                    case screen_client_loglevel_t.SCREEN_CLIENT_LOG_LEVEL_FATAL:
                        LogManager.Instance.LogError(newMsg);
                        break;
                }
            }));
        }
        #endregion Callbacks
    }
}
