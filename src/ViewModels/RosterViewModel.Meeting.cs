/*
 * Keeps a roster view model's meeting, screen-share and video state in step with the UI. The
 * native screen client calls ScreenRenderCallback with a GCHandle context that leads back to this
 * instance. Frames are drawn at once on the calling thread, and every other state change is queued
 * to the UI thread, where it updates the sharing, viewing and control flags. AssignMeeting cleans
 * up the old meeting before it sets CurrentMeeting, whose setter works out the admin, event-mode
 * and mute-on-join flags, and then loads the chat room and calls Init. Most setters store the
 * value under their own lock and raise a change notification, and some then act: they mute the
 * audio session or the server, start or stop screen viewing, switch the video client between
 * duplex and receive-only, or dock and undock the video window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using RenveDex.Audio;
using RenveDex.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Screen;
using RenveDex.Video;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Static entry point for the native screen client, which finds the instance through ctx.
        /// ctx must be a GCHandle whose target is a RosterViewModel. The method returns -1 when the
        /// handle cannot be resolved or cast, and 0 in every other case, including states that are
        /// handled later on the UI thread.
        /// </summary>
        private static int ScreenRenderCallback(ScreenClientState state, IntPtr screenClientImage, IntPtr ctx)
        {
            RosterViewModel rvm = null;
            // The worker thread id is read here, before any dispatch, so that log lines written
            // inside the UI-thread lambda name the native calling thread and not the UI thread.
            int worker_tid = AppDomain.GetCurrentThreadId();

            try{

             // GCHandle.FromIntPtr throws InvalidOperationException for a zero handle, and the
             // cast throws InvalidCastException if the target is some other type. Each exception
             // is logged and returns -1.
             rvm = (RosterViewModel)GCHandle.FromIntPtr(ctx).Target;
             }catch (InvalidOperationException)
             {
            LogManager.Instance.LogError("ScreenRenderCallback -- invalid ctx passed to callback -- " + worker_tid);
            return -1;
             }catch (InvalidCastException)
             {
            LogManager.Instance.LogError("ScreenRenderCallback -- invalid ctx passed to callback -- bad cast -- state was --" + state + " tid: " + worker_tid);
            return -1;
             }


            // A null target means there is nothing to act on, so 0 is returned rather than an
            // error code.
            if (rvm == null) return 0;
            // scvm is read once into a local, so a Scvm assignment from another thread between the
            // null check and its use cannot leave a null reference.
            ScreenClientViewModel tempSCVM = rvm.scvm;
            if (tempSCVM == null)
            {
                return 0;
            }

            // Screen captures bypass the dispatcher and go straight to RenderImage on the native
            // worker thread, so the image pointer is used before the callback returns.
            if (state == ScreenClientState.SCREEN_CLIENT_STATE_RECEIVE_SCREEN_CAPTURE)
            {
                tempSCVM.RenderImage(screenClientImage);
                return 0;
            }

            // Every other state is queued with BeginInvoke, so this method returns 0 before the
            // handling runs. The lambda keeps rvm, tempSCVM, state and worker_tid from this call.
            UIRunner.Instance.BeginInvoke(new Action(() =>
            {
                switch (state)
                {
                    // On open, the reconnect flag is cleared, sharing is enabled, a pending
                    // default share is started once, and the viewer or presenter role is restored
                    // for whoever is presenting.
                    case ScreenClientState.SCREEN_CLIENT_STATE_OPEN:
                        LogManager.Instance.LogInfo("**-ScreenClient opened - tid: " + worker_tid);
                        rvm._haveExperienceScreenClientConnectionIssue = false;
                        rvm.ShowScreenClientConnectionFailed = false;
                        rvm.EnableShareButton = true;

                        // ShouldStartScreenShare acts as a one-shot request: it is cleared after
                        // ShareDefault, so a later reopen does not share again.
                        if (rvm.ShouldStartScreenShare)
                        {
                            rvm.ShareDefault();
                            rvm.ShouldStartScreenShare = false;
                        }
                        if (rvm.SomeonePresenting != null)
                        {
                            if (!rvm.SomeonePresenting.IsCurrentUser)
                            {
                                // EnableShareButton was set to true a few lines above, so the
                                // IsViewing setter takes its StartViewing branch. If that
                                // assignment came after this one, viewing would not start.
                                rvm.IsViewing = true;
                            }
                            else
                            {
                                rvm.IsPresenting = true;
                            }
                        }
                        tempSCVM.ShowPaused = false;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_RECONNECTING:
                        LogManager.Instance.LogInfo("**-ScreenClient Reconnecting - tid: " + worker_tid);
                        // The IsViewing setter reads this flag later to decide whether to show the
                        // connection-issue dialog when sharing is unavailable.
                        rvm._haveExperienceScreenClientConnectionIssue = true;
                        tempSCVM.ShowPaused = true;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_CLOSE:
                        LogManager.Instance.LogInfo("**-ScreenClient closed - worker_tid: " + worker_tid);
                        // With sharing disabled, a later IsViewing = true no longer calls
                        // StartViewing.
                        rvm.EnableShareButton = false;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_PRESENTER_START:
                        LogManager.Instance.LogInfo("**-ScreenClient Presenter start.");
                        // When a presenter starts, rendering stops and any control or
                        // control-request state is reset, so none of it carries over. The switch
                        // case below does the same.
                        tempSCVM.Rendering = false;
                        tempSCVM.IsControlling = false;
                        tempSCVM.IsRequestingControl = false;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_PRESENTER_SWITCH:
                        LogManager.Instance.LogInfo("**-ScreenClient Presenter switch.");
                        tempSCVM.Rendering = false;
                        tempSCVM.IsControlling = false;
                        tempSCVM.IsRequestingControl = false;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_PRESENTER_END:
                        LogManager.Instance.LogInfo("**-ScreenClient Presenter end.");
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_SHARING_START:
                        LogManager.Instance.LogInfo("**-ScreenClient sharing start");
                        // Sharing start is handed to ExecutePresentingSignal, which updates the
                        // presenting state.
                        rvm.ExecutePresentingSignal();
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_SHARING_STOP:
                        LogManager.Instance.LogInfo("**-ScreenClient sharing stop");
                        if (rvm.IsPresenting)
                        {
                            rvm.IsPresenting = false;
                        }
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_FAIL:
                        LogManager.Instance.LogError("**-SCREEN_CLIENT_STATE_FAIL - worker_tid: " + worker_tid);
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_PROXY_AUTH_FAIL:
                        LogManager.Instance.LogError("**-SCREEN_CLIENT_STATE_PROXY_AUTH_FAIL");
                        // A proxy authentication failure is broadcast as an event, so listeners
                        // outside this view model can react to it.
                        EventManager.Instance.Send(new ProxyAuthErrorEvent());
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_START:
                        LogManager.Instance.LogInfo("**-SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_START");
                        EventManager.Instance.Send(new RemoteControlStartEvent());
                        // The IsControlled setter also updates the pan-and-zoom border's remoting
                        // flag.
                        rvm.IsControlled = true;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_START:
                        LogManager.Instance.LogInfo("**-SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_START");
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_END:
                        LogManager.Instance.LogInfo("**-SCREEN_CLIENT_STATE_REMOTE_CONTROLLED_END");
                        EventManager.Instance.Send(new RemoteControlEndEvent());
                        rvm.IsControlled = false;
                        break;
                    case ScreenClientState.SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_END:
                        LogManager.Instance.LogInfo("**-SCREEN_CLIENT_STATE_REMOTE_CONTROLLING_END");
                        // Only the end of controlling clears the local flags; the
                        // controlling-start case above just logs.
                        tempSCVM.IsControlling = false;
                        tempSCVM.IsRequestingControl = false;
                        break;
                    default:
                        break;
                }
            }));
            return 0;
        }

        /// <summary>
        /// Notifying wrapper over scvm. The callback above reads the field directly, not this
        /// property.
        /// </summary>
        public ScreenClientViewModel Scvm
        {
            get
            {
                return scvm;
            }
            set
            {
                SetValueAndRaiseEvent(ref scvm, value, () => Scvm);
            }
        }

        /// <summary>
        /// Everything runs under assignMeetingLock, so two assignments cannot interleave one
        /// meeting's cleanup with another's init. The old meeting is torn down first, then the new
        /// one is set, its chat room is loaded, subscribed and marked read, and Init runs with the
        /// user's id and name.
        /// </summary>
        private void AssignMeeting(Meeting dataContext, uint currentUserProfileId, string currentUserProfileDisplayName)
        {
            lock (assignMeetingLock)
            {
                CleanupMeeting();

                CurrentMeeting = dataContext;

                // CurrentMeetingChat is derived from CurrentMeeting, so it has to be read after
                // the assignment above. It is null when the meeting has no chat room.
                var room = CurrentMeetingChat;
                if (room != null)
                {
                    room.LoadCurrentRoomMessages();
                    room.Subscribe();
                    room.UnreadMessageCount = 0;
                }

                Init(currentUserProfileId, currentUserProfileDisplayName);
            }
        }

        /// <summary>
        /// The setter does not compare the old and new values; it recomputes every derived flag on
        /// each set. Setting null makes each of those flags false.
        /// </summary>
        public Meeting CurrentMeeting
        {
            get
            {

                return currentMeeting;
            }
            set
            {

                currentMeeting = value;

                // The mute-all box is checked whenever the call records who turned on
                // mute-on-join, whoever that was.
                IsMuteAllOnJoinChecked = (CurrentMeeting != null && CurrentMeeting.Call != null &&
                                         CurrentMeeting.Call.MuteOnJoinBy != null);

                IsMultipersonOrScheduled = currentMeeting != null && CurrentMeeting.IsMultipersonOrScheduled;

                // Event mode needs both recording and remote mute to be disabled; a meeting with
                // only one of them disabled gives false.
                IsEventModeEnabled = CurrentMeeting != null && CurrentMeeting.DisableRecordMeeting && CurrentMeeting.DisableRemoteMute;

                // The user is admin as organizer or as call admin. For example, an organizer who
                // is someone else plus a participation with IsCallAdmin true gives true.
                IsCurrentUserMeetingAdmin = (CurrentMeeting != null &&
                    ((CurrentMeeting.Organizer != null && CurrentMeeting.Organizer.IsCurrentUser) //she's org
                    || (CurrentMeeting.ParticipationForCurrentUser != null && CurrentMeeting.ParticipationForCurrentUser.IsCallAdmin))); //shes just admin

                // The new call gets the current UseMyAudio value, matching what the UseMyAudio
                // setter does for later changes.
                if (currentMeeting != null && currentMeeting.Call != null)
                {
                    currentMeeting.Call.AudioEnabled = UseMyAudio;
                }
                // These properties are computed from the meeting and have no setters of their own,
                // so their change events are raised here.
                RaisePropertyChanged(() => IsMeetingLocked);
                RaisePropertyChanged(() => IsAllowLockMeeting);

                RaisePropertyChanged(() => FormattedPIN);
                RaisePropertyChanged(() => CurrentMeeting);
                RaisePropertyChanged(() => CurrentMeetingChat);
            }
        }

        public RoomViewModel CurrentMeetingChat
        {
            get
            {
                var meeting = CurrentMeeting;
                if (meeting == null || meeting.MeetingChatRoom == null) return null;
                // The room's view model comes from ChatRoomManager on each read rather than being
                // stored here.
                return ChatRoomManager.Instance.GetViewModelForRoom(meeting.MeetingChatRoom);
            }
        }

        public string FormattedPIN
        {
            get
            {
                if (CurrentMeeting == null)
                {
                    return string.Empty;
                }
                else
                {
                    // Formatting of the display id is left to MeetingPinHelper; with no meeting
                    // the result is an empty string.
                    return MeetingPinHelper.GetFormattedPIN(CurrentMeeting.MeetingIdForDisplay);
                }
            }
        }

        public Meeting testMeeeting { get; set; }



        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetValueAndRaiseEvent(ref title, value, () => Title, titleLock);
            }
        }

        public bool IsFullScreenMode
        {
            get { return _isFullScreenMode; }
            set
            {
                // Entering full screen collapses the attendee sidebar. Topmost is set to false and
                // then back to true on the video window, because setting it to true while already
                // true would not change anything and so would not bring the window forward again.
                SetValueAndRaiseEvent(ref _isFullScreenMode, value, () => IsFullScreenMode);
                if(value)
                {
                    IsAttendeesSidebarExpanded = false;
                    Window vcvmWindow;
                    if (WindowManager.Instance.ActiveWindows.TryGetValue(typeof(VideoClientViewModel), out vcvmWindow))
                    {
                        vcvmWindow.Topmost = false;
                        vcvmWindow.Topmost = true;
                    }
                }
            }
        }

        public ICommand ExitFullScreenCommand
        {
            get
            {
                // Each read returns a new command whose only effect is to leave full screen.
                return new DelegateCommand(() =>
                {
                    IsFullScreenMode = false;
                });
            }
        }





        public bool IsCurrentUserMuted
        {
            get { return isCurrentUserMuted; }
            set
            {
                // An unmute is refused only when all of these hold: a meeting exists, its
                // organizer is someone else, the user's participation exists and is neither call
                // admin nor speaker, and the meeting disables attendee unmute. If the organizer or
                // the participation is null, the unmute goes through.
                if (!value && CurrentMeeting != null && CurrentMeeting.Organizer != null && !CurrentMeeting.Organizer.IsCurrentUser
                    && CurrentMeeting.ParticipationForCurrentUser != null && !CurrentMeeting.ParticipationForCurrentUser.IsCallAdmin
                    && currentMeeting.DisableAttendeeUnmute && !CurrentMeeting.ParticipationForCurrentUser.IsSpeaker)
                {
                    DialogHelper.Instance.ShowDialogEx(
                                    this,
                                    Properties.Resources.RosterViewModel_IsCurrentUserMuted_Unmute_Disabled,
                                    Properties.Resources.RosterViewModel_IsCurrentUserMuted_The_unmute_feature_has_been_disabled_by_the_host__If_you_need_to_unmute__ask_the_host_to_enable_Attendee_Unmute_,
                                    null,
                                    new string[] { Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK },
                                    SystemIcons.Error);
                    // The field is unchanged, but the event is raised anyway so a bound toggle
                    // reads the value again and snaps back to muted.
                    RaisePropertyChanged(() => IsCurrentUserMuted);
                }
                else
                {
                    // The value is stored first and then applied to audio by
                    // SetIsCurrentUserMuted.
                    SetValueAndRaiseEvent(ref isCurrentUserMuted, value, () => IsCurrentUserMuted, mutedLock);
                    SetIsCurrentUserMuted(value);
                }
            }
        }

        public bool IsCurrentUserNotCheckedIn
        {
            get { return isCurrentUserNotCheckedIn; }
            set
            {
                SetValueAndRaiseEvent(ref isCurrentUserNotCheckedIn, value, () => IsCurrentUserNotCheckedIn, checkedInLock);
            }
        }

        public bool UseMyAudio
        {
            get { return useMyAudio; }
            set
            {
                // Call.AudioEnabled is kept in step with this flag, as the CurrentMeeting setter
                // does when a meeting is assigned.
                SetValueAndRaiseEvent(ref useMyAudio, value, () => UseMyAudio, useMyAudioLock);

                if (currentMeeting != null && currentMeeting.Call != null)
                {
                    currentMeeting.Call.AudioEnabled = value;
                }
            }
        }

        public bool IsCurrentUserPresent
        {
            // Anonymous users count as present whatever the field holds.
            get { return IsAnonymous || isCurrentUserPresent; }
            set
            {
                SetValueAndRaiseEvent(ref isCurrentUserPresent, value, () => IsCurrentUserPresent, presentLock);
            }
        }

        /// <summary>
        /// Update the user's mute status when she changes the local toggle.
        /// </summary>
        private void SetIsCurrentUserMuted(bool val)
        {
            // With the user's own audio, the mute state goes to the local audio session, and
            // nothing happens if there is no session. Without it, only a mute (never an unmute) is
            // sent to the server, and only while the user is present. This reads the field, so the
            // anonymous rule in IsCurrentUserPresent does not apply here.
            if (UseMyAudio)
            {
                if (AudioSessionManager.Instance.CurrentSession != null)
                {
                    AudioSessionManager.Instance.CurrentSession.Muted = val;
                }
            }
            else if (val && currentMeeting != null && isCurrentUserPresent)
            {
                currentMeeting.GetParticipationForProfile(CurrentUser).SendMuteToServer();
            }
        }

        public bool IsMultipersonOrScheduled
        {
            get { return isMultipersonOrScheduled; }
            set
            {
                SetValueAndRaiseEvent(ref isMultipersonOrScheduled, value, () => IsMultipersonOrScheduled);
            }
        }

        public bool IsCurrentUserMeetingAdmin
        {
            get { return isCurrentUserMeetingAdmin; }
            set
            {
                SetValueAndRaiseEvent(ref isCurrentUserMeetingAdmin, value, () => IsCurrentUserMeetingAdmin);
            }
        }

        public bool EnableShareButton
        {
            get { return enableShareButton; }
            set
            {
                // While the screen notification window is open, WPF is asked to re-check its
                // commands' CanExecute after this change.
                if (_screenNotificationWindow != null)
                {
                    CommandManager.InvalidateRequerySuggested();
                }
                SetValueAndRaiseEvent(ref enableShareButton, value, () => EnableShareButton, shareButtonLock);
            }
        }

        public bool IsCurrentUserSpeaker
        {
            get { return isCurrentUserSpeaker; }
            set
            {
                // No change notification is raised; a real change is passed on to
                // HandleIsCurrentUserSpeaker.
                if (value != isCurrentUserSpeaker)
                {
                    isCurrentUserSpeaker = value;
                    HandleIsCurrentUserSpeaker(value);
                }
            }
        }

        private void HandleIsCurrentUserSpeaker(bool isSpeaker)
        {
            var tempMeeting = CurrentMeeting;
            // Nothing happens unless every call event should be notified and a meeting exists.
            // Losing the speaker role mutes the user, which always passes the unmute guard because
            // the value is true, and then stops their video and presenting.
            if (NeedNotifyForAllCallEvents && tempMeeting != null)
            {
                if (isSpeaker)
                {
                    WindowManager.Instance.LaunchNewRosterNotification(tempMeeting, Properties.Resources.RosterViewModel_HandleIsCurrentUserSpeaker_You_are_now_a_presenter);
                }
                else
                {
                    WindowManager.Instance.LaunchNewRosterNotification(tempMeeting, Properties.Resources.RosterViewModel_HandleIsCurrentUserSpeaker_You_are_no_longer_a_presenter);
                    IsCurrentUserMuted = true;
                    IsViewingVideo = false;
                    IsPresenting = false;
                }
            }
        }




        public bool ShouldStartScreenShare
        {
            get { return shouldStartScreenShare; }
            // Set here and used once by the open branch of the screen callback.
            set { SetValueAndRaiseEvent(ref shouldStartScreenShare, value, () => ShouldStartScreenShare, shouldStartScreenShareLock); }
        }

       
        public string PresenterName
        {
            get
            {
                // The name is empty when nobody is presenting.
                return SomeonePresenting != null ? SomeonePresenting.DisplayName : "";
            }
        }

        public Profile SomeonePresenting
        {
            get { return someonePresenting; }
            set
            {
                // The field is assigned before SetValueAndRaiseEvent runs. That call is reached
                // only for a non-null presenter while not viewing. The PresenterName notification
                // is raised on every set.
                someonePresenting = value;

                if (value != null && !isViewing)
                {
                    SetValueAndRaiseEvent(ref someonePresenting, value, () => SomeonePresenting, someoneLock);
                }
                RaisePropertyChanged(() => PresenterName);
            }
        }

        public bool IsViewing
        {
            get { return isViewing; }
            set
            {
                // The value is copied to Vcvm.IsViewingScreen. True starts viewing and sends
                // StartViewScreenEvent only while sharing is enabled. Otherwise, after a
                // reconnect, a connection-issue dialog is shown; in any other case nothing starts,
                // though IsViewing stays true.
                SetValueAndRaiseEvent(ref isViewing, value, () => IsViewing, viewingLock);

                if (Vcvm != null)
                {
                    Vcvm.IsViewingScreen = IsViewing;
                }

                if (value)
                {
                    if (EnableShareButton)
                    {
                        StartViewing();
                        EventManager.Instance.Send(new StartViewScreenEvent());
                    }
                    else if (_haveExperienceScreenClientConnectionIssue)
                    {
                        ShowScreenClientConnectIssueDialog(false);
                    }
                }
                else
                {
                    StopViewing();
                }
            }
        }

        public bool IsVideoViewVisible
        {
            get { return _isVideoViewVisible; }
            set
            {
                SetValueAndRaiseEvent(ref _isVideoViewVisible, value, () => IsVideoViewVisible);
                if (value)
                {
                    // The first time the view appears, it pops out if configured to; every other
                    // show or hide updates the sidebar state. videoFirstAppear is cleared after
                    // the first show, so the pop-out happens once.
                    if (videoFirstAppear && ConfigManager.AppSettings.ShouldPopOutVideo)
                    {
                        IsVideoViewDocked = false;
                    }
                    else
                    {
                        SetVideoSideBarState();
                    }
                    videoFirstAppear = false;
                }
                else
                {
                    SetVideoSideBarState();
                }
            }
        }

        public bool IsMultiScreenMenuVisible
        {
            get { return _isMultiScreenMenuVisible; }
            set
            {
                SetValueAndRaiseEvent(ref _isMultiScreenMenuVisible, value, () => IsMultiScreenMenuVisible);
            }
        }

        public bool IsVideoViewDocked
        {
            get { return _isVideoViewDocked; }
            set
            {
                SetValueAndRaiseEvent(ref _isVideoViewDocked, value, () => IsVideoViewDocked);
                // Undocking shows the video window, then synchronously on the UI thread activates
                // and focuses the roster window if it is visible, so focus returns to the roster.
                // Docking hides the video window.
                if (!value)
                {
                    WindowManager.Instance.ShowWindow(typeof(VideoClientViewModel), Vcvm);
                    UIRunner.Instance.Invoke(new Action(() =>
                    {
                        Window rosterWindow;
                        if (WindowManager.Instance.ActiveWindows.TryGetValue(typeof(RosterViewModel), out rosterWindow))
                        {
                            if (rosterWindow.IsVisible)
                            {
                                rosterWindow.Activate();
                                rosterWindow.Focus();
                            }
                        }
                    }));
                }
                else
                {
                    WindowManager.Instance.HideWindow(typeof(VideoClientViewModel));
                }
            }
        }

        public bool IsControlling
        {
            get
            {
                // The value comes from scvm and is false when there is none; this property raises
                // no change event of its own.
                return scvm == null ? false : scvm.IsControlling;
            }
        }

        public bool IsControlled
        {
            get { return isControlled; }
            set
            {
                if (PanAndZoomBorder.zoomborder != null)
                {
                    // The zoom border is told it is remoting when this client is either being
                    // controlled or controlling.
                    PanAndZoomBorder.zoomborder.IsRemoting = value || this.IsControlling;
                }

                SetValueAndRaiseEvent(ref isControlled, value, () => IsControlled);
            }
        }

        public bool IsViewingVideo
        {
            get { return isViewingVideo; }
            set
            {
                // The value is stored and announced first. Each check below can reset the field to
                // false and raise the event again so the bound toggle snaps back. The checks run
                // in this order: permission, event-mode role, webinar.
                SetValueAndRaiseEvent(ref isViewingVideo, value, () => IsViewingVideo, viewingVideoLock);

                if (value)
                {
                    // Without the VideoSharing permission the user cannot send video, but can
                    // still receive other people's video through StartViewingVideoOnly.
                    if (CurrentUser != null && !CurrentUser.IsPermissionEnabled(PermissionEnum.VideoSharing))
                    {
                        StartViewingVideoOnly();

                        isViewingVideo = false;

                        RaisePropertyChanged(() => IsViewingVideo);

                        RolePermissionHelper.ShowRolePermissionDisabledDialog(Properties.Resources.RosterViewModel_IsViewingVideo_Your_administrator_has_disabled_sharing_video_, this);

                        return;
                    }

                    if (CurrentMeeting != null && IsEventModeEnabled)
                    {
                        // The participation is found by matching its profile Id to the user
                        // UserManager returns.
                        var participation = CurrentMeeting.Call.CallParticipations.FirstOrDefault(p => p.Profile != null && p.Profile.Id == UserManager.Instance.GetUser().Id);

                        if (participation == null || (!participation.IsCallAdmin && !participation.IsSpeaker))
                        {
                            StartViewingVideoOnly();

                            isViewingVideo = false;

                            RaisePropertyChanged(() => IsViewingVideo);

                            DialogHelper.Instance.ShowDialogEx(
                                            this,
                                            Properties.Resources.RosterViewModel_IsViewingVideo_Video_Disabled,
                                            Properties.Resources.RosterViewModel_IsViewingVideo_Starting_your_webcam_has_been_disabled_by_the_host_,
                                            string.Empty,
                                            new string[] { Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK },
                                            SystemIcons.Error);

                            return;
                        }

                        // The webinar check is reached only inside the event-mode branch, after
                        // the role check has passed.
                        if (CurrentMeeting.IsWebinar )
                        {
                            isViewingVideo = false;

                            RaisePropertyChanged(() => IsViewingVideo);

                            DialogHelper.Instance.ShowDialogEx(
                                            this,
                                            Properties.Resources.RosterViewModel_IsViewingVideo_Video_Not_Available,
                                            Properties.Resources.RosterViewModel_IsViewingVideo_Video_is_not_available_for_this_meeting_,
                                            string.Empty,
                                            new string[] {Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK},
                                            SystemIcons.Error);

                            return;
                        }

                    }

                    // If the view is already visible, the existing client is switched to duplex. A
                    // missing camera shows a dialog, but the window is still brought to the front.
                    if (IsVideoViewVisible)
                    {
                        if (!CameraExists())
                        {
                            ShowNoVideoDevicesInitFailedDialog();
                        }
                        BringVideoWindowToFront();

                        if (videoClient != null && vcvm != null)
                        {
                            CheckSelectedVideoCaptureDevice();

                            videoClient.ServiceType = video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_DUPLEX;
                        }
                    }
                    else
                    {
                        if (CameraExists())
                        {
                            CheckSelectedVideoCaptureDevice();

                            StartViewingVideo(video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_DUPLEX);
                        }
                        else
                        {
                            // With no camera, receive-only viewing starts if any participant's
                            // VideoIndicator is "present". For example, two such participants
                            // start receive-only viewing, and none resets IsViewingVideo to false
                            // through this setter's false branch.
                            ShowNoVideoDevicesInitFailedDialog();
                            var tempMeeting = CurrentMeeting;
                            if (tempMeeting != null)
                            {
                                List<CallParticipation> videoSharer = new List<CallParticipation>(tempMeeting.Call.Participations.Where(p => p.VideoIndicator == "present"));
                                if (videoSharer != null && videoSharer.Count > 0 && !IsVideoViewVisible)
                                {
                                    StartViewingVideo(video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE);
                                }
                                else
                                {
                                    IsViewingVideo = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Turning video off keeps a visible view open and switches it to receive-only.
                    if (IsVideoViewVisible && videoClient != null && vcvm != null)
                    {
                        videoClient.ServiceType = video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE;
                    }
                }
            }
        }

        private void StartViewingVideoOnly()
        {
            if (CurrentMeeting != null && CurrentMeeting.Call != null)
            {
                // Receive-only viewing starts when at least one participant is sharing video and
                // the view is not yet visible; otherwise nothing happens.
                List<CallParticipation> videoSharer = new List<CallParticipation>(CurrentMeeting.Call.Participations.Where(p => p.VideoIndicator == "present"));

                if (videoSharer != null && videoSharer.Count > 0 && !IsVideoViewVisible)
                {
                    StartViewingVideo(video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE);
                }
            }
        }

        private void CheckSelectedVideoCaptureDevice()
        {
            // If no device is selected, or the selected one is no longer listed, the first listed
            // device is chosen. An ApplicationException from that listing is shown as an error,
            // and if no device is found nothing is set. Otherwise the current selection is applied
            // again.
            if (selectedVideoCaptureDevice == null || !RenveDex.Video.VideoClient.GetVideoCaptureDevices().Contains(selectedVideoCaptureDevice))
            {
                VideoCaptureDevice newSelectedVideoCaptureDevice = null;
                try
                {
                    newSelectedVideoCaptureDevice = RenveDex.Video.VideoClient.GetVideoCaptureDevices().FirstOrDefault();
                }
                catch (ApplicationException e)
                {
                    ShowErrorMessage(e.Message);
                }
                if (newSelectedVideoCaptureDevice != null)
                {
                    SelectedVideoCaptureDevice = newSelectedVideoCaptureDevice;
                    SetCurrentVideoCaptureDevice(SelectedVideoCaptureDevice.Id);
                }
            }
            else
            {
                SetCurrentVideoCaptureDevice(SelectedVideoCaptureDevice.Id);
            }
        }

        private void SetCurrentVideoCaptureDevice(string deviceId)
        {
            // Without a VideoClient this does nothing; the device change's success or failure is
            // only logged.
            if (VideoClient != null)
            {
                if (VideoClient.SetCurrentVideoCaptureDevice(deviceId))
                {
                    LogManager.Instance.LogInfo(string.Format("Saving DefaultVideoCaptureDevice to {0}", deviceId));

                }
                else
                {
                    LogManager.Instance.LogError(string.Format("Failed to save DefaultVideoCaptureDevice to {0}", deviceId));
                }
            }
        }
    }
}
