/*
 * Manages a meeting's screen sharing, shared-screen viewing, video viewing, and the choice of
 * audio and camera devices, inside the roster view model. The IsPresenting setter is the hub for
 * screen sharing: setting it true runs StartPresenting and Present and minimizes windows, and
 * setting it false runs StopPresenting and restores the main window. Both directions then call
 * SetVideoSideBarState. Device choice moves from ConfigManager.AppSettings into the inputDeviceId
 * and outputDeviceId fields and then to SetDevices. The InputDeviceId and OutputDeviceId
 * properties check those ids against the live device list. Init expects CurrentMeeting and its
 * Call to be set, and it starts the roster and audio in that order.
 */
using RenveDex.Audio;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Video;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel:BaseViewModel,IDisposable
    {
        // command to start viewing video, in contrast to NotViewVideoBinding, which deals with stopping viewing the video
        public ICommand ViewVideoCommand
        {
            get
            {
                // A new command object is built on every read of the property. The command never
                // changes IsViewingVideo itself; it reads the value that is already set and reacts
                // to it.
                return new DelegateCommand(() =>
                {
                    IsVideoWindowManuallyClosed = false;
                    // In preview mode the local video window is stopped only when viewing is off
                    // and the video model holds exactly one member. For example, with MemberCount
                    // == 1 and IsViewingVideo false, StopViewingVideo runs.
                    if (NeedShowPreviewForMyVideo)
                    {
                        if (!IsViewingVideo && vcvm != null && vcvm.MemberCount == 1)
                        {
                            StopViewingVideo();                            
                        }
                    } else
                    {
                        if (!IsViewingVideo)
                        {
                            // Without preview, the window is stopped only when no members remain.
                            // The "no longer sharing" notice is still shown whatever the member
                            // count, unless event mode is on.
                            if (vcvm != null && vcvm.MemberCount == 0)
                            {
                                StopViewingVideo();                              
                            }
                            if (!IsEventModeEnabled)
                            {
                                WindowManager.Instance.LaunchNewRosterNotification(CurrentMeeting, RenveDex.Properties.Resources.RosterViewModel_NoLongerSharingVideo);
                            }
                        }
                        else
                        {
                            // Viewing is on, so the roster is told the user now shares video. In
                            // this branch the event-mode flag is not checked.
                            WindowManager.Instance.LaunchNewRosterNotification(CurrentMeeting, RenveDex.Properties.Resources.RosterViewModel_NowSharingVideo);
                        }
                    }                   
                });
            }
        }

        // visibility of the roster window
        public bool IsRosterVisible
        {
            get
            {
                return this.isRosterVisible;
            }
            // A true value is ignored until a meeting exists. A false value is always stored.
            set
            {
                // We only want to consider setting this property true if the meeting has been joined
                if (value && this.currentMeeting == null)
                {
                    return;
                }                

                // set the property and raise changed event
                this.SetValueAndRaiseEvent(ref this.isRosterVisible, value, () => this.IsRosterVisible, this.rosterLock);

                // display or close the roster window accordingly
                if (!IsAnonymous)
                {

                    // The value is read back after SetValueAndRaiseEvent, so the window follows
                    // the stored field. Anonymous sessions never open or close the roster window
                    // here.
                    if (this.IsRosterVisible)
                    {
                        WindowManager.Instance.ShowWindow(typeof(RosterViewModel), this);
                    }
                    else
                    {
                        WindowManager.Instance.CloseWindow(typeof(RosterViewModel));
                    }
                }
            }
        }
        public bool ShowViewButton { get; set; }
        // whether or not viewing the presentation
        public bool IsPresenting
        {
            get
            {
                return this.isPresenting;
            }
            set
            {
                // The early return means that setting the same value again starts or stops
                // nothing, and SetVideoSideBarState is not re-run either.
                if (value == this.isPresenting)
                {
                    return;
                }

                if (value)
                {
                    // StartPresenting returns false when no share source handle has been chosen
                    // (IntPtr.Zero). The flag then stays false, but a change event is still
                    // raised.
                    if (this.StartPresenting())
                    {
                        this.SetValueAndRaiseEvent(ref this.isPresenting, value, () => this.IsPresenting, this.presenterLock);

                        // Full-screen mode is left and the main window's current state is saved on
                        // the UI thread. RestoreMainWindow puts this saved state back when
                        // presenting stops.
                        UIRunner.Instance.Invoke(() => { 
                            IsFullScreenMode = false;
                            if (WindowManager.Instance.ActiveWindows.ContainsKey(typeof(AppWindowViewModel)))
                                this.originalMainWindowState = WindowManager.Instance.ActiveWindows[typeof(AppWindowViewModel)].WindowState;                      
                        });

                        // This records whether the video side bar was undocked before sharing
                        // started. SetVideoSideBarState uses it to keep the bar undocked after
                        // sharing ends.
                        isVideoSideBarVisibleBeforeScreenShare = !IsVideoViewDocked;

                        // Don't minimize the main window if login via pin.
                        if (UserManager.Instance.GetAnonymousSession() == null)
                        {
                            // For a signed-in, non-PIN session, both the main window and the
                            // roster window get out of the way of the shared screen.
                            WindowManager.Instance.MinimizeWindow(typeof(AppWindowViewModel));
                            WindowManager.Instance.MinimizeWindow(typeof(RosterViewModel));
                        } else
                        {
                            // For JoinByPin.
                            WindowManager.Instance.MinimizeWindow(typeof(JoinByPinViewModel));
                        }
                    }
                    else
                    {
                        this.SetValueAndRaiseEvent(ref this.isPresenting, false, () => this.IsPresenting, this.presenterLock);
                    }
                }
                else
                {
                    // The flag is cleared before StopPresenting, so listeners see presenting as
                    // off while the share is torn down.
                    this.SetValueAndRaiseEvent(ref this.isPresenting, false, () => this.IsPresenting, this.presenterLock);
                    this.StopPresenting();

                    //if the user is in the meeting and we are not perfroming a shutdown
                    //close the presenter controls and restore the main window
                    if(UserManager.Instance.GetUser() != null && !WindowManager.Instance.IsAppShuttingDown && UserManager.Instance.GetAnonymousSession() == null)
                    {
                        // Windows are closed and restored only for a signed-in, non-PIN user while
                        // the app is not shutting down. This avoids reopening windows during
                        // shutdown.
                        WindowManager.Instance.CloseWindow(typeof(PresenterControlsViewModel));
                        RestoreMainWindow();

                        // Anonymous users get the PIN join window back. Everyone else gets the
                        // roster, but only when a meeting is current.
                        if (IsAnonymous)
                        {
                            WindowManager.Instance.ShowWindow(typeof(JoinByPinViewModel));
                        }
                        else if (currentMeeting != null)
                        {
                            WindowManager.Instance.ShowWindow(typeof(RosterViewModel));
                        }
                    }
                }

                // This runs after every real change of the flag, in either direction, so the dock
                // state of the video side bar always tracks presenting.
                SetVideoSideBarState();
            }
        }

        private void RestoreMainWindow()
        {
            // The saved state is applied on the UI thread, and only if the main window is still
            // active. If IsPresenting has not stored a state, the field's default value is
            // applied.
            UIRunner.Instance.Invoke(() => {
                if (WindowManager.Instance.ActiveWindows.ContainsKey(typeof(AppWindowViewModel)))
                    WindowManager.Instance.ActiveWindows[typeof(AppWindowViewModel)].WindowState = originalMainWindowState;
            });
        }

        // stops viewing the presentation
        private void StopViewing()
        {
            // The viewer window is hidden before UnView, so it goes away even if UnView throws.
            WindowManager.Instance.HideWindow(typeof(ScreenClientViewModel));
            try
            {
                if (this.screenClient != null)
                {
                    this.screenClient.UnView();
                }
            }
            catch (ApplicationException exception)
            {
                // This error is thrown when we call unview twice
                LogManager.Instance.LogInfo(string.Format("This error is thrown when we call unview twice: {0}", exception.Message));
            }
            
        }

        // stops viewing video
        public void StopViewingVideo(bool videoWindowBeingClosed = false)
        {
            LogManager.Instance.LogInfo("Stopping viewing video.");
            // The flag is cleared first, so bindings see viewing as off even if stopping the
            // client throws.
            this.IsViewingVideo = false;
            
            try
            {
                // stop video client service
                if (this.videoClient != null)
                {
                    // make sure it runs on the UI thread so we don't get threading problems with ui code inside it
                    UIRunner.Instance.Invoke(() => StopVideoClientService());                   
                }
            }
            catch (ApplicationException exception)
            {
                // this error is thrown if we call videoClient.Stop twice
                LogManager.Instance.LogInfo(string.Format("This error is thrown if we call videoClient.Stop twice: {0}", exception.Message));
            }
            // Pass true when the video window is already closing itself. The window's visibility
            // is then left alone, so it is not hidden a second time.
            if (!videoWindowBeingClosed)
            {
                 // the video window is not closing by itself, so hide it here
                this.IsVideoViewVisible = false;
            }
         }

        // starts viewing presentation
        private void StartViewing()
        {
            // The fields are copied to locals so the null check and the later calls use the same
            // instances.
            var screen = this.screenClient;
            var viewModel = this.scvm;

            if (screen != null && viewModel != null)
            {
                // stop presenting first
                this.IsPresenting = false;
                this.ViewingEnabled = true;

                viewModel.SetProperties(this, false);
                WindowManager.Instance.ShowWindow(typeof(ScreenClientViewModel), viewModel);

                // start viewing the shared screen
                screen.View();               
            }
            else
            {
                // If either the screen client or its view model is missing, an error dialog is
                // shown and viewing does not start.
                this.ShowScreenInitFailedDialog();
            }
        }

        //returns a bool indicating whether or not there are any cameras attached
        public bool CameraExists()
        {
            // The result is true only when at least one capture device is reported.
            var cameras = RenveDex.Video.VideoClient.GetVideoCaptureDevices();
            return cameras.Count > 0;
        }

        // starts viewing the video
        private void StartViewingVideo(video_client_service_type_t video_client_service_type)
        {
            // The client is initialized and the capture device is set before the fields are read
            // into locals, so the null check below sees the freshly created client.
            this.IntializeVideoClient(video_client_service_type);

            this.SetVideoCaptureDevice();

            var videoClient = this.videoClient;
            var viewModel = this.vcvm;
            var meeting = this.CurrentMeeting;

            // Video starts only when the client, its view model, the meeting and the meeting's
            // call all exist. Otherwise the init-failed dialog is shown.
            if (videoClient != null && viewModel != null && meeting != null && meeting.Call != null)
            {
                if (NeedShowPreviewForMyVideo)
                {
                    this.IsVideoViewVisible = true;
                }
                else
                {
                    // show our video if any other attendee is present
                    if (this.IsAnyAttendeePresent(meeting.Call.CallParticipations.Where(cp => !cp.IsCurrentUser)))
                    {
                        this.IsVideoViewVisible = true;
                    }
                }                
                // A call counts as a group call unless it has exactly two participations. For
                // example, 3 participations give true, 2 give false, and a null list gives false.
                viewModel.IsGroupCall = meeting.Call.Participations != null && meeting.Call.Participations.Count != 2;
                videoClient.Start();
            }
            else
            {
                this.ShowVideoInitFailedDialog();
            }
        }
        // stops presenting
        public void StopPresenting()
        {
            // Unsharing and releasing the idle-timeout hold happen only when a screen client
            // exists. The presenter controls are closed in every case.
            if (this.screenClient != null)
            {
                this.screenClient.Unshare();
                SystemHelper.Instance.ReleaseSystemActionWhenIdleTimeout();
            }

            WindowManager.Instance.CloseWindow(typeof(PresenterControlsViewModel));
        }

        // starts presenting
        private bool StartPresenting()
        {
            var success = true;

            // Presenting goes ahead only when a share source handle has been chosen. A zero handle
            // makes this return false without touching the screen client.
            if (this.shareSource != IntPtr.Zero)
            {
                this.Present(this.shareSource);
            }
            else
            {
                success = false;
            }

            return success;
        }

        // actually share the screen
        private void Present(IntPtr source)
        {
            // Viewing is turned off before sharing, so the app does not view and share a screen at
            // the same time.
            this.IsViewing = false;
            this.screenClient.Share(source);
        }

        // visibility for joinable meetings tab
        public Visibility IsJoinableMeetingsMode
        {
            get
            {
                return isJoinableMeetingMode;
            }
            set
            {
                // The participation lists and tab visibilities below each use their own lock
                // object in SetValueAndRaiseEvent. The audio flag and the device selections pass
                // no lock.
                this.SetValueAndRaiseEvent(ref this.isJoinableMeetingMode, value, () => this.IsJoinableMeetingsMode, this.isJoinableLock);
            }
        }

        // visibility for empty meeting tab
        public Visibility IsEmptyMode
        {
            get
            {
                return isEmptyMode;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.isEmptyMode, value, () => this.IsEmptyMode, this.isEmptyLock);
            }
        }        

        /// <summary>
        /// Gets and sets call participations
        /// </summary>
        public List<CallParticipation> PresentCallParticipations
        {
            get
            {
                return this.presentCallParticipations;
            }
            set
            {
                // The whole list is replaced on set, and a change is raised for the new reference.
                // Changes made to the items inside the list raise nothing.
                this.SetValueAndRaiseEvent(ref this.presentCallParticipations, value, () => this.PresentCallParticipations, this.presentPartsLock);
            }
        }

        public bool IsPresentCallersWithAudioGreaterThanZero
        {
            get
            {
                // This flag is only stored and raised here. Whatever code computes it sets it from
                // outside these members.
                return isPresentCallersWithAudioGreaterThanZero;
            }
            set 
            {
                this.SetValueAndRaiseEvent(ref this.isPresentCallersWithAudioGreaterThanZero, value, () => this.IsPresentCallersWithAudioGreaterThanZero);
            }
        }

        public List<CallParticipation> InvitedCallParticipations
        {
            get
            {
                return this.invitedCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.invitedCallParticipations, value, () => this.InvitedCallParticipations, this.invitedPartsLock);
            }
        }

        public List<CallParticipation> HungupCallParticipations
        {
            get
            {
                return this.hungupCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.hungupCallParticipations, value, () => this.HungupCallParticipations, this.hungupPartsLock);
            }
        }

        public List<CallParticipation> DroppedCallParticipations
        {
            get
            {
                return this.droppedCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.droppedCallParticipations, value, () => this.DroppedCallParticipations, this.droppedPartsLock);
            }
        }

        public List<CallParticipation> RunningLateCallParticipations
        {
            get
            {
                return this.runningLateCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.runningLateCallParticipations, value, () => this.RunningLateCallParticipations, this.runningLatePartsLock);
            }
        }

        public List<CallParticipation> CheckedinCallParticipations
        {
            get
            {
                return this.checkedinCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.checkedinCallParticipations, value, () => this.CheckedinCallParticipations, this.checkedinPartsLock);
            }
        }

        public List<CallParticipation> DeclinedCallParticipations
        {
            get
            {
                return this.declinedCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.declinedCallParticipations, value, () => this.DeclinedCallParticipations, this.declinedPartsLock);
            }
        }

        public List<CallParticipation> InactiveCallParticipations
        {
            get
            {
                return this.inactiveCallParticipations;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.inactiveCallParticipations, value, () => this.InactiveCallParticipations, this.inactivePartsLock);
            }
        }

        public AudioDevice SelectedInputAudioDevice
        {
            get
            {
                return this.selectedInputAudioDevice;
            }
            set
            {
                // Assigning this does not save or apply the device. Saving happens in
                // SaveSelectedInputDevice, and applying happens through inputDeviceId and
                // SetDevices.
                this.SetValueAndRaiseEvent(ref this.selectedInputAudioDevice, value, () => this.SelectedInputAudioDevice);
            }
        }

        public ObservableCollection<AudioDevice> InputAudioDevices
        {
            get
            {
                // This is get-only and InitAudioDevices refills it in place, so views keep binding
                // to the same collection instance.
                return this.inputAudioDevices;
            }
        }

        public AudioDevice SelectedOutputAudioDevice
        {
            get
            {
                return this.selectedOutputAudioDevice;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this.selectedOutputAudioDevice, value, () => this.SelectedOutputAudioDevice);
            }
        }

        public ObservableCollection<AudioDevice> OutputAudioDevices
        {
            get
            {
                return this.outputAudioDevices;
            }
        }

        // returns the part of a device name between the brackets, or the whole name when it has none
        private string GetNameInBrackets(string name)
        {
            // If there is no "(", start becomes 0. If there is no ")", end is -1, which is less
            // than start, so the whole name comes back. For example, "Headset (USB Audio)" gives
            // start 9 and end 18, so the result is "USB Audio".
            var start = name.IndexOf("(") + 1;
            var end = name.IndexOf(")");
            if (end < start)
            {
                return name;
            }
            return name.Substring(start, end - start);
        }

        // finds an external input and output device pair that share the same name
        private AudioDevice[] GetAudioDeviceWithSameNameThatArentBuiltInOrSystemDefault()
        {
            // Devices are considered only when they are neither built in nor the system default.
            // Every input is compared with every output by the name inside the brackets.
            var devices = AudioClient.StaticAudioClient.GetAudioDevices();

            foreach (var inputDevice in devices.Where(x => x.IsInputDevice && !x.IsBuiltInDevice && !x.IsSystemDefaultDevice))
            {
                foreach (var outputDevice in devices.Where(y => y.IsOutputDevice && !y.IsBuiltInDevice && !y.IsSystemDefaultDevice))
                {
                    var inputName = GetNameInBrackets(inputDevice.Name);
                    var outputName = GetNameInBrackets(outputDevice.Name);
                    if (inputName == outputName)
                    {
                        // The first match in enumeration order wins. Index 0 is always the input
                        // device and index 1 is the output device. Null means no pair was found.
                        return new[] { inputDevice, outputDevice };
                    }
                }
            }

            return null;
        }

        // applies the saved default audio devices, or offers a matching external device when none is saved
        private void AudioDevicesInitialize()
        {
            var defaultInputDevice = ConfigManager.AppSettings.DefaultInputAudioDevice;
            var defaultOutputDevice = ConfigManager.AppSettings.DefaultOutputAudioDevice;

            if (!string.IsNullOrEmpty(defaultInputDevice))
            {
                // A stored value of "1" means "same as system", so the current system default
                // device is resolved at this moment. Any other non-empty value is used directly as
                // a device id.
                if (defaultInputDevice == "1")
                {
                    var systemInputDevice = GetSystemDefaultInputDevice();
                    if (systemInputDevice == null)
                    {
                        LogManager.Instance.LogError("This is an edge case where we have unplugged the last input device and we are here before the callback.");
                        // This return skips the output setup, SetDevices and the device prompt
                        // below, so nothing is applied until the next call.
                        return;
                    }
                    this.inputDeviceId = systemInputDevice.Id;
                    LogManager.Instance.LogInfo(string.Format("DefaultInputDevice set to 'Same as system', setting Mic device to {0}", this.inputDeviceId));
                }
                else
                {
                    LogManager.Instance.LogInfo(string.Format("DefaultInputDevice set to {0}, setting Mic device to {0}", defaultInputDevice));
                    this.inputDeviceId = defaultInputDevice;
                }
            }

            if (!string.IsNullOrEmpty(defaultOutputDevice))
            {
                if (defaultOutputDevice == "1")
                {
                    var systemOutputDevice = GetSystemDefaultOutputDevice();
                    if (systemOutputDevice == null)
                    {
                        LogManager.Instance.LogError("This is an edge case where we have unplugged the last output device and we are here before the callback.");
                        return;
                    }
                    this.outputDeviceId = systemOutputDevice.Id;
                    LogManager.Instance.LogInfo(string.Format("DefaultOutputDevice set to 'Same as system', setting Speaker device to {0}", this.outputDeviceId));
                }
                else
                {
                    LogManager.Instance.LogInfo(string.Format("DefaultOutputDevice set to {0}, setting Speaker device to {0}", defaultOutputDevice));
                    this.outputDeviceId = defaultOutputDevice;
                }
            }

            // SetDevices applies the ids worked out above. If no default was saved, the ids keep
            // the values they held before this call.
            this.SetDevices();

            // Config is read again here rather than through the locals. The prompt appears only
            // when neither an input default nor an output default has been saved.
            if (string.IsNullOrEmpty(ConfigManager.AppSettings.DefaultInputAudioDevice) && string.IsNullOrEmpty(ConfigManager.AppSettings.DefaultOutputAudioDevice))
            {
                LogManager.Instance.LogInfo("No default audio devices set.");
                var devices = GetAudioDeviceWithSameNameThatArentBuiltInOrSystemDefault();
                if (devices != null)
                {
                    var title = RenveDex.Properties.Resources.RosterViewModel_AudioDevicesInitialize_Audio_Device_Selection;
                    var message = string.Format(RenveDex.Properties.Resources.RosterViewModel_AudioDevicesInitialize_You_have_a___0___attached_to_your_computer__Would_you_like_to_use_it_for_Evmevo_calls_, GetNameInBrackets(devices[0].Name));
                    var buttons = new[]
                    {
                        RenveDex.Properties.Resources.RosterViewModel_AudioDevicesInitialize_Use_Device,
                        RenveDex.Properties.Resources.RosterViewModel_AudioDevicesInitialize_Cancel
                    };

                    // The callback runs after the user answers. Result 0 is the first button, "Use
                    // Device"; any other result, Cancel included, saves "same as system" for both
                    // directions.
                    DialogHelper.Instance.ShowDialogEx(this, title, title, message, buttons, System.Drawing.SystemIcons.Question, result =>
                    {
                        if (result == 0)
                        {
                            LogManager.Instance.LogInfo(string.Format("Setting Mic device to {0}, setting Spk device to {1}", devices[0].Id, devices[1].Id));
                            // The matched pair becomes the current ids and is saved as the
                            // defaults, so the prompt is not shown again.
                            this.inputDeviceId = devices[0].Id;
                            this.outputDeviceId = devices[1].Id;
                            SaveSelectedInputDevice(devices[0]);
                            SaveSelectedOutputDevice(devices[1]);
                        }
                        else
                        {
                            LogManager.Instance.LogInfo("Saving 'Save as system' for input and output audio devices");
                            ConfigManager.AppSettings.DefaultInputAudioDevice = "1";
                            ConfigManager.AppSettings.DefaultOutputAudioDevice = "1";
                            // Saving "1" for both settings before resolving devices means that a
                            // later early return still leaves the choice stored. Future starts
                            // then skip the prompt.
                            ConfigManager.Save();

                            var systemInputDevice = GetSystemDefaultInputDevice();
                            if (systemInputDevice == null)
                            {
                                LogManager.Instance.LogError("This is an edge case where we have unplugged the last input device and we are here before the callback.");
                                return;
                            }
                            var systemInputDeviceId = systemInputDevice.Id;

                            var systemOutputDevice = GetSystemDefaultOutputDevice();
                            if (systemOutputDevice == null)
                            {
                                LogManager.Instance.LogError("This is an edge case where we have unplugged the last output device and we are here before the callback.");
                                return;
                            }
                            var systemOutputDeviceId = systemOutputDevice.Id;

                            LogManager.Instance.LogInfo(string.Format("Setting spk device to system default to {0}", systemOutputDeviceId));
                            LogManager.Instance.LogInfo(string.Format("Setting Mic device to system default to {0}", systemInputDeviceId));
                            this.inputDeviceId = systemInputDeviceId;
                            this.outputDeviceId = systemOutputDeviceId;
                        }

                        // SetDevices is reached only when both ids were resolved. The early
                        // returns in the Cancel branch skip it.
                        this.SetDevices();
                    }, null, null, double.NaN, false);
                }
            }
        }

        // selects the saved default camera
        private void VideoDevicesInitialize()
        {
            // A camera is selected only when a default has been saved. InitVideoDevices fills the
            // list first so the lookup has devices to search.
            var defaultVideoDeviceId = ConfigManager.AppSettings.DefaultVideoCaptureDevice;
            if (!string.IsNullOrEmpty(defaultVideoDeviceId))
            {
                InitVideoDevices();
                // If the saved camera is no longer attached, FirstOrDefault leaves the selection
                // null.
                this.SelectedVideoCaptureDevice = this.VideoCaptureDevices.FirstOrDefault(x => x.Id == defaultVideoDeviceId);
            }
        }

        // docks or undocks the video side bar depending on presenting state
        private void SetVideoSideBarState()
        {
            // Three cases: while presenting with video shown, the bar is undocked. After sharing
            // ends, if the bar was undocked before sharing, it is left as it is. In every other
            // case it is docked.
            if (IsVideoViewVisible && IsPresenting)
            {
                IsVideoViewDocked = false;
                return;
            }

            if (IsVideoViewVisible && !IsPresenting && isVideoSideBarVisibleBeforeScreenShare)
            {
                return;
            }

            IsVideoViewDocked = true;
        }

        private void Init(uint currentUserProfileId, string currentUserProfileDisplayName)
        {
            var meeting = this.CurrentMeeting;
            this.Title = meeting.Summary;

            // A GCHandle is allocated at most once, under a lock, and it keeps this view model
            // from being collected while the handle stays allocated.
            lock (this.gcHandleLock)
            {
                if (!this.hRvm.IsAllocated)
                {
                    this.hRvm = GCHandle.Alloc(this);
                }
            }

            this.IsAttendeeUnmuteEnabled = !meeting.DisableAttendeeUnmute;
            // Event mode is on only when the meeting disables both recording and remote mute.
            this.IsEventModeEnabled = meeting.DisableRecordMeeting && meeting.DisableRemoteMute;

            if (this.currentMeeting.ParticipationForCurrentUser != null)
            {
                this.isCurrentUserSpeaker = this.currentMeeting.ParticipationForCurrentUser.IsSpeaker;
            }

            // Participations are sorted into the roster lists only when the call has a
            // participation list.
            if (meeting.Call.Participations != null)
            {
                this.AssignParticipations(meeting.Call);
            }

            // The roster is shown before audio starts, and both use the same profile id.
            this.ShowRoster(currentUserProfileId, currentUserProfileDisplayName);
            this.StartAudio(currentUserProfileId, meeting.Call);

            // The field is set directly and the change is raised by hand, so bindings update. The
            // recorded notice is then shown only if the call is already recording.
            this.isMeetingRecorded = meeting.Call.IsRecording;
            this.RaisePropertyChanged(() => this.IsMeetingRecorded);

            if (this.IsMeetingRecorded)
            {
                WindowManager.Instance.LaunchNewRosterNotification(meeting, RenveDex.Properties.Resources.RosterViewModel_Init_This_meeting_is_now_being_recorded_);
            }
        }

        // refreshes the device lists when the more menu opens
        public ICommand OpenMoreMenuCommand
        {
            get
            {
                // Both device lists are rebuilt every time the menu opens, so devices plugged in
                // or removed since the last open appear.
                return new DelegateCommand(() =>
                {
                    InitAudioDevices();
                    InitVideoDevices();
                });
            }
        }

        // fills the input and output device lists and selects the saved devices
        public void InitAudioDevices()
        {
            var defaultInputDevice = ConfigManager.AppSettings.DefaultInputAudioDevice;
            var defaultOutputDevice = ConfigManager.AppSettings.DefaultOutputAudioDevice;
            var devices = AudioClient.StaticAudioClient.GetAudioDevices();

            // Each list is cleared and then starts with the "same as system" placeholder, followed
            // by every device of that direction.
            InputAudioDevices.Clear();
            InputAudioDevices.Add(this.inputSameAsSystem);
            foreach (var device in devices.Where(x => x.IsInputDevice))
            {
                InputAudioDevices.Add(device);
                if (defaultInputDevice != "1")
                {
                    // A saved "1" skips matching here and selects the placeholder after the loop.
                    // An empty setting selects the device flagged as system default. Any other
                    // value selects the device whose Id matches it. If several devices match, the
                    // last one wins.
                    if (string.IsNullOrEmpty(defaultInputDevice) && device.IsSystemDefaultDevice || defaultInputDevice == device.Id)
                    {
                        SelectedInputAudioDevice = device;
                    }
                }
            }
            // If a saved id matches no attached device, the selection keeps its earlier value.
            if (defaultInputDevice == "1")
            {
                SelectedInputAudioDevice = this.inputSameAsSystem;
            }

            OutputAudioDevices.Clear();
            OutputAudioDevices.Add(this.outputSameAsSystem);
            foreach (var device in devices.Where(x => x.IsOutputDevice))
            {
                OutputAudioDevices.Add(device);
                if (defaultOutputDevice != "1")
                {
                    if (string.IsNullOrEmpty(defaultOutputDevice) && device.IsSystemDefaultDevice || defaultOutputDevice == device.Id)
                    {
                        SelectedOutputAudioDevice = device;
                    }
                }
            }
            if (defaultOutputDevice == "1")
            {
                SelectedOutputAudioDevice = this.outputSameAsSystem;
            }
        }

        private void SaveSelectedInputDevice(AudioDevice device)
        {
            // The id is written and the config is saved straight away, so the choice survives a
            // restart.
            LogManager.Instance.LogInfo(string.Format("Saving DefaultInputAudioDevice to {0}", device.Id));
            ConfigManager.AppSettings.DefaultInputAudioDevice = device.Id;
            ConfigManager.Save();
        }

        private void SaveSelectedOutputDevice(AudioDevice device)
        {
            LogManager.Instance.LogInfo(string.Format("Saving DefaultOutputAudioDevice to {0}", device.Id));
            ConfigManager.AppSettings.DefaultOutputAudioDevice = device.Id;
            ConfigManager.Save();
        }

        private AudioDevice GetSystemDefaultInputDevice()
        {
            var devices = AudioClient.StaticAudioClient.GetAudioDevices();
            // The result is null for a null or empty list, and also when no input device is
            // flagged as system default.
            if (devices == null || devices.Count() < 1)
            {
                return null;
            }
            return devices.FirstOrDefault(x => x.IsSystemDefaultDevice && x.IsInputDevice);
        }

        private AudioDevice GetSystemDefaultOutputDevice()
        {
            var devices = AudioClient.StaticAudioClient.GetAudioDevices();
            // The result is null when no output device is flagged as system default.
            return devices.FirstOrDefault(x => x.IsSystemDefaultDevice && x.IsOutputDevice);
        }

        // the chosen input device id, or null when that device is no longer attached
        private string InputDeviceId
        {
            get
            {
                // The device list is queried again on every read. For example, a stored id for a
                // headset that has since been unplugged yields null rather than an id that is no
                // longer valid.
                var devices = AudioClient.StaticAudioClient.GetAudioDevices();
                if (devices.FirstOrDefault(x => x.Id == this.inputDeviceId) != null)
                {
                    return this.inputDeviceId;
                }
                return null;
            }
        }

        // the chosen output device id, or null when that device is no longer attached
        private string OutputDeviceId
        {
            get
            {
                // This works the same way as InputDeviceId but checks outputDeviceId, so a removed
                // speaker gives null.
                var devices = AudioClient.StaticAudioClient.GetAudioDevices();
                if (devices.FirstOrDefault(x => x.Id == this.outputDeviceId) != null)
                {
                    return this.outputDeviceId;
                }
                return null;
            }
        }
    }
}
