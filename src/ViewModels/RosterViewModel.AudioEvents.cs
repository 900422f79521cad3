/*
 * Handles the audio side of a meeting for the roster view model. Connection events, session start
 * results, native device callbacks and volume and quality updates arrive here, and each one
 * becomes a dialog, an audio cue, a device choice or a change to a participant. Calls to
 * LeaveMeeting and DisableAudio that come from these events run on new threads, so the handlers
 * return without waiting for them. The reconnect path shares state across calls:
 * reconnectingStatusDialog holds the window opened at RECONNECT_START so later events can close
 * it, and _firewall_UX_Shown_for_audio makes the first failure show the firewall dialog and later
 * failures show the reconnect prompt.
 */
using System.Linq;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, System.IDisposable
    {
        /// <summary>
        /// Turns one connection event from the audio layer into UI and session actions. Each case
        /// ends with return, and an event value with no case falls through the switch and changes
        /// nothing.
        /// </summary>
        private void OnConnectionEvent(RenveDex.Audio.ConnectionEvent conEvent)
        {
            switch (conEvent)
            {
                case RenveDex.Audio.ConnectionEvent.RECONNECT_FAILED:
                    // Failure order: tear down screen and video, swap the looping reconnecting cue
                    // for the failed cue, close the reconnecting notice if one was opened, then
                    // let ShowReconnectDialog decide between the firewall dialog and the reconnect
                    // prompt.
                    CloseScreenAndVideo();
                    RenveDex.Audio.AudioSessionManager.Instance.StopAudioCue(RenveDex.Audio.AudioCue.AudioCueReconnecting);
                    RenveDex.Audio.AudioSessionManager.Instance.PlayAudioCue(RenveDex.Audio.AudioCue.AudioCueReconnectFailed);
                    RenveDex.Managers.LogManager.Instance.LogError("Call reconnect failed");
                    // The field is set only in the RECONNECT_START callback, so it is null if no
                    // reconnect ever started or its window was never delivered.
                    if (reconnectingStatusDialog != null)
                    {
                        RenveDex.Managers.WindowManager.Instance.CloseNotificationWindow(reconnectingStatusDialog, null);
                    }

                    this.ShowReconnectDialog();
                    return;
                case RenveDex.Audio.ConnectionEvent.CONNECTION_FAILURE:
                    // Unlike RECONNECT_FAILED, this case touches no cues and no reconnecting
                    // notice.
                    CloseScreenAndVideo();
                    RenveDex.Managers.LogManager.Instance.LogError("Call connection failed");
                    this.ShowReconnectDialog();
                    return;
                case RenveDex.Audio.ConnectionEvent.RECONNECT_START:
                    // The video and screen view models may not exist yet, so each is checked
                    // before it is paused or marked.
                    if (vcvm != null)
                    {
                        vcvm.PauseAll();
                    }

                    if (scvm != null)
                    {
                        scvm.ShowPaused = true;
                    }

                    RenveDex.Managers.LogManager.Instance.LogInfo("Call Reconnect Start");
                    // The reconnecting cue is started with the extra true argument; RECONNECT_OK
                    // and RECONNECT_FAILED both stop it by name.
                    RenveDex.Audio.AudioSessionManager.Instance.PlayAudioCue(RenveDex.Audio.AudioCue.AudioCueReconnecting, true);
                    // The notice is requested from a new thread and its window arrives in a
                    // callback. reconnectingStatusDialog is set inside that callback, so a
                    // RECONNECT_OK that comes before it sees null and cannot close the notice.
                    new System.Threading.Thread(delegate ()
                    {
                        RenveDex.Managers.WindowManager.Instance.ShowNotificationWindow(typeof(RenveDex.Controls.AudioReconnect), delegate (System.Windows.Window win)
                        {
                            reconnectingStatusDialog = win;
                            // The fields are filled through UIRunner because the window's
                            // DataContext and CurrentMeeting are read from the callback's thread.
                            RenveDex.Helpers.UIRunner.Instance.Invoke(System.Windows.Threading.DispatcherPriority.Normal, delegate
                            {
                                RenveDex.ViewModels.AudioReconnectViewModel audioReconnectViewModel = win.DataContext as RenveDex.ViewModels.AudioReconnectViewModel;
                                RenveDex.Models.Meeting call = CurrentMeeting;
                                // If the DataContext is not an AudioReconnectViewModel or there is
                                // no current meeting, the notice stays open without dial-in
                                // details.
                                if (audioReconnectViewModel != null && call != null)
                                {
                                    audioReconnectViewModel.DialIn = call.GetDialInForProfile(CurrentUser);
                                    // The passcode for the current user is formatted by
                                    // MeetingPinHelper before it is shown.
                                    audioReconnectViewModel.Passcode = RenveDex.Helpers.MeetingPinHelper.GetFormattedPIN(call.GetPasscodeForProfile(CurrentUser));
                                    audioReconnectViewModel.window = win;
                                }
                            });
                        }, null);
                    }).Start();
                    return;
                case RenveDex.Audio.ConnectionEvent.RECONNECT_OK:
                    // Reverses RECONNECT_START: video resumes, the paused overlay is cleared, the
                    // notice closes and the reconnecting cue gives way to the reconnected cue.
                    if (vcvm != null)
                    {
                        vcvm.UnPauseAll();
                    }

                    if (scvm != null)
                    {
                        scvm.ShowPaused = false;
                    }

                    RenveDex.Managers.LogManager.Instance.LogInfo("Call connected");
                    if (reconnectingStatusDialog != null)
                    {
                        RenveDex.Managers.WindowManager.Instance.CloseNotificationWindow(reconnectingStatusDialog, null);
                    }

                    RenveDex.Audio.AudioSessionManager.Instance.StopAudioCue(RenveDex.Audio.AudioCue.AudioCueReconnecting);
                    RenveDex.Audio.AudioSessionManager.Instance.PlayAudioCue(RenveDex.Audio.AudioCue.AudioCueReconnected);
                    return;
                case RenveDex.Audio.ConnectionEvent.RECONNECT_CANCELLED:
                    // A cancelled reconnect leaves the meeting with no dialog.
                    new System.Threading.Thread(delegate ()
                    {
                        this.LeaveMeeting();
                    }).Start();
                    return;
                case RenveDex.Audio.ConnectionEvent.SERVER_HUNGUP_OTHER_DEVICE:
                    // The leave thread starts before the dialog is shown, so leaving goes on while
                    // the user reads the notice; the dialog is owned by the app window view model
                    // rather than this roster.
                    new System.Threading.Thread(delegate ()
                    {
                        this.LeaveMeeting();
                    }).Start();
                    RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(RenveDex.Managers.WindowManager.Instance.GetAppWindowViewModel(), RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Call, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_You_have_joined_this_call_from_another_device_, null, new string[]
                    {
                        RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
                    }, System.Drawing.SystemIcons.Information);
                    return;
                case RenveDex.Audio.ConnectionEvent.SERVER_HUNGUP_DISCONNECT_AUDIO:
                    // Same message as SERVER_HUNGUP_OTHER_DEVICE, but only audio is disabled here;
                    // the meeting itself is not left.
                    new System.Threading.Thread(delegate ()
                    {
                        this.DisableAudio();
                    }).Start();
                    RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Call, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_You_have_joined_this_call_from_another_device_, null, new string[]
                    {
                        RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
                    }, System.Drawing.SystemIcons.Information);
                    return;

                case RenveDex.Audio.ConnectionEvent.SERVER_HUNGUP_CALL_FULL:
                    // Here the error dialog comes first, with a null owner, and the leave thread
                    // starts only after ShowDialogEx returns.
                    RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(null, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Unable_to_Join_Meeting, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Unable_to_Join_Meeting, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_This_meeting_has_reached_the_maximum_number_of_attendees__You_will_not_be_able_to_join_the_meeting_, new string[]
                    {
                        RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
                    }, System.Drawing.SystemIcons.Error);
                    new System.Threading.Thread(delegate ()
                    {
                        this.LeaveMeeting();
                    }).Start();
                    return;
                case RenveDex.Audio.ConnectionEvent.PROXY_AUTH_ERROR:
                    // Sends ProxyAuthErrorEvent through the EventManager and shows no dialog here,
                    // then leaves the meeting.
                    RenveDex.Managers.EventManager.Instance.Send(new RenveDex.Events.ProxyAuthErrorEvent());
                    new System.Threading.Thread(delegate ()
                    {
                        this.LeaveMeeting();
                    }).Start();
                    return;
                case RenveDex.Audio.ConnectionEvent.SERVER_HUNGUP:
                    RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Unable_to_Join_Meeting, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Unable_to_Join_Meeting, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_The_audio_server_has_disconnected_you___Please_check_your_meeting_and_try_again_, new string[]
                    {
                        RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
                    }, System.Drawing.SystemIcons.Error);
                    new System.Threading.Thread(delegate ()
                    {
                        this.LeaveMeeting();
                    }).Start();
                    return;
                case RenveDex.Audio.ConnectionEvent.START_AUDIO:
                    // Reports a failed audio device start and then leaves the meeting, the same
                    // dialog-then-leave order as SERVER_HUNGUP.
                    RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Start_Audio_Fail, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Start_Audio_Fail, RenveDex.Properties.Resources.RosterViewModel_OnConnectionEvent_Could_Not_Start_Audio_Device, new string[]
                    {
                        RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
                    }, System.Drawing.SystemIcons.Error);
                    new System.Threading.Thread(delegate ()
                    {
                        this.LeaveMeeting();
                    }).Start();
                    return;
            }
        }

        /// <summary>
        /// Firewall prompt used on the first audio connection failure. Button 0 (Dial In) switches
        /// to the join-by-dial-in flow, button 1 (Exit Meeting) leaves, and any other result does
        /// nothing, which leaves the meeting running without audio.
        /// </summary>
        private void ShowAudioClientConnectIssueDialog()
        {
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowScreenClientConnectIssueDialog_Unable_to_Connect, RenveDex.Properties.Resources.RosterViewModel_ShowAudioClientConnectIssueDialog_Unable_to_Connect_to_Audio_Server, RenveDex.Properties.Resources.RosterViewModel_ShowAudioClientConnectIssueDialog_Evmevo_was_not_able_to_connect_to_the_Audio_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_switch_to_dial_in_, new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_HandleAudioDownIsPoorEvent_Dial_In,
                RenveDex.Properties.Resources.RosterViewModel_ShowAudioClientConnectIssueDialog_Exit_Meeting
            }, System.Drawing.SystemIcons.Error, delegate (int result)
            {
                if (result == 0)
                {
                    this.ShowJoinByDialin();
                    return;
                }
                if (result == 1)
                {
                    this.LeaveMeeting();
                }
            }, null, 0);
        }

        /// <summary>
        /// Called on connection failure, reconnect failure and non-init session failure. The first
        /// call only shows the firewall prompt and sets the flag, so every later call goes straight
        /// to the Reconnect/Leave prompt.
        /// </summary>
        private void ShowReconnectDialog()
        {
            if (!_firewall_UX_Shown_for_audio)
            {
                _firewall_UX_Shown_for_audio = true;
                this.ShowAudioClientConnectIssueDialog();
                return;
            }

            // result starts at -1 and changes only inside the callback. If ShowDialogEx returns
            // before the callback has set 0, the else branch leaves the meeting.
            int result = -1;
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowReconnectDialog_Network_Connection_Failed, RenveDex.Properties.Resources.RosterViewModel_ShowReconnectDialog_Network_Connection_Failed, null, new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_ShowReconnectDialog_Reconnect,
                RenveDex.Properties.Resources.RosterViewModel_ShowReconnectDialog_Leave
            }, System.Drawing.SystemIcons.Warning, delegate (int res)
            {
                result = res;
            }, null, 0);
            // Reconnect (0) restarts audio for the logged-in profile on the current meeting's
            // call. With no current meeting nothing happens at all; with a meeting but no profile
            // the meeting is left.
            if (result == 0)
            {
                RenveDex.Models.Meeting call = CurrentMeeting;
                if (call != null)
                {
                    RenveDex.Models.Profile profile = RenveDex.Managers.UserManager.Instance.GetUser();
                    if (profile != null)
                    {
                        // The return skips LeaveMeeting below; it runs only when the profile
                        // lookup fails.
                        this.StartAudio(profile.Id.Value, call.Call);
                        return;
                    }

                    this.LeaveMeeting();
                }
            }
            else
            {
                this.LeaveMeeting();
            }
        }

        /// <summary>
        /// Any button, or any closing that calls the callback, leaves the meeting.
        /// </summary>
        private void ShowAudioInitFailedDialog()
        {
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowAudioInitFailedDialog_Audio_Failed, RenveDex.Properties.Resources.RosterViewModel_ShowAudioInitFailedDialog_Unable_to_initialize_audio, "", new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
            }, System.Drawing.SystemIcons.Warning, delegate (int result)
            {
                this.LeaveMeeting();
            });
        }

        /// <summary>
        /// Unlike the init-failure dialog, this keeps the meeting. Audio is disabled on a new
        /// thread right after ShowDialogEx returns, whatever the user picks.
        /// </summary>
        private void ShowNoMicrophoneSpeakerDialog()
        {
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowNoMicrophoneSpeakerDialog_Microphone_or_Speakers_not_Found, RenveDex.Properties.Resources.RosterViewModel_ShowNoMicrophoneSpeakerDialog_A_microphone_or_speakers_could_not_be_found__Attach_a_microphone_and_speakers_before_enabling_audio_, "", new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
            }, System.Drawing.SystemIcons.Warning, delegate (int result)
            {
            });
            new System.Threading.Thread(delegate ()
            {
                this.DisableAudio();
            }).Start();
        }

        /// <summary>
        /// Screen sharing failure is reported only; the empty callback leaves the session as it is.
        /// </summary>
        private void ShowScreenInitFailedDialog()
        {
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowScreenInitFailedDialog_Screen_Share_Init_Failed, RenveDex.Properties.Resources.RosterViewModel_ShowScreenInitFailedDialog_Unable_to_initialize_screen_sharing, "", new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
            }, System.Drawing.SystemIcons.Warning, delegate (int result)
            {
            });
        }

        /// <summary>
        /// Public, so callers outside this view model can report a missing webcam; like the other
        /// device dialogs it changes no state.
        /// </summary>
        public void ShowNoVideoDevicesInitFailedDialog()
        {
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowNoVideoDevicesInitFailedDialog_Unable_to_Start_Video, RenveDex.Properties.Resources.RosterViewModel_ShowNoVideoDevicesInitFailedDialog_There_is_no_webcam_attached_to_this_computer_, "", new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
            }, System.Drawing.SystemIcons.Warning, delegate (int result)
            {
            });
        }

        private void ShowVideoInitFailedDialog()
        {
            RenveDex.Helpers.DialogHelper.Instance.ShowDialogEx(this, RenveDex.Properties.Resources.RosterViewModel_ShowVideoInitFailedDialog_Video_Viewer_Init_Failed, RenveDex.Properties.Resources.RosterViewModel_ShowVideoInitFailedDialog_Unable_to_initialize_video_sharing, "", new string[]
            {
                RenveDex.Properties.Resources.RosterViewModel_IsCurrentUserMuted_OK
            }, System.Drawing.SystemIcons.Warning, delegate (int result)
            {
            });
        }

        /// <summary>
        /// The latest list is kept in volumeList before it is applied, so the stored copy always
        /// matches what was last pushed to the participants.
        /// </summary>
        private void OnVolumeChange(System.Collections.Generic.IList<RenveDex.Audio.VolumeMessage> list)
        {
            volumeList = list;
            this.UpdateVolume(list);
        }

        /// <summary>
        /// Same pattern as OnVolumeChange: store the latest quality list in qualityList, then apply
        /// it.
        /// </summary>
        private void OnQualityChange(System.Collections.Generic.IList<RenveDex.Audio.QualityMessage> list)
        {
            qualityList = list;
            this.UpdateQuality(list);
        }

        /// <summary>
        /// Gives each present participant the quality from the message with the matching profile
        /// id.
        /// </summary>
        private void UpdateQuality(System.Collections.Generic.IList<RenveDex.Audio.QualityMessage> list)
        {
            // Works on an array copy of presentCallParticipations, so changes to the collection
            // during the loop do not affect it.
            RenveDex.Models.CallParticipation[] array = presentCallParticipations.ToArray();
            if (array.Length > 0)
            {
                RenveDex.Models.CallParticipation[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    RenveDex.Models.CallParticipation cp = array2[i];
                    RenveDex.Audio.QualityMessage qualityMessage = (from c in list
                                                                           where c.profile_id == cp.Profile.Id
                                                                           select c).FirstOrDefault<RenveDex.Audio.QualityMessage>();
                    // A profile_id of 0 is treated as no matching message, and the participant
                    // gets quality 2. For example, a participant whose id is absent from the list
                    // gets 2, and one listed with quality 4 gets 4.
                    if (qualityMessage.profile_id == 0u)
                    {
                        cp.Quality = 2;
                    }
                    else
                    {
                        cp.Quality = qualityMessage.quality;
                    }
                }
            }
        }

        /// <summary>
        /// Sets each present participant's volume from the matching message, again over an array
        /// copy of the collection.
        /// </summary>
        private void UpdateVolume(System.Collections.Generic.IList<RenveDex.Audio.VolumeMessage> list)
        {
            RenveDex.Models.CallParticipation[] array = presentCallParticipations.ToArray();
            if (array.Length > 0)
            {
                RenveDex.Models.CallParticipation[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    RenveDex.Models.CallParticipation cp = array2[i];
                    // DefaultIfEmpty(cp.Volume) keeps the current volume when no message matches.
                    // For example, a participant at 30 with no entry stays at 30, and one with an
                    // entry of 55 becomes 55; with several matches the first wins.
                    cp.Volume = list.Where(c => c.profile_id == cp.Profile.Id).Select(c => c.volume).DefaultIfEmpty(cp.Volume).FirstOrDefault<int>();
                }
            }
        }

        /// <summary>
        /// Mirrors a remote mute onto the local user. It acts only when the current user's
        /// participation has a Muter, an audio session exists, the user is not already muted and
        /// useMyAudio is set.
        /// </summary>
        private void HandleCurrentUserMuted(RenveDex.Models.Call call)
        {
            RenveDex.Models.CallParticipation currentCallParticipation = call.CallParticipations.FirstOrDefault(cp => cp.IsCurrentUser);
            if (currentCallParticipation != null && currentCallParticipation.Muter != null)
            {
                RenveDex.Audio.IAudioSession currentSession = RenveDex.Audio.AudioSessionManager.Instance.CurrentSession;
                if (currentSession != null && !isCurrentUserMuted && useMyAudio)
                {
                    // Muted by someone else: set the muted state, play the remote-muted cue and
                    // show a banner naming the muter. If the muter is the current user, the muted
                    // flag is cleared instead.
                    if (!currentCallParticipation.Muter.IsCurrentUser)
                    {
                        RenveDex.Managers.LogManager.Instance.LogInfo("About to mute current user");
                        IsCurrentUserMuted = true;
                        RenveDex.Audio.AudioSessionManager.Instance.PlayAudioCue(RenveDex.Audio.AudioCue.AudioCueRemoteMuted);
                        // FullName is preferred; DisplayName is used when FullName is null or
                        // empty.
                        string name = (string.IsNullOrEmpty(currentCallParticipation.Muter.FullName)) ? currentCallParticipation.Muter.DisplayName : currentCallParticipation.Muter.FullName;
                        string text = RenveDex.Properties.Resources.YouWereMutedBy + name;

                        RenveDex.Models.Meeting c = CurrentMeeting;
                        // With no current meeting the mute and cue still happen, but no banner is
                        // shown.
                        if (c != null)
                        {
                            // Pots picks the banner's last argument: false for a Pots
                            // participation, true otherwise.
                            if (currentCallParticipation.Pots)
                            {
                                RenveDex.Managers.WindowManager.Instance.LaunchNewMutedBanner(RenveDex.Properties.Resources.RosterViewModel_ApplicationDeactivated_Muted, text, false);
                            }
                            else
                            {
                                RenveDex.Managers.WindowManager.Instance.LaunchNewMutedBanner(RenveDex.Properties.Resources.RosterViewModel_ApplicationDeactivated_Muted, text, true);
                            }
                        }
                    }
                    else
                    {
                        this.IsCurrentUserMuted = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the audio session starts. Audio devices are set up first, then video; an
        /// ApplicationException from video setup is shown as a message and does not stop the
        /// method, while other exception types propagate.
        /// </summary>
        private void OnStartSessionSucceed()
        {
            RenveDex.Managers.LogManager.Instance.LogInfo("Session started successfully.");
            this.AudioDevicesInitialize();
            try
            {
                this.VideoDevicesInitialize();
            }
            catch (System.ApplicationException ex)
            {
                this.ShowErrorMessage(ex.Message);
            }

            // Re-applies the current mute state to the new session after device setup, so the
            // session matches IsCurrentUserMuted.
            SetIsCurrentUserMuted(IsCurrentUserMuted);
        }

        /// <summary>
        /// Only the first AUDIO_INIT_FAILED gets a device-specific dialog. Later init failures and
        /// every other failure code go to ShowReconnectDialog.
        /// </summary>
        private void OnStartSessionFailure(RenveDex.Audio.AudioClient.audio_client_session_failure_code code, string message)
        {
            RenveDex.Managers.LogManager.Instance.LogInfo("Start session failure");

            if (RenveDex.Audio.AudioClient.audio_client_session_failure_code.AUDIO_INIT_FAILED == code && !audioInitFailureMessagePresented)
            {
                audioInitFailureMessagePresented = true;
                RenveDex.Audio.AudioDevice[] audioDevices = RenveDex.Audio.AudioClient.StaticAudioClient.GetAudioDevices();
                // With no input device or no output device, for example two speakers and zero
                // microphones, the no-device dialog is shown and the meeting is kept. If both
                // kinds exist, the init-failed dialog is shown and the meeting is left.
                if ((from x in audioDevices where x.IsInputDevice select x).Count<RenveDex.Audio.AudioDevice>() < 1 || (from x in audioDevices where x.IsOutputDevice select x).Count<RenveDex.Audio.AudioDevice>() < 1)
                {
                    this.ShowNoMicrophoneSpeakerDialog();
                    return;
                }
                this.ShowAudioInitFailedDialog();
                return;
            }
            this.ShowReconnectDialog();
        }

        /// <summary>
        /// True when no device id is stored for this device's direction, for example an input
        /// device while DefaultInputAudioDevice is null or empty.
        /// </summary>
        private bool DeviceNotSaved(RenveDex.Audio.AudioDevice device)
        {
            string text = RenveDex.Managers.ConfigManager.AppSettings.DefaultInputAudioDevice;
            string text2 = RenveDex.Managers.ConfigManager.AppSettings.DefaultOutputAudioDevice;
            return (device.IsInputDevice && string.IsNullOrEmpty(text)) || (device.IsOutputDevice && string.IsNullOrEmpty(text2));
        }

        /// <summary>
        /// Stores the device as the saved choice for its direction; input is checked first, so a
        /// device flagged both ways is saved only as input.
        /// </summary>
        private void SaveDevice(RenveDex.Audio.AudioDevice device)
        {
            if (device.IsInputDevice)
            {
                this.SaveSelectedInputDevice(device);
                return;
            }
            if (device.IsOutputDevice)
            {
                this.SaveSelectedOutputDevice(device);
            }
        }

        /// <summary>
        /// Matches the device id against the stored id for the same direction only, so an input id
        /// held in the output setting does not count.
        /// </summary>
        private bool IsSavedDevice(RenveDex.Audio.AudioDevice device)
        {
            string text = RenveDex.Managers.ConfigManager.AppSettings.DefaultInputAudioDevice;
            string text2 = RenveDex.Managers.ConfigManager.AppSettings.DefaultOutputAudioDevice;
            return (device.IsInputDevice && text == device.Id) || (device.IsOutputDevice && text2 == device.Id);
        }

        /// <summary>
        /// True when the stored setting for the device's direction is the string "1"; the same
        /// value makes DEVICE_DEFAULT_CHANGE follow the system default.
        /// </summary>
        private bool IsConfiguredSameAsSystemForDeviceType(RenveDex.Audio.AudioDevice device)
        {
            string text = RenveDex.Managers.ConfigManager.AppSettings.DefaultInputAudioDevice;
            string text2 = RenveDex.Managers.ConfigManager.AppSettings.DefaultOutputAudioDevice;
            return (device.IsInputDevice && text == "1") || (device.IsOutputDevice && text2 == "1");
        }

        /// <summary>
        /// Points the selection for the device's direction at the current system default, then
        /// applies both selections with SetDevices.
        /// </summary>
        private void SwitchToDefault(RenveDex.Audio.AudioDevice device)
        {
            if (device.IsInputDevice)
            {
                RenveDex.Audio.AudioDevice systemDefaultInputDevice = this.GetSystemDefaultInputDevice();
                // With no system default there is nothing to switch to; the method returns before
                // SetDevices, so the selection is unchanged.
                if (systemDefaultInputDevice == null)
                {
                    RenveDex.Managers.LogManager.Instance.LogError("This is an edge case where we have unplugged the last input device and we are here before the callback.");
                    return;
                }
                inputDeviceId = systemDefaultInputDevice.Id;
            }
            else if (device.IsOutputDevice)
            {
                RenveDex.Audio.AudioDevice systemDefaultOutputDevice = this.GetSystemDefaultOutputDevice();
                if (systemDefaultOutputDevice == null)
                {
                    RenveDex.Managers.LogManager.Instance.LogError("This is an edge case where we have unplugged the last output device and we are here before the callback.");
                    return;
                }
                outputDeviceId = systemDefaultOutputDevice.Id;
            }
            this.SetDevices();
        }

        /// <summary>
        /// Native callback for device events. The device pointer is copied into a managed
        /// xal_device_t and wrapped, together with the raw pointer, in an AudioDevice. It returns
        /// AUDIO_CLIENT_OK for every event type.
        /// </summary>
        private RenveDex.Audio.audio_client_status_t AcSetDevicesEventCallback(System.IntPtr peer, RenveDex.Audio.audio_client_event_t type, System.IntPtr device, System.IntPtr user_data)
        {
            RenveDex.Audio.xal_device_t device2 = (RenveDex.Audio.xal_device_t)System.Runtime.InteropServices.Marshal.PtrToStructure(device, typeof(RenveDex.Audio.xal_device_t));
            RenveDex.Audio.AudioDevice device3 = new RenveDex.Audio.AudioDevice(device2, device);
            RenveDex.Managers.LogManager.Instance.LogInfo(string.Format("Devices event callback.  Type: {0}, Device name: {1}", type, device3.Name));
            switch (type)
            {
                // A new device is selected in this priority: nothing saved for its direction
                // (select and save it), it is the system default and the setting is "1" (select
                // only), or it is the saved device (select only). Any other device is ignored.
                case RenveDex.Audio.audio_client_event_t.AUDIO_CLIENT_EVENT_DEVICE_AVAILABLE:
                    if (this.DeviceNotSaved(device3))
                    {
                        this.SelectDeviceCommand.Execute(device3);
                        this.SaveDevice(device3);
                    }
                    else if (device3.IsSystemDefaultDevice && this.IsConfiguredSameAsSystemForDeviceType(device3))
                    {
                        this.SelectDeviceCommand.Execute(device3);
                    }
                    else if (this.IsSavedDevice(device3))
                    {
                        this.SelectDeviceCommand.Execute(device3);
                    }
                    break;
                case RenveDex.Audio.audio_client_event_t.AUDIO_CLIENT_EVENT_DEVICE_DEFAULT_CHANGE:
                    // The stored id follows the new default only when the setting is "1" and the
                    // id differs; these assign the fields directly, not the properties.
                    if (device3.IsInputDevice && this.InputDeviceId != device3.Id && RenveDex.Managers.ConfigManager.AppSettings.DefaultInputAudioDevice == "1")
                    {
                        inputDeviceId = device3.Id;
                    }
                    if (device3.IsOutputDevice && this.OutputDeviceId != device3.Id && RenveDex.Managers.ConfigManager.AppSettings.DefaultOutputAudioDevice == "1")
                    {
                        outputDeviceId = device3.Id;
                    }
                    // SetDevices runs on every default change, even when neither id changed.
                    this.SetDevices();
                    break;
                case RenveDex.Audio.audio_client_event_t.AUDIO_CLIENT_EVENT_DEVICE_NOT_AVAILABLE:
                    // When a device goes away, the selections are reapplied through SetDevices;
                    // the ids themselves are not changed here.
                    this.SetDevices();
                    break;
                case RenveDex.Audio.audio_client_event_t.AUDIO_CLIENT_EVENT_DEVICE_UNKNOWN:
                    RenveDex.Managers.LogManager.Instance.LogInfo("AUDIO_CLIENT_EVENT_DEVICE_UNKNOWN should never been passed.");
                    break;
            }
            return RenveDex.Audio.audio_client_status_t.AUDIO_CLIENT_OK;
        }

        /// <summary>
        /// Plays either the first-caller cue or the sign-on cue, depending on playFirstCallerBeep.
        /// </summary>
        private void FirstCaller(object sender)
        {
            RenveDex.Audio.AudioSessionManager.Instance.PlayAudioCue(playFirstCallerBeep ? RenveDex.Audio.AudioCue.AudioCueFirstCaller : RenveDex.Audio.AudioCue.AudioCueSign_on);
            // After the first call the flag is true, so every later call plays the first-caller
            // cue, whatever the flag held before.
            playFirstCallerBeep = true;
        }
    }
}
