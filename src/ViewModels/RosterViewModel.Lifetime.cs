/*
 * Manages the roster view model's lifetime and its reactions to call updates. Disposal frees the
 * handle, ends the current meeting (or only stops audio when there is none), disposes both timers
 * and unregisters all events. The incoming and outgoing call handlers run under callUpdateLock:
 * each swaps the new call into the current meeting, keeps the local participant data, and
 * recomputes the speaker, multiperson and mute-on-join flags. Small static predicates check each
 * participant against the signed-in user.
 */
using System;
using System.Windows;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Properties;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Notifications;
using RenveDex.Events;
using System.Windows.Threading;
using RenveDex.Screen;
using System.Threading;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels {
    public partial class RosterViewModel : BaseViewModel, IDisposable {
        /// <summary>
        /// These static fields keep both delegates reachable for the life of the process, whatever
        /// instance is live.
        /// </summary>
        private static ScreenClientCallback screenClientCallback = new ScreenClientCallback(ScreenRenderCallback);
        private static ScreenClientLogCallback screenClientLogcallback = new ScreenClientLogCallback(ScreenLogCallback);
        private static readonly string attendeePresent = "present";
        private static readonly object recordingLock = new object();

        /// <summary>
        /// The getter builds a new command on each read. Audio is turned off first when it is on.
        /// The meeting is captured once on the UI thread, so the popup's title, organizer and
        /// meeting all describe the same meeting. When there is no meeting, nothing is shown.
        /// </summary>
        public ICommand SwitchToDialInCommand { get { return new DelegateCommand(() => { if (useMyAudio) { DisableAudioCommand.Execute(null); }; UIRunner.Instance.BeginInvoke(() => { var tempMeeting = CurrentMeeting; if (tempMeeting != null) { WindowManager.Instance.ShowNotificationWindow(typeof(AnswerCallPopup), (window) => { UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => { var viewModel = window.DataContext as IncomingCallViewModel; viewModel.IsChooseAudioDialog = true; viewModel.Window = window; viewModel.Title = Resources.RosterViewModel_SwitchToDialInCommand_Answer_ + tempMeeting.Summary; viewModel.Meeting = tempMeeting; viewModel.Organizer = GetOrganizer(tempMeeting); viewModel.IsStartingNewMeeting = true; viewModel.rosterViewModel = this; viewModel.ShowSwitchToDialin = true; }); }, null, -1, true, typeof(RosterViewModel)); }
                                                                                          }); }); } }


        #region ctr

        /// <summary>
        /// An ad hoc call that is not multiperson or scheduled is named after its organizer; any
        /// other meeting is named by its summary.
        /// </summary>
        private String GetOrganizer(Meeting meeting) {
            if (meeting.IsAdhocMeeting && !meeting.IsMultipersonOrScheduled)
                return meeting.Organizer.FullName;

            return meeting.Summary;
        }

        /// <summary>
        /// The field is passed by ref so the caller's field is set to null, which makes a second
        /// call do nothing.
        /// </summary>
        private void DisposeTimer(ref Timer timer) {
            if (timer != null) {
                timer.Dispose();
                timer = null;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The managed cleanup runs only when disposing is true, as it is from Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                LogManager.Instance.LogInfo("Disposing RosterViewModel.");

                lock (gcHandleLock) {                   
                    // GCHandle.Free throws on a handle that is not allocated, so the check guards
                    // against a repeated dispose.
                    if (hRvm.IsAllocated) {
                        hRvm.Free();
                    }
                }

                // CleanupMeeting is called only when there is a meeting; without one, audio is
                // stopped on its own.
                if (currentMeeting != null) {
                    CleanupMeeting();
                }
                else {
                    StopAudio();
                }

                DisposeTimer(ref timer);
                DisposeTimer(ref firstCallerTimer);

                EventManager.Instance.UnregisterAll(this);
            }
        }

        #endregion ctr


        #region event handlers

        private static void BringCallWindowToFront() {
            Window callWindow;
            // The window is raised only when it is registered under RosterViewModel and is
            // visible.
            if (WindowManager.Instance.ActiveWindows.TryGetValue(typeof(RosterViewModel), out callWindow) &&
                callWindow.IsVisible) {
                callWindow.Activate();
                callWindow.Focus();
            }
        }

        private static bool IsCurrentProfile(CallParticipation p) {
            // A participation with no profile never counts as the current user.
            return p.Profile != null && p.Profile.Id == UserManager.Instance.GetUser().Id;
        }

        private static bool HasParticipantSharingVideo(CallParticipation p) {
            return p.VideoIndicator == attendeePresent;
        }

        private void MainWindowClosingHandler() {
            IsFullScreenMode = false;

            Window window;
            if(WindowManager.Instance.ActiveWindows.TryGetValue(typeof(AppWindowViewModel), out window)) {
                originalMainWindowState = window.WindowState;
            }
        }

        private void OnRefreshEvmevoTitleEvent(RefreshEvmevoTitleEvent arg) {
            RaisePropertyChanged(() => UnreadMessageCount);
        }

        private Boolean OnRefreshVideoPlacementEvent() {
            RaisePropertyChanged(() => IsVideoAlwaysInFront);
            return true;
        }

        private static Boolean OnlyShowRemoteParticipants(CallParticipation cp) {
            return !cp.IsCurrentUser;
        }

        /// <summary>
        /// The incoming call takes over the meeting's existing participations and roster, so those
        /// stay in place. callChanged tells AssignCall whether a different call object arrived.
        /// </summary>
        private void OnIncomingCallReceived(Call call) {
            lock (callUpdateLock) {
                var meeting = CurrentMeeting;
                if (meeting == null)
                    return;

                ParseAdmins(call.CallParticipations, meeting.Call.Participations);
                call.Participations = meeting.Call.Participations;
                call.Roster = meeting.Call.Roster;
                var callChanged = false;
                if (!object.ReferenceEquals(call, meeting.Call)) {
                    callChanged = true;
                }
                meeting.Call = call;
                RaisePropertyChanged(() => CurrentMeeting);
                AssignCall(call, false, callChanged);
                IsCurrentUserSpeaker = meeting.ParticipationForCurrentUser.IsSpeaker;
                // A locked ad hoc call with 2 participants gives false; the same call with 3
                // participants gives true.
                IsMultipersonOrScheduled = !meeting.IsBridgeLocked || !meeting.IsAdhocMeeting || (call.Participations.Count != 2);
                IsMuteAllOnJoinChecked = call.MuteOnJoinBy != null;
            }
        }

        private void OnOutgoingCallUpdated(Call call) {
            lock (callUpdateLock) {
                var meeting = CurrentMeeting;
                if (meeting == null)
                    return;

                var callChanged = false;
                if (!object.ReferenceEquals(call, meeting.Call)) {
                    callChanged = true;
                }

                // The old roster is copied before the meeting's call is replaced. It is put back
                // only when the updated call has no roster.
                Roster rosterToCopy = null;
                if (meeting.Call.Roster != null) {
                    rosterToCopy = CopyHelper.Copy(meeting.Call.Roster);
                }
                 
                meeting.Call = call;
                if (meeting.Call.Roster == null) {
                    meeting.Call.Roster = rosterToCopy;
                }
                RaisePropertyChanged(() => CurrentMeeting);
                AssignCall(call, false, callChanged);
                IsCurrentUserSpeaker = meeting.ParticipationForCurrentUser.IsSpeaker;
                IsMultipersonOrScheduled = !meeting.IsBridgeLocked || !meeting.IsAdhocMeeting || (call.Participations.Count != 2);
                IsMuteAllOnJoinChecked = call.MuteOnJoinBy != null;

                if (vcvm != null) {
                    // This is set on the UI dispatcher at DataBind priority. With 2 participants
                    // the call is not a group call; with null participations it is not either.
                    UIRunner.Instance.BeginInvoke(DispatcherPriority.DataBind, () => vcvm.IsGroupCall = (call.Participations != null && call.Participations.Count != 2));
                }
            }
        }

        private static Boolean IsCurrentUser(RosterParticipation x) {
            // The type check comes first, so the profile id is read only for "Profile"
            // participants.
            return (x.ParticipantType == "Profile") && (x.Profile.Id == UserManager.Instance.GetUser().Id);
        }

        #endregion event handlers

        enum ShareType {
            Default,
            Window,
            Desktop,
            VirtualDesktop
        }
    }
}
