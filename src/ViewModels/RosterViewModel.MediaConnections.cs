/*
 * Handles the media side of a joined call for the roster view model. It reacts to native
 * video-client state callbacks and shows dialogs for connection failures and sender limits.
 * ShowRoster drives setup: it starts the audio and screen clients, then InitializeJuggHandles
 * subscribes to push updates for the meeting, its recordings, its settings and its roster, keeping
 * each subscription handle in a field and starting a periodic timer. Roster pushes go through
 * DoRosterMagic, which skips stale revisions by comparing them with rosterRevision. StartAudio,
 * StopAudio and CloseScreenAndVideo start or tear down the media sessions.
 */
using System;
using System.Windows.Controls;
using RenveDex.Models;
using RenveDex.Managers;
using RenveDex.Views;
using RenveDex.Helpers;
using RenveDex.Video;
using RenveDex.Properties;
using RenveDex.Audio;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.Drawing;
using System.Web;
using RestSharp;
using System.Linq;
using System.Windows.Interop;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows.Threading;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Logs the message as an error first, then shows it in a one-button dialog with an
        /// information icon; no result callback is passed, so closing the dialog triggers nothing
        /// here.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            var lm = LogManager.Instance;
            lm.LogError(message);
            var dialogHelper = DialogHelper.Instance;
            dialogHelper.ShowDialogEx(this, Resources.RosterViewModel_ShowErrorMessage_Video_Client_Interface_Error, message,
                "", new[] { Resources.RosterViewModel_IsCurrentUserMuted_OK }, SystemIcons.Information);
        }

        /// <summary>
        /// Shows one of two dialogs when the screen-share server can't be reached. With shareScreen
        /// false the user is offered the web browser as a way to view the shared screen. Otherwise
        /// the dialog only explains that sharing is unavailable. In both cases, any result other
        /// than choosing the browser sets ShowScreenClientConnectionFailed.
        /// </summary>
        private void ShowScreenClientConnectIssueDialog(bool shareScreen = true)
        {
            var header = Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect;
            var content = Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect_to_Screen_Share_Server;
            if (!shareScreen)
            {
                var buttons2 = new string[] { Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Web_Browser, Resources.RosterViewModel_ShowJoinByDialin_Close };
                var subcontent = Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Screen_Share_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_use_your_Web_browser_to_view_the_shared_screen_;
                DialogHelper.Instance.ShowDialogEx(this, header, content, subcontent, buttons2, SystemIcons.Error, result =>
                {
                    // Index 0 is the Web Browser entry in buttons2. Any other result, including
                    // Close at index 1, marks the screen connection as failed.
                    if (result == 0)
                    {
                        ShowWeb();
                    }
                    else
                    {
                        ShowScreenClientConnectionFailed = true;
                    }
                }, defaultButtonIndex: 0);

                // Returning here keeps the sharing-variant dialog below from being shown as well.
                return;
            }
            var buttons1 = new string[] { Resources.RosterViewModel_ShowJoinByDialin_Close };
            var subcontent2 = Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Screen_Share_Server__A_firewall_may_be_preventing_you_from_connecting__You_will_not_be_able_to_share_your_screen_in_this_meeting_;
            // The result is ignored because Close is the only button.
            DialogHelper.Instance.ShowDialogEx(this, header, content, subcontent2, buttons1, SystemIcons.Error, result =>
            {
                ShowScreenClientConnectionFailed = true;
            }, defaultButtonIndex: 0);
        }

        /// <summary>
        /// Video counterpart of the screen dialog. It has a single Close button, and any result
        /// sets ShowVideoConnectionFailed to true. VcObserverCallback calls it when the client
        /// fails after exceeding its retry period.
        /// </summary>
        private void ShowVideoClientConnectIssueDialog()
        {
            var buttons = new string[] { Resources.RosterViewModel_ShowJoinByDialin_Close };
            DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect, Resources.RosterViewModel_ShowVideoClientConnectIssueDialog_Unable_to_Connect_to_Video_Server
                , Resources.RosterViewModel_ShowVideoClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Video_Server__A_firewall_may_be_preventing_you_from_connecting__You_will_not_be_able_to_display_your_video_in_this_meeting_, buttons, SystemIcons.Error, result =>
                {
                    ShowVideoConnectionFailed = true;
                }, defaultButtonIndex: 0);
        }

        /// <summary>
        /// Bindable flag backed by _showVideoConnectionFailed, which is passed by reference so the
        /// helper can assign it. The failure dialog sets it, and a CONNECTED callback clears it.
        /// </summary>
        public bool ShowVideoConnectionFailed
        {
            get
            {
                return _showVideoConnectionFailed;
            }
            set
            {
                SetValueAndRaiseEvent(ref _showVideoConnectionFailed, value, () => ShowVideoConnectionFailed);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; it is set to false when the
        /// notification overlay is shown for a call update.
        /// </summary>
        public bool ShowNotifications { get; set; }

        /// <summary>
        /// Receives the native video client's service state, a status code and a control status
        /// code. Each state is logged, and the video view model is updated: CONNECTED clears the
        /// failure flag and unpauses streams, while CONNECTING pauses streams only if the previous
        /// state was CONNECTED, otherwise showing a spinner. The state is saved in oldServiceState
        /// at the end so the next callback can tell a reconnect from a first connection.
        /// </summary>
        private void VcObserverCallback(IntPtr peer, Video.VideoClient.video_client_service_state_t state, Video.VideoClient.video_client_status_t status, int control_status)
        {
            switch (state)
            {
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_CONNECTED:
                    ShowVideoConnectionFailed = false;
                    // With the view-only capacity code, the sender-limit warning is shown and
                    // IsViewingVideo is cleared, yet the streams below are still unpaused.
                    if (control_status == VIDEO_CLIENT_STATUS_CALL_AT_CAPACITY_VIEW_ONLY)
                    {
                        Display9thCaller();
                    }
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client connected.");
                    vcvm.UnPauseAll();
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_CONNECTING:
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client connecting.");
                    if(oldServiceState == Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_CONNECTED) {
                        vcvm.PauseAll();
                    } else {
                        vcvm.RenderSpinner();
                    }
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_FAILED:
                    LogManager.Instance.LogError("VcObserverCallback:: Video client FAILED.");
                    // On failure, the capacity code is checked first and the retry-period status
                    // second. Only when neither matches, and a meeting is still current, is video
                    // viewing stopped. Example: VIDEO_CLIENT_ERR_MAX_RETRY_PERIOD_EXCEEDED with a
                    // non-capacity control status shows the video-server dialog and does not call
                    // StopViewingVideo.
                    if (control_status == VIDEO_CLIENT_STATUS_CALL_AT_CAPACITY_TX_ONLY)
                    {
                        Display9thCaller();
                    }
                    else if (status == Video.VideoClient.video_client_status_t.VIDEO_CLIENT_ERR_MAX_RETRY_PERIOD_EXCEEDED)
                    {
                        ShowVideoClientConnectIssueDialog();
                    }
                    // making sure the current meeting is not null to avoid crash
                    // if we're leaving the meeting this callback could be called
                    // right after we've cleaned up (and meeting is null)
                    else if(CurrentMeeting != null)
                    {
                        StopViewingVideo(false);
                    }
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_INIT:
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client intializing.");
                    vcvm.RenderSpinner();
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_STARTING:
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client starting.");
                    vcvm.RenderSpinner();
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_STOPPED:
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client stopped.");
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_STOPPING:
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client stopping.");
                    break;
                case Video.VideoClient.video_client_service_state_t.VIDEO_CLIENT_STATE_UNKNOWN:
                    LogManager.Instance.LogInfo("VcObserverCallback:: Video client is in an unknown state.");
                    break;
            }
            // This must come after the switch, because the CONNECTING branch reads the previous
            // state.
            oldServiceState = state;
        }

        /// <summary>
        /// Warns that the call has reached its maximum number of video senders, then sets
        /// IsViewingVideo to false right after the dialog is requested.
        /// </summary>
        private void Display9thCaller()
        {
            var buttons = new string[] { Resources.RosterViewModel_IsCurrentUserMuted_OK };
            DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_Display9thCaller_Video_Limit_Reached,
                Resources.RosterViewModel_Display9thCaller_Your_video_is_not_being_shared,
                Resources.RosterViewModel_Display9thCaller_This_call_has_reached_the_maximum_number_of_video_senders_, buttons, SystemIcons.Warning);
            IsViewingVideo = false;
        }

        /// <summary>
        /// Runs once the call is joined. It refreshes IsMultipersonOrScheduled, initializes the
        /// audio client, then the screen client for the given profile, then the push subscriptions,
        /// and finally blocks idle-timeout system actions.
        /// </summary>
        private void ShowRoster(uint currentUserProfileId, string currentUserProfileDisplayName)
        {
            LogManager.Instance.LogInfo("Joined call");
            RaisePropertyChanged(() => IsMultipersonOrScheduled);
            InitializeAudioClient();
            InitializeScreenClient(currentUserProfileId, currentUserProfileDisplayName);
            InitializeJuggHandles();
            SystemHelper.Instance.BlockSystemActionWhenIdleTimeout();
        }

        /// <summary>
        /// For each participation in dest, IsCallAdmin is copied from the first participation in
        /// source with the same profile id. If nothing matches, or either profile is null,
        /// FirstOrDefault yields false. Example: a dest entry for profile 7, with source entries
        /// for 5 and for 7 marked admin, gets true; a participation without a profile gets false.
        /// </summary>
        private void ParseAdmins(List<CallParticipation> source, List<CallParticipation> dest)
        {
            foreach (var cp in dest)
            {
                cp.IsCallAdmin = source.Where(c => c.Profile != null && cp.Profile != null && c.Profile.Id == cp.Profile.Id).Select(c => c.IsCallAdmin).FirstOrDefault();
            }
        }

        /// <summary>
        /// Registers push callbacks on the current meeting and keeps their handles in fields. It
        /// returns with nothing registered when no meeting is current. The roster subscriptions it
        /// adds depend on whether the current user has rostering_feature. The timer is started only
        /// after every subscription has been set up.
        /// </summary>
        private void InitializeJuggHandles()
        {
            var meeting = CurrentMeeting;
            if (meeting == null)
            {
                return;
            }
            CheckIsCurrentUserMutedOnJoin(meeting);
            // Meeting updates are ignored when no meeting is current or when the update isn't
            // newer. An update with an end time and an ender other than the current user leaves
            // the meeting and shows a call-ended notice once. Every other newer update, including
            // one arriving while GetUser returns null, replaces CurrentMeeting.
            updateMeetingHandle = meeting.AddUpdateAction(new Action<Meeting>((updatedMeeting) =>
            {
                var curMeeting = CurrentMeeting;
                if (curMeeting == null)
                {
                    return;
                }
                if (!updatedMeeting.IsNewerThan(curMeeting))
                {
                    return;
                }

                var user = UserManager.Instance.GetUser();
                if (updatedMeeting.EndedAt.HasValue && user != null && !user.Equals(updatedMeeting.Ender))
                {
                    // callEndedDialogShowed keeps repeated pushes for an ended meeting from
                    // leaving and notifying more than once; later pushes are only logged.
                    if (!callEndedDialogShowed)
                    {
                        callEndedDialogShowed = true;
                        // Read before LeaveMeeting runs, so the choice of dialog uses the value
                        // from while the user was still in the meeting.
                        var externalUser = IsAnonymous;
                        LeaveMeeting();
                        // A generic message is used when no ender name is given; otherwise the
                        // ender's name is prefixed to the ended text.
                        var body = String.IsNullOrEmpty(updatedMeeting.EnderDisplayName) ? Resources.RosterViewModel_InitializeJuggHandles_This_call_has_been_ended_ : updatedMeeting.EnderDisplayName + Resources.RosterViewModel_InitializeJuggHandles__has_ended_this_call_;
                        // Anonymous users get only Close. Others also get Leave Feedback at index
                        // 0, which opens a feedback window for the ended call's id. Close at index
                        // 1 is the default.
                        if (externalUser)
                        {
                            WindowManager.Instance.ShowNotificationDialog(this, Resources.RosterViewModel_InitializeJuggHandles_Call_Ended,
                            body, "", new String[] { Resources.RosterViewModel_ShowJoinByDialin_Close }, SystemIcons.Information, null);
                        }
                        else
                        {
                            WindowManager.Instance.ShowNotificationDialog(this, Resources.RosterViewModel_InitializeJuggHandles_Call_Ended,
                            body, "", new String[] { Resources.RosterViewModel_InitializeJuggHandles_Leave_Feedback, Resources.RosterViewModel_ShowJoinByDialin_Close }, SystemIcons.Information, ret =>
                            {
                                if (ret == 0)
                                {
                                    var feedbackVm = new CallFeedbackViewModel(updatedMeeting.Call.Id.ToString());
                                    WindowManager.Instance.ShowWindow(typeof(CallFeedbackViewModel), feedbackVm, null, 0d, HorizontalPosition.Default, 0d, true, true, true);
                                }
                            }, defaultButtonIndex: 1);
                        }
                    }
                    else
                    {
                        LogManager.Instance.LogInfo($"We received jugg multiple jugg pushes after a call was ended for meeting: {updatedMeeting.Id}.");
                    }
                }
                else
                {
                    CurrentMeeting = updatedMeeting;
                }
            }), null);

            // Recording events for a different call id are logged and dropped. STARTED and STOPPED
            // set both the call's IsRecording and IsMeetingRecorded; any other action is only
            // logged.
            recordingEventHandle = meeting.AddCreateUpdateAction(new Action<RecordingEvent>((evt) =>
            {
                var curMeeting = CurrentMeeting;
                if (curMeeting == null)
                {
                    return;
                }
                if (curMeeting.Call.Id != evt.CallId)
                {
                    LogManager.Instance.LogError("New Recording event reported. But the call id on the event doesn't match the current call. No action taken");
                    return;
                }

                LogManager.Instance.LogInfo("New Recording event reported (1 = STARTED, 2 = STOPPED): " + evt.Action);
                if (evt.Action == RecordingActions.STARTED)
                {
                    curMeeting.Call.IsRecording = true;
                    IsMeetingRecorded = true;
                }
                else if (evt.Action == RecordingActions.STOPPED)
                {
                    curMeeting.Call.IsRecording = false;
                    IsMeetingRecorded = false;
                }
            }), null);

            // Copies the three disable switches onto the meeting read from the currentMeeting
            // field. Event mode is on only when remote mute and recording are both disabled.
            // Example: DisableRemoteMute true with DisableRecordMeeting false leaves it off.
            updateMeetingSettingsHandle = meeting.AddCreateAction(new Action<MeetingSettingsChangeEvent>((change) =>
            {
                LogManager.Instance.LogInfo("Receieved new settings for meeting: " + change.MeetingID);
                var curMeeting = currentMeeting;
                if (curMeeting != null)
                {
                    curMeeting.DisableRecordMeeting = change.DisableRecordMeeting;
                    curMeeting.DisableAttendeeUnmute = change.DisableAttendeeUnmute;
                    curMeeting.DisableRemoteMute = change.DisableRemoteMute;

                    IsAttendeeUnmuteEnabled = !change.DisableAttendeeUnmute;
                    IsEventModeEnabled = change.DisableRemoteMute && change.DisableRecordMeeting;
                    LogManager.Instance.LogInfo($"IsEventModeEnabled: {IsEventModeEnabled}");
                }
                
            }), null);

            if (CurrentUser.HasFeature("rostering_feature"))
            {
                // we do this here because they might be currently in the lobby which doesn't have our
                // event model yet because it wasn't needed for our members ... we add the update
                // handle which we need to know how to hide the UI
                if (meeting.Call != null && !meeting.EndedAt.HasValue)
                {
                    actionHandle = meeting.Call.AddUpdateAction<Call>(call =>
                    {
                        LogManager.Instance.LogInfo("[RosterViewModel] Call update callback: " + call);
                        if (call != null)
                        {
                            // A call update with no roster channel, a roster that has
                            // participations, and a main window that is not visible will flash the
                            // window, clear ShowNotifications and, on the dispatcher, place a new
                            // overlay for the call on the main view model.
                            if (call.RosterChannel == null && call.Roster != null && call.Roster.Participations != null && (Application.Current != null
                                && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible == false))
                            {
                                LogManager.Instance.LogInfo("[RosterViewModel] Showing the notification window");
                                NativeHelper.FlashMainWindow();
                                ShowNotifications = false;

                                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                                {
                                    var mvm = MainViewModel.Instance();
                                    mvm.NEOverlayVm = new NEOverlayVewModel(call);
                                });
                            }
                        }
                    }, null);
                }

                // and then add the update handle for the roster channel for people who are in the loby
                if (meeting.Call != null)
                {
                    // Subscribes to the call's roster channel even if the meeting has ended. Only
                    // "create" and "update" messages are handled: the roster and a list copy of
                    // its participations are stored on the current call before DoRosterMagic runs.
                    createUpdatePrimeRosterHandle = JuggernautManager.Instance.AddChannelAction<Roster>(meeting.Call.RosterChannel, (type, roster) =>
                    {
                        if (type.Equals("create") || type.Equals("update"))
                        {
                            var curMeeting = CurrentMeeting;
                            if (curMeeting == null)
                            {
                                return;
                            }
                            curMeeting.Call.Roster = roster;
                            curMeeting.Call.Participations = roster.Participations.ToList<CallParticipation>();
                            DoRosterMagic(roster, curMeeting);
                        }
                    });
                }
            }
            else if(meeting.Call != null)
            {
                // Without the feature, nothing is subscribed once the meeting has ended. Roster
                // changes arrive through the call's own create/update action instead of a channel.
                if (!meeting.EndedAt.HasValue)
                {
                    actionHandle = meeting.Call.AddUpdateAction<Call>(call =>
                    {
                        LogManager.Instance.LogInfo("[RosterViewModel] Call update callback: " + call);
                        if (call != null)
                        {
                            if (call.RosterChannel == null && call.Roster != null && call.Roster.Participations != null && (Application.Current != null
                                && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible == false))
                            {
                                LogManager.Instance.LogInfo("[RosterViewModel] Showing the notification window");
                                NativeHelper.FlashMainWindow();
                                ShowNotifications = false;

                                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                                {
                                    var mvm = MainViewModel.Instance();
                                    mvm.NEOverlayVm = new NEOverlayVewModel(call);
                                });
                            }
                        }
                    }, null);
                    // The roster goes straight to DoRosterMagic without being stored on the call.
                    createUpdateRosterHandle = meeting.Call.AddCreateUpdateAction(new Action<Roster>((roster) =>
                    {
                        var curMeeting = CurrentMeeting;
                        if (curMeeting == null)
                        {
                            return;
                        }
                        DoRosterMagic(roster, curMeeting);
                    }), null);
                }
            }
            // The first tick fires immediately, then one every 10000 ms on a thread-pool thread.
            timer = new Timer(Timer_Tick, null, 0, 10000);
        }

        /// <summary>
        /// Applies a roster push. A roster whose revision is not greater than rosterRevision is
        /// skipped. A roster with no revision is always processed and resets rosterRevision to 0.
        /// Example: with a stored revision of 4, a push at revision 4 returns early, while revision
        /// 5 runs and stores 5.
        /// </summary>
        private void DoRosterMagic(Roster roster, Meeting m)
        {
            if (roster.Revision != null && roster.Revision <= rosterRevision)
                return;

            var tempCall = m.Call;
            // Without the rostering feature, the user counts as a speaker when any Profile-type
            // participation has the current user's id. If the call already has a roster the
            // property setter is used; otherwise only the backing field is written.
            if (!CurrentUser.HasFeature("rostering_feature") && tempCall != null)
            {
                var isSpeaker = roster.Participations.Any(x =>
                {
                    if (x.ParticipantType == "Profile")
                    {
                        return x.Profile.Id == UserManager.Instance.GetUser().Id;
                    }
                    return false;
                });
                if (tempCall.Roster != null)
                    IsCurrentUserSpeaker = isSpeaker;
                else
                    isCurrentUserSpeaker = isSpeaker;
            }

            // otherwise we're relying on a direct child of meeting to raise our property change
            // for UI purposes ....
            RaisePropertyChanged(() => CurrentMeeting);

            AssignCall(tempCall);

            // The value is true unless the bridge is locked, the meeting is ad hoc and the roster
            // has exactly two participations. Example: a locked ad hoc call with 2 participants
            // gives false, and with 3 gives true. A null roster makes the comparison null != 2,
            // which is true.
            IsMultipersonOrScheduled = (!m.IsBridgeLocked || !m.IsAdhocMeeting || tempCall.Roster?.Participations.Count!=2);
            // IsGroupCall is set through the dispatcher at DataBind priority and is false when
            // there is no roster or it has exactly two participations.
            if (vcvm != null) UIRunner.Instance.BeginInvoke(DispatcherPriority.DataBind, (Action)delegate () {
                vcvm.IsGroupCall = tempCall.Roster?.Participations != null && tempCall.Roster.Participations.Count != 2;
            });
            // Stored last, after all updates, so the next push is compared against this roster's
            // revision.
            rosterRevision = (roster.Revision != null) ? roster.Revision.Value : 0;
        }

        /// <summary>
        /// Assigns a new list holding the same items on each tick, so the setter always receives a
        /// different instance.
        /// </summary>
        private void Timer_Tick(object sender)
        {
            RunningLateCallParticipations = new List<CallParticipation>(RunningLateCallParticipations);
        }

        /// <summary>
        /// Native audio log callback. Messages are dispatched to loggingDispatchThread for writing:
        /// TRACE, DEBUG and INFO go to info, WARNING to warning, and ERROR and FATAL to error.
        /// Levels outside these cases are dropped.
        /// </summary>
        private void ACLogCallback(audio_client_loglevel_t level, String msg, IntPtr ctx)
        {
            // The thread id is captured on the calling thread; inside the dispatched delegate it
            // would be the logging thread's id.
            String message = String.Format("AudioClient ({0})::{1}", NativeHelper.GetCurrentWin32ThreadId(), msg);

            loggingDispatchThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate
            {
                switch (level)
                {
                    case audio_client_loglevel_t.AUDIO_CLIENT_LOG_LEVEL_TRACE:
                        LogManager.Instance.LogInfo(message);
                        break;
                    case audio_client_loglevel_t.AUDIO_CLIENT_LOG_LEVEL_DEBUG:
                        LogManager.Instance.LogInfo(message);
                        break;
                    case audio_client_loglevel_t.AUDIO_CLIENT_LOG_LEVEL_INFO:
                        LogManager.Instance.LogInfo(message);
                        break;
                    case audio_client_loglevel_t.AUDIO_CLIENT_LOG_LEVEL_WARNING:
                        LogManager.Instance.LogWarning(message);
                        break;
                    case audio_client_loglevel_t.AUDIO_CLIENT_LOG_LEVEL_ERROR:
                        LogManager.Instance.LogError(message);
                        break;
                    case audio_client_loglevel_t.AUDIO_CLIENT_LOG_LEVEL_FATAL:
                        LogManager.Instance.LogError(message);
                        break;
                }
            });
        }

        /// <summary>
        /// Builds the session from the call's audio host, port and WebSocket URL and starts it with
        /// this class's handlers. The mic and speaker both start muted when useMyAudio is false. In
        /// a webinar only a speaker joins as presenter; in other meetings everyone does. Empty
        /// device settings become null.
        /// </summary>
        private void StartAudio(long currentUserId, Call returnedCall)
        {
            var session = new AudioSessionInfo()
            {
                callId = (int)returnedCall.Id.Value,
                host = returnedCall.AudioHost,
                port = returnedCall.AudioPort,
                micMute = !useMyAudio,
                spkMute = !useMyAudio,
                presenter = (currentMeeting.IsWebinar ? isCurrentUserSpeaker : true),
                micCodec = AudioClient.CodecMode.kCodecOpusMedium,
                spkCodec = AudioClient.CodecMode.kCodecOpusMedium,
                mic_device_id = (String.IsNullOrEmpty(ConfigManager.AppSettings.DefaultInputAudioDevice)) ? null : ConfigManager.AppSettings.DefaultInputAudioDevice,
                spk_device_id = (String.IsNullOrEmpty(ConfigManager.AppSettings.DefaultOutputAudioDevice)) ? null : ConfigManager.AppSettings.DefaultOutputAudioDevice,
                ws_url = returnedCall.AudioWsUrl,
                features = UserManager.Instance.GetFeaturesForCurrentUser()
            };
            AudioSessionManager.Instance.StartSession(currentUserId,
                                                      session,
                                                      OnConnectionEvent,
                                                      OnVolumeChange,
                                                      OnQualityChange,
                                                      OnStartSessionSucceed,
                                                      OnStartSessionFailure,
                                                      AcSetDevicesEventCallback,
                                                      this.audioClientLogCallback);
        }

        /// <summary>
        /// Window cleanup consists solely of leaving the meeting.
        /// </summary>
        private void DoWindowCleanup()
        {
            LeaveMeeting();
        }

        /// <summary>
        /// Success and failure of the stop request are only logged. The static audio client is set
        /// to null after StopSession returns, regardless of which callback later runs.
        /// </summary>
        private void StopAudio()
        {
            AudioSessionManager.Instance.StopSession(() =>
            {
                LogManager.Instance.LogInfo("RosterViewModel:LeaveMeeting: Audio session stopped successfully.");
            }, (err) =>
            {
                LogManager.Instance.LogWarning("RosterViewModel:LeaveMeeting: Audio session could not be stopped. Error: " + err);
            });
            AudioClient.StaticAudioClient = null;
        }

        /// <summary>
        /// Stops video viewing first, then presenting, then viewing of the shared screen.
        /// </summary>
        private void CloseScreenAndVideo()
        {
            StopViewingVideo(false);
            StopPresenting();
            StopViewing();
        }

    }
}
