/*
 * Holds the roster view model's commands, helpers and properties for an active meeting. Share runs
 * a chain of permission and state checks before SelectShareSource asks the native screen client to
 * pick a source, and RequestControl asks the same client to join remote control. LeaveMeeting goes
 * through CleanupMeeting, which captures and clears CurrentMeeting and removes each of six action
 * handles under its own lock. It also stops and destroys the screen and video clients, resets
 * flags and counters, and swaps in fresh screen and video view models. Many members read
 * CurrentMeeting into a local first and treat null as nothing to do.
 */
namespace RenveDex.ViewModels
{
	using RenveDex.Audio;
	using RenveDex.Controls;
	using RenveDex.Events;
	using RenveDex.Helpers;
	using RenveDex.Managers;
	using RenveDex.Models;
	using RenveDex.Screen;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Net.Mail;
	using System.Runtime.InteropServices;
	using System.Windows.Input;
	using System.Windows.Threading;
	using RenveDex.Video;
	using Microsoft.Win32;
	using System.Windows.Forms;
	using RenveDex.Properties;
	using System.Windows.Media;

	/// <summary>
	/// State representation of the roster window.
	/// </summary>
	public partial class RosterViewModel : BaseViewModel, IDisposable
	{
		#region Commands
		#region Share

		/// <summary>
		/// Show a warning dialog if them screen share init failed
		/// </summary>
		private void Share(ShareType type)
		{
			// The checks run in a fixed order, and a failing one shows its own dialog and stops.
			// First comes a known screen-client connection problem, then the user's screen-sharing
			// permission, then event-mode speaker rights, then the share button state, and only
			// then a possible takeover prompt.
			if (_haveExperienceScreenClientConnectionIssue)
			{
				ShowScreenClientConnectIssueDialog(true);
				return;
			}

			// With no current user, the permission check is skipped rather than treated as a
			// refusal.
			if (CurrentUser != null)
			{
				if (!CurrentUser.IsPermissionEnabled(PermissionEnum.ScreenSharing))
				{
					RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.RosterViewModel_Share_Your_administrator_has_disabled_screen_sharing_, this);
						return;
				}
			}

			// In event mode, only a participant who matches the signed-in user's profile id and is
			// a call admin or speaker may share; a user missing from the participations is refused
			// too. Example: an attendee with IsCallAdmin false and IsSpeaker false gets the
			// disabled dialog.
			if (CurrentMeeting != null && IsEventModeEnabled)
			{
				CallParticipation currentUserParticipant = CurrentMeeting.Call.CallParticipations.FirstOrDefault(x => x.Profile != null && x.Profile.Id == UserManager.Instance.GetUser().Id);
				if (currentUserParticipant == null || (!currentUserParticipant.IsCallAdmin && !currentUserParticipant.IsSpeaker))
				{
					DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_Share_Screen_Share_Disabled, Resources.RosterViewModel_Share_Sharing_your_screen_has_been_disabled_by_the_host_, string.Empty, new[] { Resources.RosterViewModel_IsCurrentUserMuted_OK }, SystemIcons.Error);
					return;
				}
			}

			// When EnableShareButton is false, the init-failed dialog takes the place of a source
			// picker.
			if (!EnableShareButton)
			{
				ShowScreenInitFailedDialog();
				return;
			}

			// Only a presenter other than the signed-in user triggers the prompt; if the user is
			// presenting, or no one is, the picker opens directly.
			Profile participantSharing = WhoIsPresenting();
			if (participantSharing != null && !participantSharing.Equals(UserManager.Instance.GetUser()))
			{
				string[] buttonArray = { Resources.RosterViewModel_Share_Take_Over, Resources.RosterViewModel_AudioDevicesInitialize_Cancel };
				// Result 0 is Take Over and opens the picker; any other result leaves the current
				// presentation alone.
				DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_Share_Presentation_In_Progress, Resources.RosterViewModel_Share_Presentation_In_Progress, string.Format(Resources.RosterViewModel_Share__0__is_now_sharing_a_screen_, participantSharing.DisplayName), buttonArray, SystemIcons.Warning, result =>
				{
					if (result == 0)
					{
						SelectShareSource(type);
					}
				}, null, 0);
			}
			else
			{
				SelectShareSource(type);
			}
		}

		private void SelectShareSource(ShareType type)
		{
			// Without a screen client, for instance after CleanupMeeting has set it to null, the
			// request is dropped with no dialog.
			if (screenClient == null)
			{
				return;
			}

			IsPresenting = false; // the callback will actually start the share. if the user cancels the dialog, we do not start sharing
			switch (type)
			{
				case ShareType.Default:
					screenClient.SelectDefault(selectionCallback);
					break;
				case ShareType.Window:
					// Hide this dialog as this will bring too much confusion to user
					if (UserManager.Instance.GetAnonymousSession() == null)
					{

						// This branch runs when there is no anonymous session; otherwise only the
						// join-by-pin window is hidden.
						WindowManager.Instance.HideWindow(typeof(AppWindowViewModel));
						WindowManager.Instance.HideWindow(typeof(RosterViewModel));
					}
					else
					{
						WindowManager.Instance.HideWindow(typeof(JoinByPinViewModel));
					}
					// Nothing in this method shows the hidden windows again after the selection
					// call.
					screenClient.SelectWindow(selectionCallback);
					break;
				case ShareType.Desktop:
					// With one monitor, the default selection is used; two or more monitors open
					// the desktop chooser.
					if (Screen.AllScreens.Count() < 2)
					{
						screenClient.SelectDefault(selectionCallback);
					}
					else
					{
						screenClient.SelectDesktop(selectionCallback);
					}
					break;
				case ShareType.VirtualDesktop:
					screenClient.SelectVirtualDesktop(selectionCallback);
					break;
				// Unknown share types do nothing, and IsPresenting has already been set to false
				// above.
				default:
					break;
			}
		}
		#endregion

		#region Call
		/// <summary>
		/// Releases the idle-timeout system action before cleanup. An anonymous user also gets a
		/// LeaveCallByPinEvent once the meeting state has been reset.
		/// </summary>
		public void LeaveMeeting()
		{
			LogManager.Instance.LogInfo("Leaving call.");

			SystemHelper.Instance.ReleaseSystemActionWhenIdleTimeout();

			CleanupMeeting();

			if (IsAnonymous)
			{
				EventManager.Instance.Send(new LeaveCallByPinEvent());
			}
		}

		private void EndMeeting(object obj)
		{
			bool endMeeting = false;
			Meeting currentMeeting = CurrentMeeting;
			// A null meeting cannot be ended, so only local cleanup runs.
			if (currentMeeting == null)
			{
				LogManager.Instance.LogError(
					"Trying to end the state of a meeting that is null.  We should never be here, but if we are, it is likely due to trying to join-clean state of a non-joinable meeting.");
				LogManager.Instance.LogError("Cleaning up meeting end exiting roster.");
				CleanupMeeting();
				return;
			}

			// Multi-person or scheduled meetings ask first. Result 0 ends the meeting for all, 1
			// only leaves through LeaveMeeting, and 2 (Cancel) does nothing. Other meetings end
			// without a prompt.
			if (currentMeeting.IsMultipersonOrScheduled) {
				string[] buttonArray = { Resources.RosterViewModel_EndMeeting_End_Meeting_for_All, Resources.RosterViewModel_EndMeeting_Leave_Meeting, Resources.RosterViewModel_AudioDevicesInitialize_Cancel };
				System.Drawing.Icon icon = null;
				// If the 32x32 icon cannot be built, the error is logged and the dialog is shown
				// with a null icon rather than aborting.
				try
				{
					icon = new System.Drawing.Icon(Resources.EndCallAlertIcon, new System.Drawing.Size(32, 32));
				}
				catch (Exception ex)
				{
					LogManager.Instance.LogError($"Failed to get the End Call Alert icon...{ex.Message}");
				}
				DialogHelper.Instance.ShowDialogEx(
					this,
					Resources.RosterViewModel_EndMeeting_End_Meeting,
					Resources.RosterViewModel_EndMeeting_End_Meeting_for_All,
					Resources.RosterViewModel_EndMeeting_Are_you_sure_you_want_to_end_this_meeting_for_everyone_,
					buttonArray,
					icon,
					result =>
					{
						if (result == 0)
						{
							endMeeting = true;
						}
						else if (result == 1)
						{
							LeaveMeeting();
						}
					},
					null,
					0);
			}
			else
			{
				endMeeting = true;
			}

			// End gets an empty success callback and no error callback, and DoWindowCleanup runs
			// right after the call rather than inside its callback.
			if (endMeeting)
			{
				LogManager.Instance.LogInfo("Ending call.");
				currentMeeting.End(m =>
				{
				}, null);

				DoWindowCleanup();
			}
		}
		#endregion

		#region DialIn
		/// <summary>
		/// obj must be a Profile, or the cast throws. With no current meeting, nothing is created;
		/// otherwise the reminder pairs the profile with the meeting before Create is called.
		/// </summary>
		private void SendDialInInfo(object obj)
		{
			Meeting currentMeeting = CurrentMeeting;
			if (currentMeeting != null)
			{
				Profile profile = (Profile)obj;
				PasscodeReminder passcodeReminder = new PasscodeReminder();
				passcodeReminder.Profile = profile;
				passcodeReminder.Meeting = currentMeeting;
				passcodeReminder.Create();
			}
		}
		#endregion

		#region MuteUnmute
		/// <summary>
		/// Returns false, after an error dialog, only when every condition holds. There must be a
		/// meeting and an organizer who is not the user, the user must have a participation that is
		/// neither call admin nor speaker, and DisableRemoteMute must be set. Any null part lets
		/// the action through. Example: an attendee is refused when DisableRemoteMute is true, but
		/// the same attendee as a speaker is allowed.
		/// </summary>
		private bool CanExecuteRemoteMute()
		{
			Meeting currentMeeting = CurrentMeeting;
			if (currentMeeting != null && currentMeeting.Organizer != null && !currentMeeting.Organizer.IsCurrentUser && currentMeeting.ParticipationForCurrentUser != null && !currentMeeting.ParticipationForCurrentUser.IsCallAdmin && currentMeeting.DisableRemoteMute &&
				!currentMeeting.ParticipationForCurrentUser.IsSpeaker)
			{
				DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_CanExecuteRemoteMute_Muting_Disabled, Resources.RosterViewModel_CanExecuteRemoteMute_Muting_others_has_been_disabled_by_the_host_, null, new[] { Resources.RosterViewModel_IsCurrentUserMuted_OK }, SystemIcons.Error);
				return false;
			}

			return true;
		}

		private void SetMute(object obj)
		{
			CallParticipation callParticipation = (CallParticipation)obj;
			if (callParticipation.IsCurrentUser)
			{
				// The assignment sets IsCurrentUserMuted to the inverse of the participation's
				// Muted flag and branches on the new value. Muted false gives true and marks the
				// self-muted banner as needed. Muted true clears that flag and closes any banner.
				if (IsCurrentUserMuted = !callParticipation.Muted)
				{
					needShowSelfMutedBanner = true;
				}
				else
				{
					needShowSelfMutedBanner = false;
					WindowManager.Instance.CloseMutedBanner();
				}
			}
			else
			{
				// Only a participant whose Muted flag is false goes through the remote-mute
				// permission check; Muted true skips it. Anonymous users never reach the server
				// call.
				if (callParticipation.Muted == false && !CanExecuteRemoteMute())
				{
					return;
				}

				if (!IsAnonymous)
				{
					callParticipation.SendMuteToServer();
				}
			}
		}
		#endregion

		#region Screen Control
		/// <summary>
		/// Command to request control over remote users shared screen.
		/// </summary>
		public ICommand RequestControlCommand
		{
			get
			{
				// Each read builds a new command, with ViewingScreenShare as its can-execute test.
				return new DelegateCommand(OnRequestControl, ViewingScreenShare);
			}
		}

		private bool ViewingScreenShare()
		{
			// True only while viewing a share, not already controlling, and with no request
			// pending. Since RequestControl sets the pending flag, this returns false once a
			// request has gone out.
			return IsViewing && !IsControlling && !scvm.IsRequestingControl;
		}

		/// <summary>
		/// Request control for the share.
		/// This only sends the request over the protocol.
		/// </summary>
		public void RequestControl()
		{
			// Both the screen view model and a client are needed; after CleanupMeeting the client
			// is null, so a late call does nothing.
			if (scvm == null || screenClient == null)
			{
				return;
			}

			// The static zoom border, when one exists, is reset before the request is sent.
			if (PanAndZoomBorder.zoomborder != null)
			{
				PanAndZoomBorder.zoomborder.Reset();
			}

			// The pending flag is raised before the join call, so ViewingScreenShare already reads
			// it as pending if the reply comes back during that call.
			scvm.IsRequestingControl = true;
			screenClient.RemoteControlJoin(remoteControlJoinRequestCallback);
		}

		public void OnRequestControl()
		{
			RequestControl();
		}

		/// <summary>
		/// Handles the response to the RemoteControlJoin request
		/// </summary>
		/// <param name="response"></param>
		/// <param name="participant"></param>
		/// <param name="ctx"></param>
		private void HandleRequestControlJoinRequest(remote_control_join_request_response_t response, IntPtr participant, IntPtr ctx)
		{
			// PtrToStructure copies the native participant, including its name, before the
			// response is checked. Only YES is logged; NO and UNKNOWN have no effect here.
			remote_control_participant_t cparticipant = (remote_control_participant_t)Marshal.PtrToStructure(participant, typeof(remote_control_participant_t));
			if (response == remote_control_join_request_response_t.REMOTE_CONTROL_PARTICIPATION_RESPONSE_YES)
			{
				LogManager.Instance.LogInfo($"{cparticipant.name} has granted permission to remote control");
			}
		}
		#endregion

		#endregion

		#region Private methods
		/// <summary>
		/// Clears the call participants.
		/// Sometimes you can get stale roster updates, since you're no longer even in the room
		/// this brings you back to an empty roster.
		/// </summary>
		private void ClearParticipants()
		{
			// Passing an empty list rather than null gives AssignParticipations a call with zero
			// participants.
			Call emptyCall = new Call();
			emptyCall.Participations = new List<CallParticipation>();
			AssignParticipations(emptyCall);
		}

		/// <summary>
		/// Cleanup the meeting to a baseline state.
		/// </summary>
		public void CleanupMeeting()
		{
			LogManager.Instance.LogInfo("Cleaning up the meeting.");
			// Audio and video viewing stop before any meeting state is cleared.
			StopAudio();
			StopViewingVideo(false);

			// Unsubscribe from chat events
			if (CurrentMeetingChat != null)
			{
				CurrentMeetingChat.Unsubscribe();
				// DO NOT call CurrentMeetingChat.CleanupMeeting() here
				// We will need the chat room for offline chat after leaving meeting
				// Cleanup is handled after new room is setup for offline chat
			}

			// The meeting is captured before CurrentMeeting is cleared, because removing the
			// handlers below still needs that meeting and its Call.
			Meeting meeting = CurrentMeeting;
			CurrentMeeting = null;

			AppWindowViewModel appWindowViewModel = WindowManager.Instance.GetAppWindowViewModel();
			if (appWindowViewModel != null)
			{
				LogManager.Instance.LogInfo("CleanupMeeting: Cleaning up appWindowVM.");
				appWindowViewModel.CleanupMeeting();
			}

			// Lock editing is turned back on as the baseline for the next meeting.
			IsLockMeetingEnabled = true;
			WindowManager.Instance.CloseMutedBanner();

			//close video settings/pane
			WindowManager.Instance.CloseWindow(typeof(VideoClientViewModel));

			if (meeting != null)
			{
				// Each handle follows the same pattern. An unlocked null check skips the lock when
				// nothing is registered. A second check under the lock covers another thread
				// clearing the handle in between. Setting the handle to null afterwards stops it
				// from being removed twice.
				if (actionHandle != null)
				{
					lock (actionHandleLock)
					{
						// Clean up actions when exiting Meeting
						if (actionHandle != null)
						{
							LogManager.Instance.LogInfo("CleanupMeeting: Removing Call Update Action actionHandle");
							meeting.Call.RemoveUpdateAction(actionHandle);
							actionHandle = null;
						}
					}
				}

				// This handle is registered on the JuggernautManager channel rather than on the
				// meeting, so it is removed there.
				if (createUpdatePrimeRosterHandle != null)
				{
					lock (createUpdatePrimeRosterHandleLock)
					{
						// Clean up actions when exiting Meeting
						if (createUpdatePrimeRosterHandle != null)
						{
							LogManager.Instance.LogInfo("CleanupMeeting: Removing Roster Prime Create Update Action actionHandle");
							JuggernautManager.Instance.RemoveChannelAction(createUpdatePrimeRosterHandle);
							createUpdatePrimeRosterHandle = null;
						}
					}
				}

				// Handles are removed from the object that holds them: this one from meeting.Call,
				// and the recording and meeting handles from meeting itself.
				if (createUpdateRosterHandle != null)
				{
					lock (createUpdateRosterHandleLock)
					{
						// Clean up actions when exiting Meeting
						if (createUpdateRosterHandle != null)
						{
							LogManager.Instance.LogInfo("CleanupMeeting: Removing Roster Create Update Action actionHandle");
							meeting.Call.RemoveCreateUpdateAction(createUpdateRosterHandle);
							createUpdateRosterHandle = null;
						}
					}
				}

				if (recordingEventHandle != null)
				{
					lock (recordingEventHandleLock)
					{
						// Clean up actions when exiting Meeting
						if (recordingEventHandle != null)
						{
							LogManager.Instance.LogInfo("CleanupMeeting: Removing meeting Create Update Action recordingEventHandle");
							meeting.RemoveCreateUpdateAction(recordingEventHandle);
							recordingEventHandle = null;
						}
					}
				}

				if (updateMeetingHandle != null)
				{
					lock (updateMeetingHandleLock)
					{
						// Clean up actions when exiting Meeting
						if (updateMeetingHandle != null)
						{
							LogManager.Instance.LogInfo("CleanupMeeting: Removing Update Action updateMeetingHandle");
							meeting.RemoveUpdateAction(updateMeetingHandle);
							updateMeetingHandle = null;
						}
					}
				}
				if (updateMeetingSettingsHandle != null)
				{
					lock (updateMeetingSettingsHandleLock)
					{
						// Clean up actions when exiting Meeting
						if (updateMeetingSettingsHandle != null)
						{
							LogManager.Instance.LogInfo("CleanupMeeting: Removing Create Action updateMeetingSettingsHandle");
							// The settings handle is removed with RemoveCreateAction rather than
							// an update remover.
							meeting.RemoveCreateAction(updateMeetingSettingsHandle);
							updateMeetingSettingsHandle = null;
						}
					}
				}
			}

			if (reconnectingStatusDialog != null)
			{
				LogManager.Instance.LogInfo("CleanupMeeting: Closing reconnectingStatusDialog");
				WindowManager.Instance.CloseNotificationWindow(reconnectingStatusDialog);
			}

			SomeonePresenting = null;

			// Each notification window is closed through the window manager and its field cleared,
			// so the next meeting holds no stale reference.
			if (_screenNotificationWindow != null)
			{
				LogManager.Instance.LogInfo("CleanupMeeting: Closing _screenNotificationWindow");
				WindowManager.Instance.CloseNotificationWindow(_screenNotificationWindow);
			}
			_screenNotificationWindow = null;

			ClearRemoteControlRequestDialog();

			if (meetingInfoWindow != null)
			{
				LogManager.Instance.LogInfo("CleanupMeeting: Closing meetingInfoWindow");
				WindowManager.Instance.CloseNotificationWindow(meetingInfoWindow);
			}
			meetingInfoWindow = null;

			ViewingEnabled = false;

			// Both counters drop to int.MinValue, the smallest int value.
			callLockVersion = int.MinValue;
			rosterRevision = int.MinValue;

			IsPresenting = false;

			IsViewing = false;
			IsCurrentUserMuted = false;
			IsFullScreenMode = false;

			videoFirstAppear = true;
			playFirstCallerBeep = false;

			LogManager.Instance.LogInfo("CleanupMeeting: ViewingEnabled =" + ViewingEnabled);
			LogManager.Instance.LogInfo("CleanupMeeting: callLockVersion =" + callLockVersion);
			LogManager.Instance.LogInfo("CleanupMeeting: rosterLockVersion =" + rosterRevision);
			LogManager.Instance.LogInfo("CleanupMeeting: IsPresenting =" + IsPresenting);
			LogManager.Instance.LogInfo("CleanupMeeting: IsViewing =" + IsViewing);
			LogManager.Instance.LogInfo("CleanupMeeting: IsRosterVisible =" + IsRosterVisible);
			LogManager.Instance.LogInfo("CleanupMeeting: IsCurrentUserMuted =" + IsCurrentUserMuted);

			DisposeTimer(ref timer);
			DisposeTimer(ref firstCallerTimer);

			LogManager.Instance.LogInfo("CleanupMeeting: clearing call participants");
			ClearParticipants();

			callEndedDialogShowed = false;

			// The client is copied to a local, and the field is set to null after Stop but before
			// Destroy. Code that checks screenClient for null, such as SelectShareSource and
			// RequestControl, therefore stops using it before it is destroyed.
			IScreenClient sc = screenClient;
			if (sc != null)
			{
				LogManager.Instance.LogInfo("CleanupMeeting: stopping screen client");
				sc.Stop();
				LogManager.Instance.LogInfo("CleanupMeeting: screen client stopped");
				screenClient = null;

				sc.Destroy();
				LogManager.Instance.LogInfo("CleanupMeeting: screen client destroyed");
			}
			else
			{
				LogManager.Instance.LogInfo("CleanupMeeting: screen client was null");
			}

			LogManager.Instance.LogInfo("CleanupMeeting: stopping video client");
			StopVideoClientService();

			originalPresentVideoCount = 0;

			if (childVM != null)
			{
				LogManager.Instance.LogInfo($"CleanupMeeting: closing window {childVM.GetType()}");
				WindowManager.Instance.CloseWindow(childVM.GetType());
				childVM = null;
			}
			IsRosterVisible = false;

			// The poor-network dialog counters and flags go back to zero, so those warnings can
			// appear again in the next meeting.
			networkIsPoorDialogShown = 0;
			networkIsPoorDialogIsUp = false;
			networkIsPoorWithoutVideoDialogIsUp = false;
			networkIsPoorDialogShownWithoutVideo = 0;

			othersHaveJoined = false;

			ShowScreenClientConnectionFailed = false;
			ShowVideoConnectionFailed = false;
			// Clearing this lets Share get past its first check in the next meeting.
			_haveExperienceScreenClientConnectionIssue = false;

			_firewall_UX_Shown_for_audio = false;

			audioInitFailureMessagePresented = false;

			WindowManager.Instance.CloseWindow(typeof(ScreenClientViewModel)); // the next meeting's screen view shows its new view model
			// The old screen view model is cleaned up, disposed and then replaced, so scvm is not
			// null for RequestControl and ViewingScreenShare.
			scvm.Cleanup();
			scvm.Dispose();
			scvm = new ScreenClientViewModel();

			CleanupVideoClientViewModel();
		}

		private void CleanupVideoClientViewModel()
		{
			// vcvm follows the same dispose-then-replace pattern, so it too is never left null.
			vcvm.Dispose();
			vcvm = new VideoClientViewModel();

			//make them null - in preparation to get recreated in the next call
			vcRenderCallback = null;
			vcLoggingCallback = null;
			vcObserverCallback = null;
			vcCameraSendAvailableCallback = null;
			vcCaptureDeviceEventsCallback = null;
		}

		private void StopVideoClientService()
		{
			IVideoClient vc = videoClient;
			if (vc != null)
			{
				// Stop and Destroy run in that order inside UIRunner.Invoke, and the lambda uses
				// the local copy taken above rather than the field.
				UIRunner.Instance.Invoke(() =>
				{
					LogManager.Instance.LogInfo("StopVideoClientService: stopping video client");
					vc.Stop();
					LogManager.Instance.LogInfo("StopVideoClientService: video client stopped");
					vc.Destroy();
					LogManager.Instance.LogInfo("StopVideoClientService: video client destroyed");
					vc = null;
				});
			}
			else
			{
				LogManager.Instance.LogInfo("StopVideoClientService: video client was null");
			}
		}
		#endregion

		#region Command delegates
		private void GetDialIn(object obj)
		{
			Profile profile = (Profile)obj;
			Meeting meeting = CurrentMeeting;
			// The dial-in number and passcode both come from the meeting for this profile; if
			// either is empty, an error is logged and no dialog is shown.
			string dialin = meeting.GetDialInForProfile(profile);
			string passcode = meeting.GetPasscodeForProfile(profile);
			string meetingId = string.Empty;

			if (string.IsNullOrEmpty(dialin))
			{
				LogManager.Instance.LogError($"Dialin for meeting {meeting.Id} should not be null or empty.");
				return;
			}

			if (string.IsNullOrEmpty(passcode))
			{
				LogManager.Instance.LogError($"Passcode for meeting {meeting.Id} should not be null or empty.");
				return;
			}

			CallParticipation p = meeting.GetParticipationForProfile(profile);
			// The meeting line of the message is filled only when the participation has a join
			// URL; otherwise it stays empty.
			if (p != null && p.MeetingJoinUrl != null)
			{
				meetingId = String.Format(Resources.RosterViewModel_GetDialIn_1, p.MeetingJoinUrl);
			}

			// A locked meeting gets no dialog, and nothing is sent.
			if (IsMeetingLocked)
			{
				return;
			}

			// Result 0 (Send) passes the same obj on to SendDialInInfo, and Cancel does nothing.
			// The PIN values are formatted with MeetingPinHelper.
			DialogHelper.Instance.ShowDialogEx(this, Resources.RosterViewModel_GetDialIn_Email_Meeting_Info, Resources.RosterViewModel_GetDialIn_Send_email_with_this_info_, string.Format(Resources.RosterViewModel_GetDialIn_, dialin, MeetingPinHelper.GetFormattedPIN(passcode), meetingId, MeetingPinHelper.GetFormattedPIN(p.MeetingIdForDisplay)), new[] { Resources.RosterViewModel_GetDialIn_Send, Resources.RosterViewModel_AudioDevicesInitialize_Cancel }, SystemIcons.Question, result =>
			{
				if (result == 0)
				{
					LogManager.Instance.LogInfo($"Reported dialin info {dialin} to user {profile.Id}");
					SendDialInInfo(obj);
				}
			});
		}
		#endregion

		public ICommand CopyMeetingInfoCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					MeetingPinHelper.CopyMeetingInfo(CurrentMeeting);
				});
			}
		}

		public ICommand CopyMeetingUrlCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					Meeting meeting = CurrentMeeting;
					// With no meeting, nothing is copied.
					if (meeting == null)
					{
						return;
					}

					string meetingUrl = meeting.MeetingJoinURL;
					SystemHelper.CopyToClipboard(meetingUrl);
				});
			}
		}

		public ICommand OpenConversationCommand
		{
			get
			{
				return new DelegateCommandWithParam<CallParticipation>(OpenConversation);
			}
		}

		private void OpenConversation(CallParticipation callParticipation)
		{
			// Anonymous sessions open nothing.
			if (IsAnonymous)
			{
				return;
			}

			Profile profile = callParticipation.Profile;
			// Only another registered user's profile raises ContactSelectedEvent; the user's own
			// entry and unregistered participants are ignored.
			if (!profile.IsCurrentUser && profile.IsRegistered)
			{
				EventManager.Instance.Send(new ContactSelectedEvent() { Receiver = profile });
			}
		}

		#region Properties
		/// <summary>
		/// Returns true if the user is the owner of the meeting(meetingAdmin)
		/// 
		/// Rules for showing the Lock call option:
		/// Show only if the user has a pin.
		/// Show only if the user created the call.
		/// Show only if the user is a callAdmin.
		/// </summary>
		public bool IsAllowLockMeeting
		{
			get
			{
				Meeting cm = CurrentMeeting;
				if (cm != null)
				{
					// Being the organizer or a call admin qualifies, and the answer is then
					// whether CurrentUser has a passcode. Example: a call admin whose Passcode is
					// null gets false.
					if (((cm.Organizer != null) && cm.Organizer.IsCurrentUser) || ((currentMeeting.ParticipationForCurrentUser != null) && (currentMeeting.ParticipationForCurrentUser.IsCallAdmin)))
					{
						return CurrentUser.Passcode != null;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Determines if the user is currently viewing the attendees list in the sidebar.
		/// </summary>
		public bool IsAttendeesSidebarExpanded
		{
			get
			{
				return isAttendeesSidebarExpanded;
			}
			set
			{
				SetValueAndRaiseEvent(ref isAttendeesSidebarExpanded, value, () => IsAttendeesSidebarExpanded);
				// Any set that leaves the sidebar expanded clears the chat's unread count, even
				// when it was already expanded.
				if (IsAttendeesSidebarExpanded && CurrentMeetingChat != null)
				{
					CurrentMeetingChat.UnreadMessageCount = 0;
				}
			}
		}

		/// <summary>
		/// Determines if the user is currently viewing the detailed meeting info in the sidebar.
		/// </summary>
		public bool IsDetailedMeetingInfoExpended
		{
			get
			{
				return isDetailedMeetingInfoExpended;
			}
			set
			{
				SetValueAndRaiseEvent(ref isDetailedMeetingInfoExpended, value, () => IsDetailedMeetingInfoExpended);
			}
		}

		/// <summary>
		/// Determines if the mute menu item is checked.
		/// </summary>
		public bool IsMuteMenuChecked
		{
			get
			{
				return isMuteMenuChecked;
			}
			set
			{
				SetValueAndRaiseEvent(ref isMuteMenuChecked, value, () => IsMuteMenuChecked);
			}
		}

		/// <summary>
		/// Toggles the Detail Meeting container.
		/// </summary>
		public ICommand ShowDetailMeetingInfoCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					IsDetailedMeetingInfoExpended = !IsDetailedMeetingInfoExpended;
				});
			}
		}

		/// <summary>
		/// Returns true if the user is in the meeting, and set the lock/unlock state to the current client state.
		/// Set the lock/unlock state for the current call to the value of lock in order to lock/unlock the bridge and set the lock icon appropriately.
		/// </summary>
		/// <value>The is in meeting.</value>
		public bool IsMeetingLocked
		{
			get
			{
				Meeting cm = CurrentMeeting;
				return (cm != null) && cm.IsBridgeLocked;
			}
			set
			{
				// No meeting or an unchanged value returns early without raising PropertyChanged.
				// Otherwise the value is written to the meeting's IsBridgeLocked, which the getter
				// reads back.
				Meeting cm = CurrentMeeting;
				if (cm == null)
				{
					return;
				}

				if (cm.IsBridgeLocked == value)
				{
					return;
				}

				cm.IsBridgeLocked = value;
				this.RaisePropertyChanged(() => IsMeetingLocked);
			}
		}

		/// <summary>
		/// Returns true if the user is in the meeting, and set the recording_enabled state to the current client state.
		/// Set the recording_enabled state for the current call to the value of recording_enabled.
		/// </summary>
		/// <value>The recording_enabled flag.</value>
		public bool IsMeetingRecorded
		{
			get
			{
				return isMeetingRecorded;
			}
			set
			{
				// The backing field changes before the meeting check, so with no meeting the value
				// is stored with no notice and no PropertyChanged. With a meeting, true shows the
				// recorded notice and false shows the no-longer-recorded notice.
				if (IsMeetingRecorded != value)
				{
					isMeetingRecorded = value;
					Meeting cm = CurrentMeeting;
					if (cm == null)
					{
						return;
					}

					if (value)
					{
						WindowManager.Instance.LaunchNewRosterNotification(cm, Resources.RosterViewModel_Init_This_meeting_is_now_being_recorded_);

					}
					else
					{
						WindowManager.Instance.LaunchNewRosterNotification(cm, Resources.RosterViewModel_NoLongerRecorded);
					}

					this.RaisePropertyChanged(() => IsMeetingRecorded);
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag which indicates that user can lock/unlock the meeting.
		/// </summary>
		/// <value>
		/// true - User can lock/unlock the meeting
		/// 
		/// false - User can't lock/unlock the meeting
		///</value>
		public bool IsLockMeetingEnabled
		{
			get
			{
				return isLockMeetingEnabled;
			}
			set
			{
				// CleanupMeeting resets this to true.
				SetValueAndRaiseEvent(ref isLockMeetingEnabled, value, () => IsLockMeetingEnabled);
			}
		}
		#endregion
	}
}
