/*
 * Bridges this roster view model with the native screen-sharing, remote-control and video clients,
 * plus a few UI settings and commands. Managed handlers are wrapped in delegates held in fields,
 * which keeps them alive while native code holds them. The screen client is created on its own
 * dispatcher thread, started, and only then given the remote-control callbacks. Once a
 * remote-control session begins, each keyboard or mouse handler packs its input into a native
 * struct and passes it to the callback that the session supplied, on the remoteControlCC
 * dispatcher. Video render callbacks route frames to the video view model by display id and write
 * size and quality hints back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Threading;
using RenveDex.Audio;
using RenveDex.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Properties;
using RenveDex.Screen;
using RenveDex.Video;
using Point = System.Windows.Point;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
        #region "Custom"

        /// <summary>
        /// Returns true when at least one participation's VideoIndicator equals attendeePresent,
        /// ignoring case; an empty sequence gives false, and a null sequence makes Any throw
        /// ArgumentNullException.
        /// </summary>
        private bool IsAnyAttendeePresent(IEnumerable<CallParticipation> callParticipations)
        {
            return callParticipations.Any(cp => attendeePresent.Equals(cp.VideoIndicator, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        /// <summary>
        /// The getter reads the persisted value from UserManager rather than the backing field, so
        /// bindings always see the saved setting. The setter updates the field under
        /// isVideoAlwaysInFrontLock and raises the change, then persists the value and applies it
        /// to an open video window.
        /// </summary>
        public bool IsVideoAlwaysInFront
        {
            get { return UserManager.Instance.GetVideoAlwaysInFront(); }
            set
            {
                SetValueAndRaiseEvent(ref _isVideoAlwaysInFront, value, () => IsVideoAlwaysInFront, isVideoAlwaysInFrontLock);

                // Now do any additional changes that are needed as a result of set to field value
                SetVideoAlwaysInFront(value);
            }
        }

        /// <summary>
        /// True only while the video view is both visible and undocked; a docked or hidden view
        /// never offers the always-in-front option.
        /// </summary>
        public bool ShowVideoAlwaysInFront
        {
            get { return IsVideoViewVisible && !IsVideoViewDocked; }
        }

        /// <summary>
        /// Saves first, so the setting survives even when no video window is open; the topmost flag
        /// is then pushed to the live window, if one exists.
        /// </summary>
        private void SetVideoAlwaysInFront(bool value)
        {
            //Save video always in front setting true/false
            UserManager.Instance.SaveVideoAlwaysInFront(value);

            //Set this property on the video UI window if it is open
            Window wind;
            // Active windows are keyed by view model type; when no video window is registered,
            // TryGetValue leaves wind null and only the saved setting changes.
            WindowManager.Instance.ActiveWindows.TryGetValue(typeof(VideoClientViewModel), out wind);

            if (wind != null)
            {
                // The window is updated through its VideoClientViewModel data context; a window
                // with any other DataContext is left alone.
                var uiWind = wind.DataContext as VideoClientViewModel;
                if (uiWind != null) uiWind.IsTopmost = value;
            }
        }

        /// <summary>
        /// The command parameter is hard-cast to Profile, so a parameter of any other type throws
        /// InvalidCastException, while null is passed on as a null Receiver.
        /// </summary>
        private void SendMess(object obj)
        {
            EventManager.Instance.Send(new ContactSelectedEvent()
            {
                Receiver = (Profile)obj
            });
        }

        #region "Commands"

        /// <summary>
        /// Each read of this property builds a new command object; CanExecute always returns true,
        /// so the command is never disabled.
        /// </summary>
        public ICommand SetToMute
        {
            get 
            {
                return new DelegateCommandWithParam(SetMute, CanExecute);
            }
        }
        
        public ICommand ViewStopCommand
        {
            get 
            {
                // The parameter is ignored; executing the command only sets IsViewing.
                return new DelegateCommandWithParam(ReceiveScreen, CanExecute);
            }
        }

        public ICommand ConnectCommand
        {
            get
            {
                return new DelegateCommand(Connect);
            }
        }


        /// <summary>
        /// Joins the meeting's audio as the current user. The flags are set and any running audio
        /// is stopped before the user and meeting checks, so an early return still leaves audio
        /// stopped and IsCurrentUserPresent true.
        /// </summary>
        public void Connect()
        {
            UseMyAudio = true;

            IsCurrentUserPresent = true;

            StopAudio();

            // With no signed-in user or no current meeting, nothing more happens and no audio is
            // started.
            var user = UserManager.Instance.GetUser();

            if (user == null) return;

            var tempMeeting = CurrentMeeting;
            if (tempMeeting == null) return;

            // The mute-on-join check runs before StartAudio, so a caller who must be muted is
            // already muted when audio begins.
            CheckIsCurrentUserMutedOnJoin(tempMeeting);

            // user.Id is read with .Value, so a user with a null Id makes this throw
            // InvalidOperationException.
            StartAudio(user.Id.Value, tempMeeting.Call);
        }

        /// <summary>
        /// Mutes the current user on joining only when every condition holds: the organizer is
        /// someone else, the user has a participation and is not a call admin, the call has
        /// MuteOnJoinBy set, the user is not already muted and is using their own audio. For
        /// example, a guest joining a call with MuteOnJoinBy set is muted and sees the banner,
        /// while the organizer joining the same call is not.
        /// </summary>
        private void CheckIsCurrentUserMutedOnJoin(Meeting tempMeeting)
        {
            if (tempMeeting.Organizer != null && !tempMeeting.Organizer.IsCurrentUser &&
                tempMeeting.ParticipationForCurrentUser != null && !tempMeeting.ParticipationForCurrentUser.IsCallAdmin &&
                tempMeeting.Call != null && tempMeeting.Call.MuteOnJoinBy != null &&
                !isCurrentUserMuted && useMyAudio)
            {
                IsCurrentUserMuted = true;

                WindowManager.Instance.LaunchNewMutedBanner(Resources.RosterViewModel_ApplicationDeactivated_Muted, Resources.RosterViewModel_CheckIsCurrentUserMutedOnJoin_The_host_has_requested_that_callers_be_muted_when_they_join_the_call_, true);
            }
        }

        void ReceiveScreen(object obj)
        {
            IsViewing = true;
        }

        /// <summary>
        /// Shared by the parameter commands above; it always returns true.
        /// </summary>
        bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Withdraws a pending request to control another user's screen; it needs screenClient to
        /// have been created by InitializeScreenClient.
        /// </summary>
        public void CancelRequestControl()
        {
            screenClient.RemoteControlCancelJoin();
        }

        public ICommand StopControlCommand
        {
            get
            {
                return new DelegateCommand(OnStopControl, CanStopControl);
            }
        }

        /// <summary>
        /// Enables the stop command while this user is either controlling someone else's screen or
        /// being controlled.
        /// </summary>
        bool CanStopControl()
        {
            return IsControlling || IsControlled;
        }

        void OnStopControl()
        {
            CancelControl();
        }

        /// <summary>
        /// The controlling side leaves the session and clears the scvm flag immediately, while the
        /// controlled side ends the whole session. IsControlling is checked first, so if both flags
        /// are set only the leave path runs, and with neither set nothing happens.
        /// </summary>
        public void CancelControl()
        {
            if (IsControlling)
            {
                screenClient.RemoteControlLeave();
                scvm.IsControlling = false;
            }
            else if (IsControlled)
            {
                screenClient.RemoteControlEnd();
            }
        }


        /// <summary>
        /// Called with the answer to this user's request to control a shared screen. The requesting
        /// flag is cleared before the switch, so every answer, including unknown ones, ends the
        /// pending state.
        /// </summary>
        private void RemoteControlJoinCallback(remote_control_join_request_response_t response, IntPtr participant, IntPtr ctx)
        {
            scvm.IsRequestingControl = false;

            switch (response)
            {
                case remote_control_join_request_response_t.REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO:
                    {
                        LogManager.Instance.LogInfo("RemoteControlJoinCallback::REMOTE_CONTROL_PARTICIPATION_RESPONSE_NO");
                        // Only a refusal is shown to the user; IsControlling is set later by
                        // RemoteControlBeginSessionCallback, not by the YES case here.
                        DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_RemoteControlJoinCallback_Request_Denied, Resources.RosterViewModel_RemoteControlJoinCallback_Your_request_for_control_was_denied_, null, new[] { Resources.RosterViewModel_IsCurrentUserMuted_OK }, SystemIcons.Warning);
                    }
                    break;
                case remote_control_join_request_response_t.REMOTE_CONTROL_PARTICIPATION_RESPONSE_UNKNOWN:
                    {
                        LogManager.Instance.LogInfo("RemoteControlJoinCallback::REMOTE_CONTROL_PARTICIPATION_RESPONSE_UNKNOWN");
                    }
                    break;
                case remote_control_join_request_response_t.REMOTE_CONTROL_PARTICIPATION_RESPONSE_YES:
                    {
                        LogManager.Instance.LogInfo("RemoteControlJoinCallback::REMOTE_CONTROL_PARTICIPATION_RESPONSE_YES");
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs after the user picks, or cancels, a source to share. The main windows are shown
        /// again first: the app and roster windows for a signed-in user, the join-by-PIN window for
        /// an anonymous session.
        /// </summary>
        private void ScreenSelectionCallback(IntPtr source, IntPtr ctx)
        {
            if (UserManager.Instance.GetAnonymousSession() == null)
            {
                WindowManager.Instance.ShowWindow(typeof (AppWindowViewModel), null, null);
                WindowManager.Instance.ShowWindow(typeof (RosterViewModel), null, null);
            }
            else
            {
                WindowManager.Instance.ShowWindow(typeof (JoinByPinViewModel), null, null);
            }

            // A non-zero source is kept for presenting; a zero pointer means no source was chosen,
            // and the share is undone with Unshare.
            if (source != IntPtr.Zero)
            {
                shareSource = source;
                IsPresenting = true;
            }
            else
            {
                screenClient.Unshare();
            }
        }

        /// <summary>
        /// Host-side prompt raised when another participant asks for control. arg1 holds the
        /// requester's name as native UTF-8. The dialog is posted to the UI thread, and the answer
        /// is sent back to native code on the remoteControlCC dispatcher; dialog types other than
        /// the two handled here get no answer at all.
        /// </summary>
        private void RemoteControlDisplayDialog(remote_control_host_dialog_type_t type, IntPtr arg1, IntPtr ctx, RemoteControlHostDisplayDialogCallback callback, IntPtr callback_ctx)
        {
            var name = NativeHelper.StringFromNativeUtf8(arg1);

            if (type == remote_control_host_dialog_type_t.REMOTE_CONTROL_DIALOG_REQUEST_JOIN)
            {
                // Buttons are Deny at index 0 and Allow at index 1. The dialog is stored in
                // _remoteControlRequestDialog so that ClearRemoteControlRequestDialog can close it
                // later.
                UIRunner.Instance.BeginInvoke(() => DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_RemoteControlDisplayDialog_Remote_Control_Request, Resources.RosterViewModel_RemoteControlDisplayDialog_Remote_Control_Request, string.Format(Resources.RosterViewModel_RemoteControlDisplayDialog__0__is_requesting_control_of_your_shared_screen_, name), new[] { Resources.RosterViewModel_RemoteControlDisplayDialog_Deny, Resources.RosterViewModel_RemoteControlDisplayDialog_Allow }, SystemIcons.Information, res =>
                                                                {
                                                                    // A result of 1 approves the request; 0 and -1 both
                                                                    // refuse it, and any other value sends no answer.
                                                                    if (res == 1)
                                                                    {
                                                                        remoteControlCC.Dispatcher.BeginInvoke(
                                                                            DispatcherPriority.Normal,
                                                                            new Action(() => callback(remote_control_join_approval_response_t.REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_YES, callback_ctx)));
                                                                    }
                                                                    else if (res == 0 || res == -1)
                                                                    {
                                                                        remoteControlCC.Dispatcher.BeginInvoke(
                                                                            DispatcherPriority.Normal,
                                                                            new Action(() => callback(remote_control_join_approval_response_t.REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_NO, callback_ctx)));
                                                                    }
                                                                }, dialog => { _remoteControlRequestDialog = dialog; }, 1, double.NaN, true));
            }
            else if (type == remote_control_host_dialog_type_t.REMOTE_CONTROL_DIALOG_CANT_CONTROL_APP_SHARE)
            {
                UIRunner.Instance.BeginInvoke(() => DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_RemoteControlDisplayDialog_Remote_Control_Request, Resources.RosterViewModel_RemoteControlDisplayDialog_Remote_Control_Request, string.Format(Resources.RosterViewModel_RemoteControlDisplayDialog__0__is_requesting_mouse_control_of_your_computer___To_share_mouse_control__share_your_entire_Desktop_first_, name), new[] { Resources.RosterViewModel_RemoteControlDisplayDialog_Dismiss }, SystemIcons.Warning, res => remoteControlCC.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => callback(remote_control_join_approval_response_t.REMOTE_CONTROL_PARTICIPATION_APPROVAL_RESPONSE_NO, callback_ctx))), dialog => { _remoteControlRequestDialog = dialog; }));
            }
        }

        /// <summary>
        /// Closes the pending remote-control request dialog, if there is one. The field is copied
        /// and cleared before closing, so a second call finds null and does nothing.
        /// </summary>
        private void ClearRemoteControlRequestDialog()
        {
            var dialog = _remoteControlRequestDialog;

            if (dialog != null)
            {
                _remoteControlRequestDialog = null;

                UIRunner.Instance.Invoke((() =>
                {
                    // WPF's Window.Close throws InvalidOperationException when called on a window
                    // that is already closing; that case is logged instead of being allowed to
                    // escape.
                    try
                    {
                        dialog.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        LogManager.Instance.LogError("closed RemoteControlRequestDialog while closing");
                    }
                }));
            }
        }

        /// <summary>
        /// Starts a session in which this user controls a remote screen. Storing the native event
        /// callback and its context is what makes every Handle* input method send events; until
        /// then they do nothing.
        /// </summary>
        private void RemoteControlBeginSessionCallback(IntPtr remoteControlClient, RemoteControlEventCallback localEventCallback, IntPtr localEventCallbackCtx, IntPtr client_ctx)
        {
            LogManager.Instance.LogInfo("******BeginSession was called");
            remoteControlEventCallback = localEventCallback;
            remoteControlEventCallbackCtx = localEventCallbackCtx;

            scvm.IsControlling = true;
        }

        /// <summary>
        /// WPF reports Alt as Key.System. When Alt itself is released no modifiers remain, so
        /// Key.System with ModifierKeys.None is mapped to LeftAlt before being turned into a
        /// virtual-key code.
        /// </summary>
        public void HandleKeyUp(Key key, ModifierKeys modKeys)
        {
            if (remoteControlEventCallback != null)
            {
                if (modKeys == ModifierKeys.None && key == Key.System)
                {
                    key = Key.LeftAlt;
                }
                // Modifier flags are passed as their integer value beside the virtual-key code, so
                // the receiving side can rebuild the key combination.
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_KEYBOARD, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_KEY_RELEASE, KeyInterop.VirtualKeyFromKey(key), (int)modKeys);
            }
        }

        /// <summary>
        /// Pressing Alt reports Key.System with the Alt modifier already set; that exact pairing is
        /// mapped to LeftAlt, and every other key passes through unchanged.
        /// </summary>
        public void HandleKeyDown(Key key, ModifierKeys modKeys)
        {
            if (remoteControlEventCallback != null)
            {
                if (modKeys == ModifierKeys.Alt && key == Key.System)
                {
                    key = Key.LeftAlt;
                }

                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_KEYBOARD, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_KEY_DOWN, KeyInterop.VirtualKeyFromKey(key), (int)modKeys);
            }
        }

        /// <summary>
        /// Builds one input event and hands it to the native session callback on the
        /// remoteControlCC dispatcher. arg1 and arg2 carry a key code and modifiers or mouse
        /// coordinates; arg3 is used only by scrolling, for the wheel delta, and is 0 otherwise.
        /// </summary>
        void DispatchEvent(remote_control_event_type_t eventType, int baseType, int arg1, int arg2, int arg3 = 0)
        {
            remoteControlCC.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                                                                    {
                                                                                        remote_control_event_t theEvent = new remote_control_event_t();
                                                                                        theEvent.type = eventType;
                                                                                        theEvent.theEvent = new remote_control_event_base_t();
                                                                                        theEvent.theEvent.type = baseType;
                                                                                        theEvent.theEvent.arg1 = arg1;
                                                                                        theEvent.theEvent.arg2 = arg2;
                                                                                        theEvent.theEvent.arg3 = arg3;
                                                                                        // The struct is copied into unmanaged memory sized
                                                                                        // by Marshal.SizeOf, because the native callback
                                                                                        // receives a raw pointer.
                                                                                        IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(theEvent));
                                                                                        Marshal.StructureToPtr(theEvent, pEvent, false);
                                                                                        remoteControlEventCallback(pEvent, remoteControlEventCallbackCtx);
                                                                                        // DestroyStructure releases any memory the
                                                                                        // marshaller allocated for the struct's fields
                                                                                        // before the block itself is freed. The pointer is
                                                                                        // therefore valid only for the duration of the
                                                                                        // callback call.
                                                                                        Marshal.DestroyStructure(pEvent, typeof(remote_control_event_t));
                                                                                        Marshal.FreeHGlobal(pEvent);
                                                                                        pEvent = IntPtr.Zero;
                                                                                    }));
        }

        /// <summary>
        /// Coordinates are truncated toward zero by the int casts, for example 10.7 becomes 10.
        /// They are sent as given, with no scaling here.
        /// </summary>
        public void HandleMouseMove(Point point)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_MOUSE_MOVE, (int)point.X, (int)point.Y);
            }
        }

        public void HandleMouseDown(Point point)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_MOUSE_DOWN, (int)point.X, (int)point.Y);
            }
        }

        public void HandleRightMouseDown(Point point)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_RIGHT_BTN_DOWN, (int)point.X, (int)point.Y);
            }
        }

        public void HandleRightMouseUp(Point point)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_RIGHT_BTN_UP, (int)point.X, (int)point.Y);
            }
        }

        /// <summary>
        /// The vertical wheel delta travels in arg3 along with the pointer position.
        /// </summary>
        public void HandleVScroll(Point point, int delta)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_MOUSE_VSCROLL, (int)point.X, (int)point.Y, delta);
            }
        }

        /// <summary>
        /// Same as vertical scrolling, but tagged as a horizontal scroll event.
        /// </summary>
        public void HandleHScroll(Point point, int delta)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_MOUSE_HSCROLL, (int)point.X, (int)point.Y, delta);
            }
        }

        public void HandleMouseUp(Point point)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_MOUSE_UP, (int)point.X, (int)point.Y);
            }
        }

        /// <summary>
        /// A double-click is sent as its own event type, not as two down/up pairs.
        /// </summary>
        public void HandleMouseDoubleClick(Point point)
        {
            if (remoteControlEventCallback != null)
            {
                DispatchEvent(remote_control_event_type_t.REMOTE_CONTROL_EVENT_MOUSE, (int)remote_control_event_base_type_t.REMOTE_CONTROL_EVENT_MOUSE_DOUBLE_CLICK, (int)point.X, (int)point.Y);
            }
        }

        /// <summary>
        /// Registered with the screen client but takes no action when a participant is added.
        /// </summary>
        private void RemoteControlAddParticipantCallback(IntPtr remoteControlClient, IntPtr remoteControlParticipant, IntPtr client_ctx)
        {
        }

        /// <summary>
        /// Registered with the screen client but takes no action when a participant is removed.
        /// </summary>
        private void RemoteControlRemoveParticipantCallback(IntPtr remoteControlClient, IntPtr remoteControlParticipant, IntPtr client_ctx)
        {
        }

        /// <summary>
        /// Registered with the screen client but takes no action on participant render events.
        /// </summary>
        private void RemoteControlRenderParticipantEventCallback(IntPtr remoteControlClient, IntPtr remoteControlParticipant, IntPtr theEvent, IntPtr client_ctx)
        {
        }

        /// <summary>
        /// Clearing the callback makes every Handle* input method a no-op again, and IsControlling
        /// is cleared to match.
        /// </summary>
        private void RemoteControlSessionEndedCallback(IntPtr remoteControlClient, IntPtr client_ctx)
        {
            LogManager.Instance.LogInfo("RemoteControlSessionEndedCallback called");
            remoteControlEventCallback = null;
            remoteControlEventCallbackCtx = IntPtr.Zero;
            scvm.IsControlling = false;
        }

        #endregion

        #region "AudioClient Initialization"

        private void InitializeAudioClient()
        {
            // Only wraps ACLogCallback in a delegate held in a field; no audio client is created
            // here.
            audioClientLogCallback = new AudioClientLogCallback(ACLogCallback);
        }

        #endregion

        #region "ScreenClient Initialization"

        /// <summary>
        /// The delegates are created on the calling thread, and the rest is posted to the screen
        /// client's dispatcher thread, so this method returns before the client exists. The order
        /// inside is create, scvm.SetProperties, Start, then register the remote-control callbacks.
        /// Only ApplicationException is caught and logged.
        /// </summary>
        private void InitializeScreenClient(uint currentUserProfileId, string currentUserProfileDisplayName)
        {
            selectionCallback = new SelectionCallback(ScreenSelectionCallback);
            remoteControlJoinRequestCallback = new RemoteControlJoinRequestCallback(RemoteControlJoinCallback);
            displayDialogCallback = new RemoteControlHostDisplayDialog(RemoteControlDisplayDialog);
            beginSessionCallback = new RemoteControlBeginSession(RemoteControlBeginSessionCallback);
            addParticipantCallback = new RemoteControlAddParticipant(RemoteControlAddParticipantCallback);
            removeParticipantCallback = new RemoteControlRemoveParticipant(RemoteControlRemoveParticipantCallback);
            renderParticipantEventCallback = new RemoteControlRenderParticipantEvent(RemoteControlRenderParticipantEventCallback);
            sessionEndedCallback = new RemoteControlSessionEnded(RemoteControlSessionEndedCallback);

            // This needs to be on the screen client thread execution context because CreateScreenClient will start creating threads and running 
            // code on the thread on which it executes
            RenveDex.Screen.ScreenClient.DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    var tempMeeting = CurrentMeeting;

                    // Without a current meeting, no screen client is created and a warning is
                    // logged.
                    if (tempMeeting != null)
                    {
                        // Creates the c++ object.  
                        screenClient = ScreenClientManager.Instance.CreateScreenClient(currentUserProfileId, currentUserProfileDisplayName, tempMeeting.Call.BithubUrl, RestRequestManager.Instance.AuthToken, screenClientCallback, screenClientLogcallback, GCHandle.ToIntPtr(hRvm));

                        // The hRvm GCHandle was passed to CreateScreenClient as a pointer, so
                        // native callbacks can carry it back as their context.
                        LogManager.Instance.LogInfo("InitializeScreenClient - CreateScreenClient OK");

                        scvm.SetProperties(this, false);

                        // Start the c++ engine. i.e on this thread start the calls to RunPump/UpdateConnectionState/UpdateMedia 
                        screenClient.Start();

                        // Initialize the Remote Control.  This should occur after the cpp engine is started.  But before Connecting.
                        screenClient.RemoteControlSetCallbacks(displayDialogCallback, beginSessionCallback, addParticipantCallback, removeParticipantCallback, renderParticipantEventCallback, sessionEndedCallback);
                    }
                    else
                    {
                        LogManager.Instance.LogWarning("InitializeScreenClient - Call to initialize screen client but CurrentMeeting is null. Screen client not created or initialized.");
                    }

                    
                }
                catch (ApplicationException)
                {
                    LogManager.Instance.LogError("Failed initializing screen client. Bailing out");
                }
            }));
        }

        #endregion

        #region "VideoClient Initialization"

        /// <summary>
        /// Rebuilds the video client under vcInitializedLock: any running service is stopped first,
        /// then a client is created when the meeting has a call. If creation throws
        /// ApplicationException, the method returns after the lock is released and vcvm.Init is
        /// skipped; in all other cases, including when there is no meeting, vcvm.Init runs outside
        /// the lock.
        /// </summary>
        void IntializeVideoClient(video_client_service_type_t video_client_service_type)
        {
            // Monitor.Enter paired with Exit in finally works like a lock statement, so the lock
            // is released on every path, including the early return.
            Monitor.Enter(vcInitializedLock);
            try
            {
                StopVideoClientService();
                
                // Delegates are created only the first time, so every re-initialization passes the
                // same delegate instances to native code.
                if (vcRenderCallback == null) vcRenderCallback = VcRenderCallback;
                if (vcLoggingCallback == null) vcLoggingCallback = VcLoggingCallback;
                if (vcObserverCallback == null) vcObserverCallback = VcObserverCallback;
                if (vcCameraSendAvailableCallback == null) vcCameraSendAvailableCallback = VcCameraSendAvailableCallback;
                if (vcCaptureDeviceEventsCallback == null) vcCaptureDeviceEventsCallback = VcCaptureDeviceEventsCallback;

                try
                {
                    var tempMeeting = CurrentMeeting;

                    if (tempMeeting != null && tempMeeting.Call != null)
                    {
                        // Call.Id is read with .Value and cast to int before it is handed to the
                        // video client.
                        videoClient = VideoClientManager.Instance.CreateVideoClient(
                            RestRequestManager.Instance.AuthToken, (int) tempMeeting.Call.Id.Value,
                            tempMeeting.Call.ControlUrl, tempMeeting.Call.StunServerUrl, video_client_service_type,
                            vcRenderCallback, vcObserverCallback, vcCameraSendAvailableCallback, vcLoggingCallback,
                            vcCaptureDeviceEventsCallback);
                    }
                }
                catch (ApplicationException)
                {
                    LogManager.Instance.LogError("Failed initializing video client. Bailing out");
                    return;
                }
            }
            finally
            {
                Monitor.Exit(vcInitializedLock);
            }

            // Initialize Video Window View Model so it has all the data it needs to start the pre-loaded video client service.
            if (vcvm != null) vcvm.Init(this);
        }

        /// <summary>
        /// The native thread id is read before the hop to loggingDispatchThread, so the prefix
        /// names the thread that raised the log, not the logging thread.
        /// </summary>
        public void VcLoggingCallback(VideoClient.video_client_loglevel_t level, string message, IntPtr ctx)
        {
            message = string.Format("VideoClient ({0})::{1}", NativeHelper.GetCurrentWin32ThreadId(), message);
            loggingDispatchThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // DEBUG, INFO and TRACE all go to info; WARNING goes to warning; ERROR and FATAL
                // both go to error; any other level is dropped.
                switch (level)
                {
                    case RenveDex.Video.VideoClient.video_client_loglevel_t.VIDEO_CLIENT_LOG_LEVEL_DEBUG:
                        LogManager.Instance.LogInfo(message);
                        break;
                    case RenveDex.Video.VideoClient.video_client_loglevel_t.VIDEO_CLIENT_LOG_LEVEL_INFO:
                        LogManager.Instance.LogInfo(message);
                        break;
                    case RenveDex.Video.VideoClient.video_client_loglevel_t.VIDEO_CLIENT_LOG_LEVEL_TRACE:
                        LogManager.Instance.LogInfo(message);
                        break;
                    case RenveDex.Video.VideoClient.video_client_loglevel_t.VIDEO_CLIENT_LOG_LEVEL_WARNING:
                        LogManager.Instance.LogWarning(message);
                        break;
                    case RenveDex.Video.VideoClient.video_client_loglevel_t.VIDEO_CLIENT_LOG_LEVEL_ERROR:
                        LogManager.Instance.LogError(message);
                        break;
                    case RenveDex.Video.VideoClient.video_client_loglevel_t.VIDEO_CLIENT_LOG_LEVEL_FATAL:
                        LogManager.Instance.LogError(message);
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// Called for each video frame. Width and height are read from native memory first, then
        /// the track's display id selects the target image and its pause state is recorded. An
        /// unpaused frame is rendered, and hints for the next frames are written back through
        /// hd_mode and the size pointers. The early returns skip those writes.
        /// </summary>
        void VcRenderCallback(IntPtr peer, IntPtr track_definition, IntPtr image_data, uint len, IntPtr p_width, IntPtr p_height, IntPtr hd_mode)
        {
            var width = Marshal.ReadInt32(p_width);
            var height = Marshal.ReadInt32(p_height);

            if (videoClient == null)
            {
                return;
            }

            video_client_track_info_t trackInfo = (video_client_track_info_t)Marshal.PtrToStructure(track_definition, typeof(video_client_track_info_t));

            // Display id 0 is this user's own preview, and ids 1 to Count map to VideoImages at
            // index id - 1, so the upper bound is inclusive. For example, with four images id 4
            // writes VideoImages[3], while id 5 is logged and dropped.
            if (trackInfo.display_id < 0 || trackInfo.display_id > vcvm.VideoImages.Count())
            {
                LogManager.Instance.LogError(string.Format("VideoClient render callback received track display id = {0} which is outside of the valid range (0 - {1}).", trackInfo.display_id, vcvm.VideoImages.Count())); 
                return;
            }
            if (trackInfo.display_id != 0)
            {
                vcvm.VideoImages[(int)trackInfo.display_id - 1].PauseType = trackInfo.pause_type;
            }
            else
            {
                vcvm.MyVideoImage.PauseType = trackInfo.pause_type;
            }

            if (trackInfo.pause_type == video_client_pause_type_t.VIDEO_CLIENT_NOT_PAUSED)
            {
                // RenderPaused is called before RenderImage even for unpaused frames, so it also
                // handles the not-paused state of the track.
                vcvm.RenderPaused(trackInfo);
                vcvm.RenderImage(trackInfo, image_data, len, width, height);
            }
            else
            {
                switch (trackInfo.pause_type)
                {
                    // Network-caused pauses update the paused display; a pause by another user,
                    // and any other pause type, is only logged.
                    case video_client_pause_type_t.VIDEO_CLIENT_LOCAL_PAUSED_BY_BAD_NETWORKING:
                        vcvm.RenderPaused(trackInfo);
                        LogManager.Instance.LogWarning("Local Network is bad video is paused. Up video is paused.");
                        break;

                    case video_client_pause_type_t.VIDEO_CLIENT_REMOTE_PAUSED_BY_LOCAL_BAD_NETWORK:
                        vcvm.RenderPaused(trackInfo);
                        LogManager.Instance.LogWarning("Remote Network is bad video is paused. Down video is paused.");
                        break;

                    case video_client_pause_type_t.VIDEO_CLIENT_REMOTE_PAUSED_BY_USER:
                        LogManager.Instance.LogInfo("Video was paused of another user.  On this client that video should be paused.");
                        break;

                    default:
                        LogManager.Instance.LogInfo("Video is paused because audio component wants it .");
                        break;
                }
            }

            // A one-to-one call that isn't viewing a shared screen asks for HD. For display 1
            // only, the view's size is written back over the incoming width and height. Group
            // calls or screen viewing ask for standard definition and leave the size untouched.
            // These hints are written even for paused frames.
            if (!vcvm.IsGroupCall && !vcvm.IsViewingScreen)
            {
                Marshal.WriteInt32(hd_mode, 1); // suggest High Definition video for one to one calls
                if (trackInfo.display_id == 1)
                {
                    // Grid size for one to one calls
                    Marshal.WriteInt32(p_width, vcvm.VideoViewWidth);
                    Marshal.WriteInt32(p_height, vcvm.VideoViewHeight);
                }
            }
            else
            {
                Marshal.WriteInt32(hd_mode, 0); // suggests Standard Definition
            }
        }

        void VcCameraSendAvailableCallback(IntPtr peer, Int32 is_available)
        {
            // Only the value 1 counts as available; any other value is logged as no slots.
            if (is_available == 1)
            {
                LogManager.Instance.LogInfo("Camera slots are available");
            }
            else
            {
                LogManager.Instance.LogInfo("No Camera slots available");
            }
        }

        /// <summary>
        /// Handles camera plug and unplug events. Without a video client it returns SERVICE_STOPPED
        /// and ignores the event; otherwise it always returns OK. Only the loss of the currently
        /// selected camera changes state, and AVAILABLE and other event types are only logged.
        /// </summary>
        VideoClient.video_client_status_t VcCaptureDeviceEventsCallback(video_client_capture_device_event_t type, IntPtr device, IntPtr user_data)
        {
            if (videoClient == null)
            {
                return RenveDex.Video.VideoClient.video_client_status_t.VIDEO_CLIENT_SERVICE_STOPPED;
            }

            // The native device struct is copied into managed memory and wrapped together with its
            // pointer, so its Id can be compared with the selected camera's.
            var videoCaptureDevice = (video_capture_device_t)Marshal.PtrToStructure(device, typeof(video_capture_device_t));
            var camera = new VideoCaptureDevice(videoCaptureDevice, device);

            LogManager.Instance.LogInfo(string.Format("Video Capture Devices event callback.  Type: {0}, Device name: {1}", type, camera.Name));

            switch (type)
            {
                case video_client_capture_device_event_t.VIDEO_CLIENT_CAPTURE_DEVICE_EVENT_NOT_AVAILABLE:

                    if (selectedVideoCaptureDevice != null && camera.Id == selectedVideoCaptureDevice.Id)
                    {
                        VideoCaptureDevice firstCamera = null;
                        // If listing devices throws ApplicationException, the error is shown and
                        // firstCamera stays null, so the case is treated as if no camera were
                        // left.
                        try
                        {
                            firstCamera = RenveDex.Video.VideoClient.GetVideoCaptureDevices().FirstOrDefault();
                        }
                        catch (ApplicationException ex)
                        {
                            ShowErrorMessage(ex.Message);
                        }
                        if (firstCamera == null)
                        {
                            // No cameras are left, so only receive video
                            SelectedVideoCaptureDevice = null;
                            videoClient.ServiceType = video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE;
                        }
                        else
                        {
                            // Another camera exists, but none is selected here; only the local
                            // video view is turned off.
                            IsViewingVideo = false;
                        }
                    }
                    
                    break;
                case video_client_capture_device_event_t.VIDEO_CLIENT_CAPTURE_DEVICE_EVENT_AVAILABLE:
                    break;
            }

            return RenveDex.Video.VideoClient.video_client_status_t.VIDEO_CLIENT_OK;
        }

        #endregion

    }
}
