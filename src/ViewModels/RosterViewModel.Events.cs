/*
 * Handles the roster window's device choices, app-wide events, meeting commands and per-user
 * settings. Audio picks are kept in SelectedInputAudioDevice and SelectedOutputAudioDevice and
 * resolved to ids in inputDeviceId and outputDeviceId. They are then saved and sent to the shared
 * static audio client through SetDevices, while video picks go through SetVideoCaptureDevice and
 * the app config. RegisterEvents subscribes this view model to events that end or leave the call,
 * raise poor-network dialogs, sync mute state and switch video devices. The mute commands set
 * needShowSelfMutedBanner, which ApplicationDeactivated later reads and clears to show the muted
 * banner once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using RenveDex.Managers;
using RenveDex.Models;
using System.Linq;
using RenveDex.Models.Repositories;
using System.Windows.Media.Animation;
using RenveDex.Helpers;
using RenveDex.Properties;
using RenveDex.Events;
using RestSharp;
using RenveDex.Controls;
using System.Drawing;
using RenveDex.Audio;
using RenveDex.Video;
using System.IO;
using System.IO.Compression;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
        #region user audios/videos devices setting and method
        /// <summary>
        /// Builds a new command on every get. The handler ignores a null device, and a device equal
        /// to the current selection for its direction changes nothing but still reaches SetDevices.
        /// The input check comes first, so a device flagged as both input and output only updates
        /// the input side.
        /// </summary>
        public ICommand SelectDeviceCommand
        {
            get
            {
                return new DelegateCommandWithParam<AudioDevice>(device =>
                {
                    if (device == null)
                    {
                        return;
                    }

                    if (device.IsInputDevice)
                    {
                        if (!device.Equals(SelectedInputAudioDevice))
                        {
                            SelectedInputAudioDevice = device;

                            // Choosing the entry whose Id is "1" stores the system default input
                            // device's Id in inputDeviceId, while SelectedInputAudioDevice keeps
                            // the chosen entry; any other Id is stored as it is.
                            if (device.Id == "1")
                            {
                                AudioDevice default_device = GetSystemDefaultInputDevice();

                                // This is an edge case where we have unplugged the last input device and we are here before the callback.
                                if (default_device == null)
                                {
                                    LogManager.Instance.LogError("This is an edge case where we have unplugged the last input device and we are here before the callback.");
                                    // Returning here skips both saving and SetDevices, although
                                    // SelectedInputAudioDevice has already been changed to the
                                    // chosen entry.
                                    return;
                                }

                                inputDeviceId = default_device.Id;
                            }
                            else
                            {
                                inputDeviceId = device.Id;
                            }

                            // Saves the selected entry object itself, which in the Id "1" case is
                            // that entry rather than the resolved default device.
                            SaveSelectedInputDevice(device);
                        }
                    }
                    else if (device.IsOutputDevice)
                    {
                        if (!device.Equals(SelectedOutputAudioDevice))
                        {
                            SelectedOutputAudioDevice = device;

                            // Same resolution as the input side: Id "1" sets outputDeviceId to the
                            // current system default output device's Id, and a missing default
                            // returns before saving or SetDevices.
                            if (device.Id == "1")
                            {
                                AudioDevice default_device = GetSystemDefaultOutputDevice();
                                
                                // This is an edge case where we have unplugged the last output device and we are here before the callback.
                                if (default_device == null)
                                {
                                    LogManager.Instance.LogError("This is an edge case where we have unplugged the last output device and we are here before the callback.");
                                    return;
                                }

                                outputDeviceId = default_device.Id;
                            }
                            else
                            {
                                outputDeviceId = device.Id;
                            }

                            SaveSelectedOutputDevice(device);
                        }
                    }

                    // Reached for every non-null device that did not hit an early return,
                    // including an unchanged selection or a device flagged as neither input nor
                    // output, so the current ids are pushed again.
                    SetDevices();
                });
            }
        }

        /// <summary>
        /// Sends the current input and output ids to the shared static audio client, and does
        /// nothing while that client is null. After the call, if InputDeviceId or OutputDeviceId
        /// reads null or empty, the matching selection falls back to inputSameAsSystem or
        /// outputSameAsSystem, so the UI shows that entry whenever no concrete id is set.
        /// </summary>
        private void SetDevices()
        {
            if (AudioClient.StaticAudioClient == null)
            {
                return;
            }

            AudioClient.StaticAudioClient.SetDevices(InputDeviceId, OutputDeviceId);

            if (string.IsNullOrEmpty(InputDeviceId))
            {
                SelectedInputAudioDevice = inputSameAsSystem;
            }

            if (string.IsNullOrEmpty(OutputDeviceId))
            {
                SelectedOutputAudioDevice = outputSameAsSystem;
            }
        }

        /// <summary>
        /// The backing field is also written directly by the VideoDeviceSetEvent handler, which
        /// bypasses this setter and so raises no change notification.
        /// </summary>
        public VideoCaptureDevice SelectedVideoCaptureDevice
        {
            get
            {
                return selectedVideoCaptureDevice;
            }
            set
            {
                SetValueAndRaiseEvent(ref selectedVideoCaptureDevice, value, () => SelectedVideoCaptureDevice);
            }
        }

        public ObservableCollection<VideoCaptureDevice> VideoCaptureDevices
        {
            get
            {
                return videoCaptureDevices;
            }
        }

        /// <summary>
        /// Clears the observable list before refilling it from VideoClient, so repeated calls do
        /// not duplicate entries. The current device is looked up only when nothing is selected yet
        /// and at least one device was found. An existing selection is kept even if it is missing
        /// from the refreshed list.
        /// </summary>
        public void InitVideoDevices()
        {
            videoCaptureDevices.Clear();
            var devices = RenveDex.Video.VideoClient.GetVideoCaptureDevices();
            foreach (var device in devices)
            {
                videoCaptureDevices.Add(device);
            }
            if (SelectedVideoCaptureDevice == null && videoCaptureDevices.Any())
            {
                SelectedVideoCaptureDevice = RenveDex.Video.VideoClient.GetCurrentVideoCaptureDevice();
            }
        }


        public ICommand SelectVideoCaptureDeviceCommand
        {
            get
            {
                // The handler calls Equals on the passed device, so the command expects a non-null
                // parameter. Passing the device that is already selected does nothing.
                return new DelegateCommandWithParam<VideoCaptureDevice>(device =>
                {
                    if (!device.Equals(SelectedVideoCaptureDevice))
                    {
                        SelectedVideoCaptureDevice = device;
                        SetVideoCaptureDevice();
                    }
                });
            }
        }

        /// <summary>
        /// Applies the selected capture device and stores its Id as DefaultVideoCaptureDevice,
        /// saving the config at once so the choice is kept for later runs. With VideoClient null or
        /// no device selected, neither the device nor the setting changes.
        /// </summary>
        private void SetVideoCaptureDevice()
        {
            if (VideoClient == null)
            {
                return;
            }

            if (SelectedVideoCaptureDevice != null)
            {
                string deviceId = SelectedVideoCaptureDevice.Id;
                SetCurrentVideoCaptureDevice(deviceId);
                ConfigManager.AppSettings.DefaultVideoCaptureDevice = deviceId;
                ConfigManager.Save();
            }
        }

        /// <summary>
        /// Subscribes this view model to application events, with itself as the subscriber of each
        /// registration. Both the end-call and the leave-call events end in LeaveMeeting.
        /// </summary>
        private void RegisterEvents()
        {
            EventManager.Instance.Register<NetworkIsPoorEvent>(this, ((arg) => HandleAudioDownIsPoorEvent(arg)));
            EventManager.Instance.Register<EndCallEvent>(this, ((arg) => HandleEndCallEvent(arg)));
            EventManager.Instance.Register<LeaveCallEvent>(this, arg => LeaveMeeting());
            // A screen-session stop whose Sender is anything other than "Roster" clears
            // IsPresenting; one sent by "Roster" is ignored here.
            EventManager.Instance.Register<StopScreenSessionReceiverEvent>(this, arg =>
            {
                if (!"Roster".Equals(arg.Sender))
                {
                    IsPresenting = false;
                }
            });
            EventManager.Instance.Register<ApplicationDeactivatedEvent>(this, ApplicationDeactivated);
            EventManager.Instance.Register<SetMuteToCurrentUserEvent>(this, arg => IsCurrentUserMuted = arg.IsCurrentUserMuted);

            // Compares by Id and writes the backing field directly, then applies and saves the
            // device through SetVideoCaptureDevice. An event carrying the Id that is already
            // selected does nothing.
            EventManager.Instance.Register<VideoDeviceSetEvent>(this, arg =>
                {
                    if (selectedVideoCaptureDevice == null || selectedVideoCaptureDevice.Id != arg.VideoDevice.Id)
                    {
                        selectedVideoCaptureDevice = arg.VideoDevice;
                        SetVideoCaptureDevice();
                    }
                });

            EventManager.Instance.Register<RefreshEvmevoTitleEvent>(this, OnRefreshEvmevoTitleEvent);

            // Shows the roster window, or the join-by-PIN window for anonymous users, then shows
            // the roster window and runs the unread-messages command, which expands the attendees
            // sidebar.
            EventManager.Instance.Register<ViewMeetingChatEvent>(this, arg =>
            {
                if (!this.IsAnonymous)
                {
                    WindowManager.Instance.ShowWindow(typeof(RosterViewModel), null, null);
                }
                else
                {
                    WindowManager.Instance.ShowWindow(typeof(JoinByPinViewModel), null, null);
                }

                WindowManager.Instance.ShowWindow(typeof(RosterViewModel), null, null);
                ViewUnreadChatMessagesCommand.Execute(null);
            });

            EventManager.Instance.Register<NetworkDiagnosticEvent>(this, arg =>
            {
                NetworkDiagnosticHelper.ShowNetworkDiagnosticDialog();
            });
        }

        /// <summary>
        /// Returns 0 when there is no current chat and otherwise reads the chat's own counter,
        /// which WindowActivatedCommand resets.
        /// </summary>
        public int UnreadMessageCount
        {
            get
            {
                if (CurrentMeetingChat == null)
                {
                    return 0;
                }
                return CurrentMeetingChat.UnreadMessageCount;
            }
        }

        /// <summary>
        /// Picks the dialog by video state: while viewing video it offers to turn video off,
        /// otherwise it offers dial-in. Each kind is shown only while its counter is below 2 and
        /// none of that kind is open, and each showing adds 1. For example, with
        /// networkIsPoorDialogShown at 1 and no dialog up, the video dialog appears and the counter
        /// becomes 2, so later events while viewing video are only logged. Returns null in every
        /// case.
        /// </summary>
        private object HandleAudioDownIsPoorEvent(NetworkIsPoorEvent arg)
        {
            LogManager.Instance.LogInfo(string.Format("Received NetworkIsPoorEvent", new object[] { }));

            if (this.IsViewingVideo && (!networkIsPoorDialogIsUp) && (networkIsPoorDialogShown < 2))
            {
                // The open flag is set before showing and cleared in the result callback, so
                // events that arrive while this dialog is up are dropped.
                networkIsPoorDialogIsUp = true;
                networkIsPoorDialogShown += 1;

                DialogHelper.Instance.ShowDialogEx(this,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Poor_Internet_Connection,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Poor_Internet_Connection,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Your_Internet_connection_does_not_appear_to_be_strong_enough_for_both_audio_and_video_at_this_time__Turn_off_video_to_ensure_the_best_audio_quality_,
                           new string[] { Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Turn_Off_Video, Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Ignore },
                           SystemIcons.Information,
                           result =>
                           {
                               networkIsPoorDialogIsUp = false;
                               // A result of 0 turns off both video viewing and the video view;
                               // any other result only clears the open flag.
                               if (result == 0)
                               {
                                   IsViewingVideo = false;
                                   IsVideoViewVisible = false;
                               }
                           },
                           null,
                           1);
            }
            else if (!this.IsViewingVideo && (!networkIsPoorWithoutVideoDialogIsUp) && (networkIsPoorDialogShownWithoutVideo < 2))
            {
                networkIsPoorWithoutVideoDialogIsUp = true;
                networkIsPoorDialogShownWithoutVideo += 1;

                DialogHelper.Instance.ShowDialogEx(this,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Poor_Internet_Connection,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Poor_Internet_Connection,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Your_Internet_connection_does_not_appear_to_be_strong_enough_for_Internet_audio_at_this_time__Would_you_like_to_dial_in_from_your_phone_instead_,
                           new string[] { Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Dial_In, Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Ignore },
                           SystemIcons.Information,
                           result =>
                           {
                               networkIsPoorWithoutVideoDialogIsUp = false;
                               if (result == 0)
                               {
                                   ShowJoinByDialin();
                               }
                           },
                           null,
                           1);
            }

            return null;
        }

        /// <summary>
        /// Copies the meeting and user first so the dial-in number and passcode can still be looked
        /// up after LeaveMeeting has run. With no meeting, the user still leaves but no dialog is
        /// shown.
        /// </summary>
        private void ShowJoinByDialin()
        {
            Meeting tempMeeting = this.CurrentMeeting;
            Profile tempUser = this.CurrentUser;
            // Leaving happens before the dial-in dialog appears, so the details are shown after
            // the user is already out of the meeting.
            this.LeaveMeeting();
            if (tempMeeting != null)
            {
                string dialIn = tempMeeting.GetDialInForProfile(tempUser);
                string passcode = tempMeeting.GetPasscodeForProfile(tempUser);

                // Shows the dial-in number and formatted PIN with a single Close button; a result
                // of 0 only logs the dial-in details with the user's Id.
                DialogHelper.Instance.ShowDialogEx(this,
                           Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Dial_In,
                           string.Format(Properties.Resources.RosterViewModel_ShowJoinByDialin_, dialIn, MeetingPinHelper.GetFormattedPIN(passcode)),
                           "",
                           new string[] { Properties.Resources.RosterViewModel_ShowJoinByDialin_Close },
                           SystemIcons.Information,
                           res =>
                           {
                               if (res == 0)
                               {
                                   LogManager.Instance.LogInfo(string.Format("Poor Connection, Join by dial-in. Dialin info {0} to user {1}", dialIn, tempUser.Id));
                               }
                           });
            }
        }

        #endregion

        #region event related with self-muted banner show or hide
        /// <summary>
        /// Window deactivation runs the same banner logic as ApplicationDeactivatedEvent, passing
        /// null because ApplicationDeactivated never reads its argument.
        /// </summary>
        public ICommand WindowDeactivatedCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    ApplicationDeactivated(null);
                });
            }
        }

        /// <summary>
        /// The unread chat count is cleared only when the attendees sidebar is expanded and a chat
        /// exists; otherwise activation leaves it unchanged.
        /// </summary>
        public ICommand WindowActivatedCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (this.IsAttendeesSidebarExpanded && this.CurrentMeetingChat != null)
                    {
                        this.CurrentMeetingChat.UnreadMessageCount = 0;
                    }
                });
            }
        }

        public ICommand ViewUnreadChatMessagesCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    //Ensure chat bar is opened
                    if (!this.IsAttendeesSidebarExpanded)
                    {
                        this.IsAttendeesSidebarExpanded = true;
                    }
                });
            }
        }

        /// <summary>
        /// Shows the muted banner at most once per arming: the flag set by the mute commands is
        /// cleared first, so later deactivations do nothing until it is set again. If the user is
        /// no longer muted or no meeting exists, the flag is still cleared and no banner appears.
        /// The meeting is captured before the banner launch is queued through UIRunner, and its
        /// summary becomes the banner text.
        /// </summary>
        private void ApplicationDeactivated(ApplicationDeactivatedEvent e)
        {
            if (needShowSelfMutedBanner)
            {
                needShowSelfMutedBanner = false;
                if (this.IsCurrentUserMuted)
                {
                    Meeting tempMeeting = CurrentMeeting;
                    if (tempMeeting != null)
                    {
                        UIRunner.Instance.BeginInvoke(() =>
                        {
                            WindowManager.Instance.LaunchNewMutedBanner(tempMeeting.Summary, Properties.Resources.RosterViewModel_ApplicationDeactivated_Muted, true);
                        });
                    }
                }
            }
        }

        private void HandleEndCallEvent(EndCallEvent arg)
        {
            this.LeaveMeeting();
        }

        /// <summary>
        /// Passes the command parameter through to EndMeeting and is enabled by CanExecute.
        /// </summary>
        public ICommand EndCall
        {
            get
            {
                return new DelegateCommandWithParam(new Action<object>(EndMeeting), () => CanExecute());
            }
        }

        public ICommand WindowClosing
        {
            get
            {
                return new DelegateCommand(CleanupAndRemove, CanExecute);
            }
        }

        /// <summary>
        /// While presenting, closing only hides the roster and keeps the meeting. Otherwise a
        /// multiperson or scheduled meeting is left and any other meeting is ended; with no current
        /// meeting nothing happens.
        /// </summary>
        private void CleanupAndRemove()
        {
            Meeting tempMeeting = this.CurrentMeeting;          

            if (isPresenting)
            {
                this.IsRosterVisible = false;
                return;
            }
            if (tempMeeting != null)
            {
                if (tempMeeting.IsMultipersonOrScheduled)
                {
                    LeaveMeeting();
                }
                else
                {
                    EndMeeting(null);
                }
            }                   
        }

        public ICommand SendDialIn
        {
            get
            {
                return new DelegateCommandWithParam(new Action<object>(GetDialIn), () => CanExecute());
            }
        }

        public ICommand RemoveFromPresenters
        {
            get
            {
                return new DelegateCommandWithParam(new Action<object>(OnRemoveFromPresenters), null);
            }
        }

        /// <summary>
        /// Acts only on a CallParticipation parameter while a meeting exists; any other object does
        /// nothing. The request carries a one-element list with that participation's Id, and
        /// success or failure is only logged.
        /// </summary>
        private void OnRemoveFromPresenters(object obj)
        {
            Meeting meeting = this.CurrentMeeting;

            if (meeting != null)
            {
                CallParticipation callParticipation = obj as CallParticipation;

                if (callParticipation != null)
                {
                    List<long?> attendeeIds = new List<long?>();
                    attendeeIds.Add(callParticipation.Id);

                    EvmevoRepository<CallRemoveSpeakers>.Instance.Create(new CallRemoveSpeakers { Call = CurrentMeeting.Call, ParticipationIds = attendeeIds },
                        ok => { LogManager.Instance.LogInfo("Successfully removing speakers..."); },
                        err => { LogManager.Instance.LogError("Error removing speakers..."); }
                    );
                }
            }
        }

        public ICommand SendDialInToNotPresent
        {
            get
            {
                return new DelegateCommand(OnSendDialInToNotPresent, CanExecute);
            }
        }

        /// <summary>
        /// Calls SendDialInInfo once for the profile of each participation whose status is anything
        /// other than present.
        /// </summary>
        private void OnSendDialInToNotPresent()
        {
            Meeting meeting = CurrentMeeting;

            if (meeting != null)
            {
                foreach (var callParticipation in meeting.Call.Participations.Where(x => x.Status != CallParticipationStatus.present))
                {
                    SendDialInInfo(callParticipation.Profile);
                }
            }
        }
        #endregion

        #region chat related
        public ICommand SendMessage
        {
            get
            {
                return new DelegateCommandWithParam(new Action<object>(SendMess), new Func<bool>(CanExecute));
            }
        }
        #endregion

        #region mute related
        /// <summary>
        /// Does not change mute state itself; it reads IsCurrentUserMuted as it stands. When muted
        /// it sets the banner flag for the next deactivation, otherwise it clears the flag and
        /// closes any open banner.
        /// </summary>
        public ICommand MuteCommand
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        if (IsCurrentUserMuted)
                        {
                            needShowSelfMutedBanner = true;
                        }
                        else
                        {
                            needShowSelfMutedBanner = false;
                            WindowManager.Instance.CloseMutedBanner();
                        }
                    });
            }
        }

        /// <summary>
        /// Toggles mute directly and unchecks the mute menu. Unmuting clears the banner flag and
        /// closes the banner, while muting sets the flag so the banner appears on the next
        /// deactivation.
        /// </summary>
        public ICommand MuteSelfCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    IsMuteMenuChecked = false;
                    if (IsCurrentUserMuted)
                    {
                        IsCurrentUserMuted = false;
                        needShowSelfMutedBanner = false;
                        WindowManager.Instance.CloseMutedBanner();
                    }
                    else
                    {
                        IsCurrentUserMuted = true;
                        needShowSelfMutedBanner = true;
                    }
                });
            }
        }

        public ICommand MuteAllCommand
        {
            get
            {
                return new DelegateCommand(OnMuteAll);
            }
        }

        /// <summary>
        /// Unchecks the menu first, then sends mute-all only when a meeting exists and
        /// CanExecuteRemoteMute allows it. Both callbacks are null, so the outcome is not handled
        /// here.
        /// </summary>
        private void OnMuteAll()
        {
            IsMuteMenuChecked = false;

            Meeting meeting = CurrentMeeting;
            if (meeting != null)
            {
                if (!CanExecuteRemoteMute())
                {
                    return;
                }

                meeting.Call.SendMuteAll(null, null);
            }
        }

        public bool IsMuteAllOnJoinChecked
        {
            get
            {
                return _isMuteAllOnJoinChecked;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isMuteAllOnJoinChecked, value, () => IsMuteAllOnJoinChecked, isMuteAllOnJoinCheckedLock);
            }
        }
        #endregion

        #region caller add presenter
        public ICommand AddCallerCommand
        {
            get
            {
                return new DelegateCommand(OnAddCaller);
            }
        }

        public ICommand AddPresentersCommand
        {
            get
            {
                return new DelegateCommand(OnAddPresenters);
            }
        }

        /// <summary>
        /// Loads the call's non-speaker participations, then opens a modal contact picker listing
        /// their profiles. childVM holds the open picker, and the selection is applied only if
        /// childVM is still non-null and SelectedProfiles is set once the modal call returns.
        /// </summary>
        private void OnAddPresenters()
        {
            Meeting curMeeting = CurrentMeeting;

            if (curMeeting != null)
            {
                var request = new CallNonSpeakers { Call = curMeeting.Call };

                EvmevoRepository<CallNonSpeakers>.Instance.Load(request,
                    null,
                    (ok) =>
                    {
                        ContactsSelectorViewModel viewModel = new ContactsSelectorViewModel(Properties.Resources.RosterViewModel_OnAddPresenters_Add_Presenters, (from entry in ok select entry.Profile).ToList(), Properties.Resources.RosterViewModel_OnAddPresenters_Add, null, true);
                        childVM = viewModel;
                        WindowManager.Instance.ShowModalWindow(typeof(ContactsSelectorViewModel), true, viewModel, typeof(RosterViewModel));

                        if (childVM != null)
                        {
                            if (viewModel.SelectedProfiles != null)
                            {
                                if (curMeeting != null)
                                {
                                    childVM = null;

                                    List<long?> attendeeIds = new List<long?>();

                                    foreach (Profile profile in viewModel.SelectedProfiles)
                                    {
                                        // Maps each chosen profile back to its non-speaker
                                        // participation by profile Id, because the add request
                                        // takes participation Ids; profiles with no match are
                                        // skipped. For example, picking two profiles where only
                                        // one is in the loaded list sends one Id.
                                        CallNonSpeakers nonSpeaker = ok.FirstOrDefault(x => x.Profile.Id == profile.Id);

                                        if (nonSpeaker != null)
                                        {
                                            attendeeIds.Add(nonSpeaker.Id);
                                        }                                        
                                    }

                                    // The request is sent even when no Id was collected. A failure
                                    // logs the message and shows a general error.
                                    EvmevoRepository<CallAddSpeakers>.Instance.Create(new CallAddSpeakers { Call = curMeeting.Call, ParticipationIds = attendeeIds },
                                        callback => { LogManager.Instance.LogInfo("Successfully adding speakers..."); },
                                        err => { LogManager.Instance.LogError("Error adding speakers..." + err.Message); err.ShowGeneralError(true); }
                                    );
                                }
                            }
                        }
                    }
                ,
                    err => { LogManager.Instance.LogError("Error loading non speakers..." + err.Message); err.ShowGeneralError(true);  });
            }         
        }

        public ICommand VideoAlwaysInFrontCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    return;
                }
               , () => { return ShowVideoAlwaysInFront; });
            }
        }

        /// <summary>
        /// Opens the invite picker seeded with the meeting's attendees and, as with presenters,
        /// acts only if childVM is still set after the modal returns. Each selected profile gets
        /// its own add-caller request, so one failure does not stop the rest. Every success shows
        /// the roster and expands the attendees sidebar.
        /// </summary>
        private void OnAddCaller()
        {
            Meeting curMeeting = CurrentMeeting;

            if (curMeeting != null)
            {
                ContactSelectViewModel viewModel = new ContactSelectViewModel(DialogType.InviteOthers, "", curMeeting.Attendees);
                childVM = viewModel;

                WindowManager.Instance.ShowModalWindow(typeof(ContactSelectViewModel), true, viewModel, typeof(RosterViewModel));

                if (childVM != null)
                {
                    if (viewModel.SelectedProfiles != null)
                    {
                        if (curMeeting != null)
                        {
                            childVM = null;

                            foreach (Profile profile in viewModel.SelectedProfiles)
                            {
                                EvmevoRepository<MeetingAddCallerAction>.Instance.Create(
                                    new MeetingAddCallerAction { Meeting = curMeeting, Profile = profile },
                                    (ok) =>
                                    {
                                        IsRosterVisible = true;
                                        IsAttendeesSidebarExpanded = true;
                                        LogManager.Instance.LogInfo(string.Format("Successfully added caller {0} to meeting {1}", profile.FullName, curMeeting.Id));
                                    },
                                    (err) =>
                                    {
                                        LogManager.Instance.LogError(string.Format("Error adding caller {0} to meeting {1}", profile.FullName, curMeeting.Id));
                                        // A paywall-disabled-for-host error shows the upgrade
                                        // dialog instead of the general error.
                                        if (err.IsPaywallDisabledForHostError())
                                        {
                                            PaywallSettingHelper.ShowPaywallSettingDisabledDialog(Properties.Resources.RosterViewModel_OnAddCaller_The_host_must_upgrade_to_Evmevo_Pro_to_allow_use_of_this_feature__Contact_sales_to_upgrade_or_start_a_free_trial_);
                                        }
                                        else
                                        {
                                            err.ShowGeneralError(true);
                                        }
                                    }
                                );
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region settings
        /// <summary>
        /// Has no backing field: each read asks UserManager, and the setter saves the value before
        /// raising the change.
        /// </summary>
        public bool NeedNotifyForAllCallEvents
        {
            get
            {
                return UserManager.Instance.GetNotifyForAllCallEvents();
            }
            set
            {
                UserManager.Instance.SaveNotifyForAllCallEvents(value);

                RaisePropertyChanged(() => this.NeedNotifyForAllCallEvents);
            }
        }

        /// <summary>
        /// Plain flag with no change notification; NeedShowPreviewForMyVideo reads it and does not
        /// reopen the video view while it is true.
        /// </summary>
        public bool IsVideoWindowManuallyClosed
        {
            get
            {
                return _isVideoWindowManuallyClosed;
            }
            set
            {
                _isVideoWindowManuallyClosed = value;
            }
        }

        /// <summary>
        /// Saving the preference also updates the video view at once. Turning it on shows a hidden
        /// view only when the flag for a manually closed window is false and IsAnyAttendeePresent
        /// holds for the call's participations. Turning it off hides a visible view unless
        /// IsAnyAttendeePresent holds for the participations other than the current user; with no
        /// meeting it always hides.
        /// </summary>
        public bool NeedShowPreviewForMyVideo
        {
            get
            {
                return UserManager.Instance.GetShowPreviewForMyVideo();
            }
            set
            {
                UserManager.Instance.SaveShowPreviewForMyVideo(value);

                RaisePropertyChanged(() => this.NeedShowPreviewForMyVideo);

                if (value)
                {
                    if (!IsVideoWindowManuallyClosed && !IsVideoViewVisible)
                    {
                        Meeting tempMeeting = this.CurrentMeeting;
                        if (tempMeeting != null && IsAnyAttendeePresent(tempMeeting.Call.CallParticipations))
                        {
                            this.IsVideoViewVisible = true;
                        }
                    }
                }
                else
                {
                    if (this.IsVideoViewVisible)
                    {
                        Meeting tempMeeting = this.CurrentMeeting;
                        // Don't hide preview if there are attendees are coming. (Video about to come)
                        if (tempMeeting == null || !IsAnyAttendeePresent(tempMeeting.Call.CallParticipations.Where(cp => !cp.IsCurrentUser)))
                        {
                            this.IsVideoViewVisible = false;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
