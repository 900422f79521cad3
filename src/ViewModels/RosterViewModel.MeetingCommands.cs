using System;
using System.ComponentModel;
using System.Linq;
using RenveDex.Models;
using System.Windows.Input;
using System.Windows;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.Helpers;

namespace RenveDex.ViewModels
{
    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
		/// <summary>
		/// Command to lock meeting
		/// </summary>
		public ICommand LockMeetingCommand
		{
			get
			{
				// ask the user to confirm locking or unlocking the meeting
				return new DelegateCommand(() =>
					{
						// Texts are chosen from the lock state at the time the command runs, so
						// the same command serves both lock and unlock.
						string title = this.IsMeetingLocked ? Resources.RosterViewModel_LockMeetingCommand_Unlock_Meeting : Resources.RosterViewModel_LockMeetingCommand_Lock_Meeting;
						string message = this.IsMeetingLocked ? Resources.RosterViewModel_LockMeetingCommand_Are_you_sure_you_want_to_unlock_this_meeting_ : Resources.RosterViewModel_LockMeetingCommand_Are_you_sure_you_want_to_lock_this_meeting_;
						string secondaryMessage = this.IsMeetingLocked ? Resources.RosterViewModel_LockMeetingCommand_Unlocking_the_meeting_allows_anyone_to_join_ : Resources.RosterViewModel_LockMeetingCommand_Locking_the_meeting_will_not_allow_any_more_attendees_to_join_it_;

						DialogHelper.Instance.ShowDialogEx(
							this,
							title,
							message,
							secondaryMessage,
							new string[] 
                            { 
                                this.IsMeetingLocked ? Resources.RosterViewModel_LockMeetingCommand_Unlock : Resources.RosterViewModel_LockMeetingCommand_Lock,
                                Resources.RosterViewModel_AudioDevicesInitialize_Cancel
                            },
							System.Drawing.SystemIcons.Question,
							res =>
						{
							// res is the index of the pressed button: 0 is Lock or Unlock, 1 is
							// Cancel.
							if (res == 0)
							{
								// disable the 'Lock Meetings' button
								this.IsLockMeetingEnabled = false;

								// keep the oldStatus to be used in case the server call fails
								bool oldStatus = this.IsMeetingLocked;
								// Only locking updates the flag before the server answers;
								// unlocking leaves it unchanged here.
								if (!this.IsMeetingLocked)
								{
									// set the flag to True to make sure that when 'Lock Meeting' is pressed, the meeting is locked
									this.IsMeetingLocked = true;
									// The detailed meeting info panel is collapsed only when
									// locking.
									this.IsDetailedMeetingInfoExpended = false;
								}

								// call the method to lock the meeting
								this.CurrentMeeting?.Lock(!oldStatus, () =>
								{
									// enable the 'Lock Meeting' button
									this.IsLockMeetingEnabled = true;

								}, (err) =>
								{
									// enable the 'Lock Meetings' button
									this.IsLockMeetingEnabled = true;

									// set the flag back to its original status
									this.IsMeetingLocked = oldStatus;

									// display error message
									err.ShowGeneralError();
								});
							}

						}, null, 1, 63d);
					});
			}
		}

        /// <summary>
        /// Method Check command-execution predicate.
        /// Enable command when there are more than one registered user in roster.
        /// </summary>
        private bool CanExecuteMessageAllPresent()
        {
            // Excludes the current user, so one other registered participant is enough (current
            // user plus one registered guest gives true); anonymous users never get the command.
            // Every participation must have a non-null Profile.
            return PresentCallParticipations.Where(x => x.Profile.IsRegistered && !x.Profile.Equals(UserManager.Instance.GetUser())).Count() >= 1 && !IsAnonymous;
        }

        /// <summary>
        /// Method Check command-execution predicate.
        /// Enable command when there are more than one registered user who are invited.
        /// </summary>
        private bool CanExecuteMessageAllInvited()
        {
            var meet = CurrentMeeting;
            // Returns false when the meeting, its call or its participation list is missing.
            if (meet != null && meet.Call != null && meet.Call.Participations != null)
            {
                // Same rule as the present-participants check, but over all participations of the
                // call rather than only those present.
                if (meet.Call.Participations.Where(x => x.Profile.IsRegistered && !x.Profile.Equals(UserManager.Instance.GetUser())).Count() >= 1)
                {
                    return !IsAnonymous;
                }
            }
            return false;           
        }

        public ICommand RecordMeeingCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (!IsAnonymous)
                    {
                        // The recording state decides the direction: not recorded starts, recorded
                        // stops. Anonymous users can do neither.
                        if (!IsMeetingRecorded)
                            OnStartRecording();
                        else
                            OnStopRecording();
                    }
                });
            }
        }

        private void OnStartRecording()
        {
            // The meeting is read once so the checks and the callbacks all use the same instance
            // even if CurrentMeeting changes meanwhile.
            Meeting tempMeeting = CurrentMeeting;

            if (tempMeeting == null || tempMeeting.Call == null)
            {
                return;
            }

            // Event Mode blocks only a user who is neither the organizer nor a call admin; with no
            // organizer set the check is skipped. ParticipationForCurrentUser must be non-null
            // when this is reached.
            if (IsEventModeEnabled && tempMeeting.Organizer != null && !tempMeeting.Organizer.IsCurrentUser
                    && !tempMeeting.ParticipationForCurrentUser.IsCallAdmin)
            {
                DialogHelper.Instance.ShowDialogEx(this,
                    Resources.RosterViewModel_OnStartRecording_Record_Meeting_Disabled,
                    Resources.RosterViewModel_OnStartRecording_The_record_meeting_feature_has_been_disabled_by_the_host__Ask_the_host_to_start_recording_or_disable_Event_Mode_,
                    null,
                    new string[] { Resources.RosterViewModel_IsCurrentUserMuted_OK },
                    System.Drawing.SystemIcons.Error);
                return;
            }

            IEvmevoRepository<StartRecording> startRecordingRepository = EvmevoRepository<StartRecording>.Instance;

            var startRecording = new StartRecording()
            {
                Call = tempMeeting.Call
            };
           
            // IsMeetingRecorded is not changed here, and both results are only logged; the user
            // sees nothing on failure.
            startRecordingRepository.Create(startRecording,
                (ok) =>
                {
                    LogManager.Instance.LogInfo("Meeting " + tempMeeting.Call.Id + " is being recorded");
                },
                (err) =>
                {
                    LogManager.Instance.LogInfo("Error start recording meeting..." + err.Message);
                });
        }

        private void OnStopRecording()
        {
            Meeting tempMeeting = CurrentMeeting;

            if (tempMeeting == null || tempMeeting.Call == null)
            {
                return;
            }

            // Same permission rule as starting, with the same dialog texts.
            if (IsEventModeEnabled && tempMeeting.Organizer != null && !tempMeeting.Organizer.IsCurrentUser
                && !tempMeeting.ParticipationForCurrentUser.IsCallAdmin)
            {
                DialogHelper.Instance.ShowDialogEx(this,
                    Resources.RosterViewModel_OnStartRecording_Record_Meeting_Disabled,
                    Resources.RosterViewModel_OnStartRecording_The_record_meeting_feature_has_been_disabled_by_the_host__Ask_the_host_to_start_recording_or_disable_Event_Mode_,
                    null,
                    new string[] { Resources.RosterViewModel_IsCurrentUserMuted_OK },
                    System.Drawing.SystemIcons.Error);
                return;
            }

            IEvmevoRepository<StopRecording> stopRecordingRepository = EvmevoRepository<StopRecording>.Instance;

            var stopRecording = new StopRecording()
            {
                Call = tempMeeting.Call
            };

            stopRecordingRepository.Create(stopRecording,
                (ok) =>
                {
                    LogManager.Instance.LogInfo("Meeting " + tempMeeting.Call.Id + " is stoped recording");
                },
                (err) =>
                {
                    LogManager.Instance.LogInfo("Error stop recording meeting..." + err.Message);
                });
        }

        private void ShowRecordingDialog()
        {
            DialogHelper.Instance.ShowDialogEx(this,
                Resources.RosterViewModel_ShowRecordingDialog_Meeting_Recording_Started,
                    Resources.RosterViewModel_Init_This_meeting_is_now_being_recorded_,
                    null,
                    new string[] { Resources.RosterViewModel_IsCurrentUserMuted_OK },
                    null,
                    null,
                    (dialog) =>
                    {
                        // The dialog is kept so ClearRecordingDialog can close it later.
                        callRecordingStartedDialog = dialog;
                    });
        }

        private void ClearRecordingDialog()
        {
            // The field is cleared before closing so a second call does not close the same dialog
            // again; closing runs on the UI runner.
            var dialog = callRecordingStartedDialog;
            if (dialog != null)
            {
                callRecordingStartedDialog = null;

                UIRunner.Instance.Invoke(() =>
                {
                    try
                    {
                        dialog.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        // Closing a dialog that is already closing throws
                        // InvalidOperationException; it is logged and ignored.
                        LogManager.Instance.LogError("closed callRecordingStartedDialog while closing");
                    }
                });
            }

            // Same pattern for the recording-stopped dialog.
            dialog = callRecordingStoppedDialog;
            if (callRecordingStoppedDialog != null)
            {
                callRecordingStoppedDialog = null;

                UIRunner.Instance.Invoke(() =>
                {
                    try
                    {
                        dialog.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        LogManager.Instance.LogError("closed callRecordingStoppedDialog while closing");
                    }
                });
            }
        }

        /// <summary>
        /// Command to show Meeting Info notification windows
        /// </summary>
		public ICommand ShowMeetingInfoCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					WindowManager.Instance.ShowNotificationWindow(typeof(Views.MeetingInfoView), (win) =>
					{
						// save the notification window
						this.meetingInfoWindow = win;

						// use the UIRunner to be able to access the Data Context
						UIRunner.Instance.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
						{
							// cast the data context to MeetingInfoViewModel
							var vm = win.DataContext as MeetingInfoViewModel;
							var meeting = this.CurrentMeeting;

							// set the vm and meeting properties
							if (vm != null && meeting != null)
							{
								vm.CurrentMeeting = meeting;

								// initialize MeetingInfoViewModel window property
								vm.window = win;
							}
						}));

					}, null, 0, true, GetType());
				});
			}
		}

		/// <summary>
		/// Flag whether the current meeting allows users to unmute themselves
		/// </summary>
		public bool IsAttendeeUnmuteEnabled
		{
			get { return isAttendeeUnmuteEnabled; }
			set { this.SetValueAndRaiseEvent(ref isAttendeeUnmuteEnabled, value, () => IsAttendeeUnmuteEnabled); }
		}

		/// <summary>
		/// Command to Enable/Disable users to unmute themselves when Meeting Admin click on Mute All button
		/// </summary>
		public ICommand ChangeAttendeeUnmuteCommand
		{
			get
			{
				return new DelegateCommand(() =>
					{
						// check if attendee unmute is enabled
						if (this.IsAttendeeUnmuteEnabled)
						{
							// 1 is the index of the Cancel button, so closing the dialog without a
							// choice counts as Cancel.
							int result = 1;

							// show dialogue with options Disable/Cancel
							DialogHelper.Instance.ShowDialogEx(this, 
								Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Disable_Attendee_Unmute,
								Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_With_this_restriction_in_place__meeting_attendees_will_be_unable_to_unmute_themselves_,
								null,
								new string[] { Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Disable_Unmute, Resources.RosterViewModel_AudioDevicesInitialize_Cancel},
								System.Drawing.SystemIcons.Question,
								(res) => result = res);

							// result starts at 1 (Cancel) and is set only by the dialog callback,
							// so this branch runs only if ShowDialogEx invokes the callback before
							// returning.
							if (result == 0)
							{
								// set the flag to false
								this.IsAttendeeUnmuteEnabled = false;

								// check if current meeting is valid
								var meeting = this.CurrentMeeting;

								if (meeting != null)
								{
									// get an instance of MeetingSettings repository
									IEvmevoRepository<MeetingSettings> meetingSettingsRepository = EvmevoRepository<MeetingSettings>.Instance;

									// create a meeting settings model
									var meetingSettings = new MeetingSettings()
									{
										Meeting = meeting,
										DisableRecordMeeting = meeting.DisableRecordMeeting,
										DisableRemoteMute = meeting.DisableRemoteMute,
										DisableAttendeeUnmute = true
									};

									meetingSettingsRepository.Create(meetingSettings,
										settings =>
										{
											LogManager.Instance.LogInfo("Successfully updated settings for current meeting");
											// The meeting returned by the server replaces the
											// current one, so later settings requests copy the
											// updated values.
											this.CurrentMeeting = settings.Meeting;
										},
										err =>
										{
											LogManager.Instance.LogError("Error during updating meeting settings on the server..." + err.Message);
										});
								}
							}
						}
						else
						{
                            // default result to Cancel
                            int result = 1;

							// check if current meeting is valid
							if (this.CurrentMeeting != null && this.CurrentMeeting.IsWebinar)
							{
								DialogHelper.Instance.ShowDialogEx(
									this,
									Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Webinar,
									Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Attendee_unmute_cannot_be_enabled__Attendee_unmute_is_disabled_for_Evmevo_webinars_,
									string.Empty,
									new string[] { Resources.RosterViewModel_IsCurrentUserMuted_OK },
									System.Drawing.SystemIcons.Error);
							}
							else
							{
								// show dialogue with options Enable/Cancel
								DialogHelper.Instance.ShowDialogEx(
									this,
									Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Enable_Attendee_Unmute,
									Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Meeting_attendees_will_be_able_to_unmute_themselves_,
									null, 
									new string[] { Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Enable_Unmute, Resources.RosterViewModel_AudioDevicesInitialize_Cancel },
									System.Drawing.SystemIcons.Question,
									(res) => result = res);

								if (result == 0)
								{
									// set the flag to true
									this.IsAttendeeUnmuteEnabled = true;

									// check if current meeting is valid
									var meeting = this.CurrentMeeting;

									if (meeting != null)
									{
										// get an instance of MeetingSettings repository
										IEvmevoRepository<MeetingSettings> meetingSettingsRepository = EvmevoRepository<MeetingSettings>.Instance;

										// create a meeting settings model
										var meetingSettings = new MeetingSettings()
										{
											Meeting = meeting,
											DisableRecordMeeting = meeting.DisableRecordMeeting,
											DisableRemoteMute = meeting.DisableRemoteMute,
											DisableAttendeeUnmute = false
										};

										meetingSettingsRepository.Create(meetingSettings,
											settings =>
											{
												LogManager.Instance.LogInfo("Successfully updated settings for current meeting");
												this.CurrentMeeting = settings.Meeting;
											},
											err =>
											{
												LogManager.Instance.LogError("Error during updating meeting settings on the server..." + err.Message);
											});
									}
								}
							}
						}
					});
			}
		}

		/// <summary>
		/// Flag whether or not the current meeting is in Event Mode
		/// </summary>
		public bool IsEventModeEnabled
		{
			get { return isEventModeEnabled; }
			set { this.SetValueAndRaiseEvent(ref isEventModeEnabled, value, () => IsEventModeEnabled); }
		}

		/// <summary>
		/// Command to color the Event Mode button in green when the in the current meeting is enabled
		/// and to normal when the Event Mode is disabled
		/// </summary>
		public ICommand ChangeEventModeCommand
		{
			get
			{
				return new DelegateCommand(() =>
					{
						if (this.IsEventModeEnabled)
						{
							// default result to Cancel
							int result = 1;

							// check if current meeting is valid
							if (this.CurrentMeeting != null && this.CurrentMeeting.IsWebinar)
							{
								DialogHelper.Instance.ShowDialogEx(
									this,
									Resources.RosterViewModel_ChangeAttendeeUnmuteCommand_Webinar,
									Resources.RosterViewModel_ChangeEventModeCommand_Event_Mode_cannot_be_disabled__Event_Mode_is_required_for_Evmevo_webinars_,
									string.Empty,
									new string[] { Resources.RosterViewModel_IsCurrentUserMuted_OK },
									System.Drawing.SystemIcons.Error);
							}
							else
							{
								DialogHelper.Instance.ShowDialogEx(
									this,
									Resources.RosterViewModel_ChangeEventModeCommand_Disable_Event_Mode,
									Resources.RosterViewModel_ChangeEventModeCommand_Are_you_sure_you_want_to_disable_Event_Mode_,
									null,
									new string[] 
                                    { 
                                        Resources.RosterViewModel_ChangeEventModeCommand_Disable_Event_Mode,
                                        Resources.RosterViewModel_AudioDevicesInitialize_Cancel
                                    },
									System.Drawing.SystemIcons.Question,
									(res) => result = res);
							}

							// check if the disable option was chosen
							if (result == 0)
							{
								// set the IsEventModeEnabled property to false to change the color of the Event Mode button accordingly
								this.IsEventModeEnabled = false;

								// check if current meeting is valid
								var meeting = this.CurrentMeeting;

								if (meeting == null)
								{
									return;
								}

								// initialize MeetingSettings repository
								IEvmevoRepository<MeetingSettings> meetingSettingsRepository = EvmevoRepository<MeetingSettings>.Instance;

								// create a meeting settings model
								var meetingSettings = new MeetingSettings()
								{
									Meeting = meeting,
									DisableRecordMeeting = false,
									DisableRemoteMute = false,
									DisableAttendeeUnmute = meeting.DisableAttendeeUnmute
								};

								meetingSettingsRepository.Create(meetingSettings,
									settings =>
									{
										LogManager.Instance.LogInfo("Successfully updated settings for current meeting");
										this.CurrentMeeting = settings.Meeting;
									},
									err =>
									{
										LogManager.Instance.LogError("Error during updating meeting settings on the server..." + err.Message);

                                        err.ShowGeneralError();
									});

								// get an instance of DisableMuteOnJoinRepository
								IEvmevoRepository<DisableMuteOnJoin> disableMuteOnJoinRepository = EvmevoRepository<DisableMuteOnJoin>.Instance;

								// create an instance of DisableMuteOnJoin
								var disableMuteOnJoin = new DisableMuteOnJoin()
								{
									Call = meeting.Call
								};

								// call the repository service
								disableMuteOnJoinRepository.Create(disableMuteOnJoin,
									ok =>
									{
										// log that mute on join was disabled
										LogManager.Instance.LogInfo("Successfully updated DisableMuteOnJoin for current meeting");
									},
									err =>
									{
										LogManager.Instance.LogError("Failed disable mute on join..." + err.Message);

                                        err.ShowGeneralError();
									});
							}
						}
						else
						{
							// show dialogue with options Enable/Cancel
							int result = 1;
							DialogHelper.Instance.ShowDialogEx(this,
								Resources.RosterViewModel_ChangeEventModeCommand_Enable_Event_Mode,
								"", Resources.RosterViewModel_ChangeEventModeCommand_4 
                                    + Resources.RosterViewModel_ChangeEventModeCommand_3 
                                    + Resources.RosterViewModel_ChangeEventModeCommand_2 
                                    + Resources.RosterViewModel_ChangeEventModeCommand_1 
                                    + Resources.RosterViewModel_ChangeEventModeCommand_ 
                                    + Resources.RosterViewModel_ChangeEventModeCommand_5, 
								new string[]
                                { 
                                    Resources.RosterViewModel_ChangeEventModeCommand_Enable_Event_Mode,
                                    Resources.RosterViewModel_AudioDevicesInitialize_Cancel
                                },
								System.Drawing.SystemIcons.Question,
								(res) => result = res);

							if (result == 0)
							{
								var meeting = this.CurrentMeeting;

								// Unlike disabling, the flag is set only after a meeting is known
								// to exist.
								if (meeting == null)
								{
									return;
								}

								// set the IsEventModeEnabled property true to change the color of the Event Mode button accordingly
								this.IsEventModeEnabled = true;

								IEvmevoRepository<MeetingSettings> meetingSettingsRepository = EvmevoRepository<MeetingSettings>.Instance;

								// Entering Event Mode sets both the record and remote-mute
								// restrictions and keeps the attendee-unmute setting.
								var meetingSettings = new MeetingSettings()
								{
									Meeting = meeting,
									DisableRecordMeeting = true,
									DisableRemoteMute = true,
									DisableAttendeeUnmute = meeting.DisableAttendeeUnmute
								};

								meetingSettingsRepository.Create(meetingSettings,
									settings =>
										{
											LogManager.Instance.LogInfo("Successfully updated settings for current meeting");
											this.CurrentMeeting = settings.Meeting;

											// Mute on join is enabled only after the settings
											// update succeeds, using the call of the captured
											// meeting rather than the returned one.
											IEvmevoRepository<EnableMuteOnJoin> enableMuteOnJoinRepository = EvmevoRepository<EnableMuteOnJoin>.Instance;

											var enableMuteOnJoinSettings = new EnableMuteOnJoin()
											{
												Call = meeting.Call
											};

											enableMuteOnJoinRepository.Create(enableMuteOnJoinSettings,
												ok =>
												{
													LogManager.Instance.LogInfo("Successfully updated EnableMuteOnJoin for current meeting");
												},
												err =>
												{
													LogManager.Instance.LogError("Failed enable mute on join..." + err.Message);

                                                    err.ShowGeneralError();
												});
										},
									err =>
										{
											LogManager.Instance.LogError("Error during updating meeting settings on the server..." + err.Message);
											
                                            err.ShowGeneralError();
										});
							}
						}
					});
			}
		}

		/// <summary>
		/// Command to close the Meeting Window
		/// </summary>
		public ICommand CloseMeetingWindowCommand
		{
			get 
			{
				return new DelegateCommandWithParam<CancelEventArgs>(e =>
					{
						// The close is always cancelled here; the window only goes away through
						// LeaveCall or EndCall, run later on the UI runner.
						e.Cancel = true;

						// defer leaving or ending the call to the UI runner so the window close is not blocked
						UIRunner.Instance.BeginInvoke(() =>
							{
								// if the Evmevo user is a guest attendee or not the meeting admin then leave the meeting
								if (this.IsMultipersonOrScheduled && !this.IsCurrentUserMeetingAdmin)
								{
									this.LeaveCall.Execute(null);
								}
								// end the meeting
								else
								{
									this.EndCall.Execute(null);
								}
							});
					});
            }
		}

        /// <summary>
        /// Command to start streaming video from webcam
        /// </summary>
        public ICommand StartWebcamCommand
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        // Check role for video sharing
                        if (CurrentUser != null && !CurrentUser.IsPermissionEnabled(PermissionEnum.VideoSharing))
                        {
                            RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RosterViewModel_IsViewingVideo_Your_administrator_has_disabled_sharing_video_, this);
                            return;
                        }

                        // set the property to status ON
                        this.IsViewingVideo = true;
                    });
            }
        }

		/// <summary>
		/// Command to stop streaming from webcam
		/// </summary>
		public ICommand StopWebcamCommand
		{
			get
			{
				return new DelegateCommand(() =>
					{
						// stop streaming video.
						this.IsViewingVideo = false;
						// The flag is cleared first, so ViewVideoCommand runs with video already
						// marked off.
						this.ViewVideoCommand.Execute(null);
					});
			}
		}

		/// <summary>
		/// When user chooses mobile audio before meeting is created, 
		/// user was showned disabled 'Disable audio' button so that
		/// user cannot switch audio back from within the meeting window.
		/// </summary>
		public ICommand DisableAudioCommand
		{
			get
			{
				return new DelegateCommand(DisableAudio);
			}
		}

		private void DisableAudio()
		{
			//turn off audio
			UseMyAudio = false;

			// Audio is stopped before it is started again with UseMyAudio off, so the two audio
			// sources are never active together.
			StopAudio();

			//turn on audio
			Profile user = UserManager.Instance.GetUser();
			// Without a user or a current meeting, audio stays stopped and UseMyAudio stays false.
			if (user != null)
			{
				Meeting meeting = CurrentMeeting;
				if (meeting != null)
				{
					StartAudio(user.Id.Value, meeting.Call);
				}
			}
		}
    }
}
