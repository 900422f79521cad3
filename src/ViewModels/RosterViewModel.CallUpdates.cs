/*
 * Keeps the roster view model in step with call updates from the server. AssignCall compares an
 * incoming Call with the participation lists stored by the previous update, raises roster
 * notifications and audio cues for the differences, works out who is sharing a screen, and starts
 * or hides video. It then replaces the stored lists through AssignParticipations. Because each
 * update is diffed against the lists the previous one left behind, AssignParticipations has to run
 * after the diff, and the lock version check keeps stale or repeated updates from being diffed
 * twice. The remaining members build screen-sharing, web and leave commands on each access, and
 * offer helpers that query or activate the video window on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using RenveDex.Audio;
using RenveDex.Controls;
using RenveDex.Extensions;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Video;
using log4net;
using log4net.Repository.Hierarchy;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Timer = System.Threading.Timer;
using ScreenPresenterSwitchNotification = RenveDex.Controls.ScreenPresenterSwitchNotification;
using LogManager = RenveDex.Managers.LogManager;
using AppLimit.NetSparkle;

namespace RenveDex.ViewModels
{
    using Screen = System.Windows.Forms.Screen;

    public partial class RosterViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Applies one call update. An update whose LockVersion is not greater than the last
        /// applied one is skipped unless ignoreLockVersion is set. forceRemoteMuteCheck re-checks
        /// the current user's mute state even when the update itself was skipped.
        /// </summary>
        private void AssignCall(Call call, bool ignoreLockVersion = false, bool forceRemoteMuteCheck = false)
        {
            // Nothing is done, not even the mute check, when there is no meeting or the call has
            // no participation data.
            if (currentMeeting == null || call == null || call.Participations == null) return;
            
            // In a webinar an update without a roster is ignored entirely; AssignParticipations
            // repeats the same guard.
            if (currentMeeting.IsWebinar && call.Roster == null) return;

            // Double-checked test. A lifted comparison with a null LockVersion is false, so an
            // update without a version passes only with ignoreLockVersion. Example: with
            // callLockVersion 5, an update at 6 is applied and stores 6, and a late update at 5
            // then fails both tests.
            if ((call.LockVersion > callLockVersion && call.LockVersion.HasValue) || ignoreLockVersion)
            {
                lock (assignCallLock)
                {
                    // Re-tested under the lock because another thread may have applied a newer
                    // version between the first test and acquiring assignCallLock.
                    if ((call.LockVersion > callLockVersion && call.LockVersion.HasValue) || ignoreLockVersion)
                    {
                        // handle notifications when roster updates

                        Action<IEnumerable<CallParticipation>, string> processCPBatch = null;

                        // A deferred query over the incoming call, so every Count, Except and
                        // ToList below re-runs it against call.CallParticipations. Checked-in
                        // participants count as present.
                        var presentCP = call.CallParticipations
                            .Where(p => ((p.Status == CallParticipationStatus.present) || (p.Status == CallParticipationStatus.checked_in)));

                        var c = presentCP.Count();
                        // Once more than one participant has been present, othersHaveJoined stays
                        // true. Nothing here resets it, and while it is true the first-caller
                        // timer is not started again.
                        if (c > 1)
                        {
                            othersHaveJoined = true;
                        }

                        // Participants present now but absent from the list stored by the previous
                        // update, that is, those who just joined, compared by CallParticipation
                        // equality.
                        var diffPresentCP = presentCP.Except(PresentCallParticipations);
                        var curMeeting = CurrentMeeting;

                            // Roster notifications are raised only while the meeting is live: not
                            // ending, no ender, not ended, and event mode off.
                            if (NeedNotifyForAllCallEvents && curMeeting != null && !curMeeting.Ending && curMeeting.Ender == null)
                            {
                                if (!curMeeting.EndedAt.HasValue && !IsEventModeEnabled)
                                {
                                    if (processCPBatch == null)
                                    {
                                        // Shared notifier for the status batches below. It skips
                                        // the current user, entries marked as other attendees and
                                        // participants without a profile, and shows "name -
                                        // message" for each remaining one.
                                        processCPBatch = (tempCP, message) =>
                                        {
                                            List<CallParticipation> attendeeList = tempCP.Where(x => !x.IsCurrentUser).ToList();
                                            foreach (var cps in attendeeList)
                                            {
                                                if (!cps.IsOtherAttendees && cps.Profile != null)
                                                {
                                                    WindowManager.Instance.LaunchNewRosterNotification(curMeeting, cps.Profile.FullName + " - " + message);
                                                }
                                            }
                                        };
                                    }

                                    // Each of these sets holds participants whose status is not
                                    // yet in the matching list AssignParticipations stored last
                                    // time. A participant who stays hung up across several updates
                                    // is therefore announced only once.
                                    var didHungupCP =
                                        call.CallParticipations.Where(p => Equals(p.Status, CallParticipationStatus.hung_up))
                                            .Except(HungupCallParticipations);

                                    var didDropCP =
                                        call.CallParticipations.Where(p => Equals(p.Status, CallParticipationStatus.dropped))
                                            .Except(DroppedCallParticipations);

                                    // A running-late participant is announced when newly late or
                                    // when the ETA differs from the stored entry. First cannot
                                    // fail here because Contains was just true.
                                    var switchRunningLate =
                                        call.CallParticipations.Where(
                                            p => Equals(p.Status, CallParticipationStatus.running_late) && (!RunningLateCallParticipations.Contains(p) || RunningLateCallParticipations.First(x => x.Equals(p)).LateETA != p.LateETA));

                                    var didAddCP =
                                        call.CallParticipations.Where(p => Equals(p.Status, CallParticipationStatus.invited))
                                            .Except(InvitedCallParticipations);

                                    var didDeclineCP =
                                        call.CallParticipations.Where(p => Equals(p.Status, CallParticipationStatus.declined))
                                            .Except(DeclinedCallParticipations);

                                    // Batches are announced in a fixed order: joined, left,
                                    // dropped, running late, added, declined.
                                    processCPBatch(diffPresentCP,
                                        RenveDex.Properties.Resources.RosterViewModel_AssignCall_Joined);
                                    processCPBatch(didHungupCP,
                                        RenveDex.Properties.Resources.RosterViewModel_AssignCall_Left);
                                    processCPBatch(didDropCP,
                                        RenveDex.Properties.Resources.RosterViewModel_AssignCall_Dropped);

                                    // Running-late notices are built here rather than through
                                    // processCPBatch because they use a formatted message with the
                                    // late description. This loop checks only for a missing
                                    // profile, not for the current user.
                                    foreach (var cps in switchRunningLate)
                                    {
                                        if (cps.Profile != null)
                                        {
                                            WindowManager.Instance.LaunchNewRosterNotification(curMeeting, string.Format(RenveDex.Properties.Resources.RosterViewModel_AssignCall__0____Running_Late__1_, cps.Profile.FullName, cps.MinutesRunningLateDescription));
                                        }
                                    }

                                    processCPBatch(didAddCP,
                                        RenveDex.Properties.Resources.RosterViewModel_AssignCall_Added);
                                    processCPBatch(didDeclineCP,
                                        RenveDex.Properties.Resources.RosterViewModel_AssignCall_Declined);
                                }
                            }

                            // play audio cue
                            if (useMyAudio && !IsEventModeEnabled)
                            {
                                var count = presentCP.Count();
                                // The first-caller timer starts when the current user is alone in
                                // a non-adhoc meeting and nobody else has joined yet. It first
                                // fires after 3 seconds and then every 60 seconds until disposed.
                                if (CPIsCurrrentUser(curMeeting, count, presentCP) &&
                                    firstCallerTimer == null &&
                                    !othersHaveJoined)
                                {
                                    firstCallerTimer = new Timer(FirstCaller, null, 3000, 60000);
                                }
                                else if (CPIsCurrrentUser(curMeeting, count, presentCP) &&
                                         othersHaveJoined)
                                {
                                    // Once others have joined, the timer is disposed and the
                                    // first-caller cue variant selected by playFirstCallerBeep is
                                    // stopped.
                                    DisposeTimer(ref firstCallerTimer);
                                    AudioSessionManager.Instance.StopAudioCue(playFirstCallerBeep
                                        ? AudioCue.AudioCueFirstCaller1
                                        : AudioCue.AudioCueFirstCaller);
                                }

                                //Test if there are more people in PresentCallParticipations 
                                //than there are in call persons are now. Thus, if count is greater than 0, then we know someone left.
                                if (presentCallParticipations.Except(presentCP).Count() > 0)
                                {
                                    // This cue and the joined cue below compare against
                                    // presentCallParticipations before it is replaced, so both
                                    // must stay ahead of the reassignment of
                                    // PresentCallParticipations. Example: stored {A,B} and now
                                    // {B,C} means A left and C joined, so both cues play.
                                    AudioSessionManager.Instance.PlayAudioCue(AudioCue.AudioCueOthersLeft, false);
                                }

                                //Test if there are more people in presentCP than there are in PresentCallParticipations.
                                //Thus, if count is greater than 0, then we know someone joined the call.
                                if (presentCP.Except(presentCallParticipations).Count() > 0)
                                {
                                    AudioSessionManager.Instance.PlayAudioCue(AudioCue.AudioCueOthersJoined, false);
                                }
                            }
                            else if (firstCallerTimer != null)
                            {
                                // With own audio off or event mode on, a running first-caller
                                // timer is disposed and the plain first-caller cue is stopped.
                                DisposeTimer(ref firstCallerTimer);
                                AudioSessionManager.Instance.StopAudioCue(AudioCue.AudioCueFirstCaller);
                            }

                            // assign updated call participations
                            PresentCallParticipations = presentCP.ToList();

                            // presenting and viewing
                            var currParticipation = presentCallParticipations.FirstOrDefault(cp => cp.IsCurrentUser);

                            // The presenter is read from currentMeeting.Call rather than from the
                            // call parameter.
                            var newPresenter = WhoIsPresenting();
                            // Sharing ended: the screen notification and presenter-switch windows
                            // are closed, any pending remote control request is cleared, and
                            // viewing mode is left.
                            if (newPresenter == null && SomeonePresenting != null)
                            {
                                //Someone may have been presenting looking at the desktop before screen share stopped
                                //We need to close RemoteControlRequestWindow and any other Screen-related windows here
                                WindowManager.Instance.CloseNotificationWindow(_screenNotificationWindow);
                                _screenNotificationWindow = null;

                                WindowManager.Instance.CloseNotificationWindow(_screenPresenterSwitchNotificationWindow);
                                _screenPresenterSwitchNotificationWindow = null;

                                ClearRemoteControlRequestDialog();

                                IsViewing = false;
                                SomeonePresenting = null;
                            }
                            else if (newPresenter != null && !newPresenter.Equals(SomeonePresenting) && !newPresenter.Equals(UserManager.Instance.GetUser()))
                            {
                                // A presenter other than the current user took over. The change is
                                // announced, the local presenting flag is dropped, and the screen
                                // windows are closed before reacting to whether someone else was
                                // already presenting.
                                WindowManager.Instance.LaunchNewRosterNotification(curMeeting, newPresenter.FullName + RenveDex.Properties.Resources.RosterViewModel_AssignCall____Sharing_Screen);
                                IsPresenting = false;
                                
                                if (_screenNotificationWindow != null)
                                {
                                    WindowManager.Instance.CloseNotificationWindow(_screenNotificationWindow);
                                }
                                if (_screenPresenterSwitchNotificationWindow != null)
                                {
                                    WindowManager.Instance.CloseNotificationWindow(_screenPresenterSwitchNotificationWindow);
                                }

                                ClearRemoteControlRequestDialog();

                                // A switch from one presenter to another keeps viewing on. The
                                // screen client's properties are refreshed if already viewing, and
                                // the switch notification is shown from a separate thread.
                                if (SomeonePresenting != null)
                                {
                                    SomeonePresenting = newPresenter;

                                    if (IsViewing)
                                    {
                                        // Make sure we restores title
                                        if (scvm != null)
                                        {
                                            scvm.SetProperties(this, false);
                                        }
                                    }
                                    else
                                    {
                                        IsViewing = true;
                                    }

                                    // The window callback stores the window, then fills its view
                                    // model on the UI thread with the new presenter and this
                                    // roster.
                                    ThreadStart showScreenPresenterSwitchNotificationJob = () =>
                                                                                               {
                                                                                                   WindowManager.Instance.ShowNotificationWindow(
                                                                                                   typeof(ScreenPresenterSwitchNotification), win =>
                                                                                                   {
                                                                                                       _screenPresenterSwitchNotificationWindow = win;
                                                                                                       UIRunner.Instance.Invoke(() =>
                                                                                                       {
                                                                                                            var dc = win.DataContext as ScreenPresenterSwitchNotificationViewModel;
                                                                                                            if (dc != null)
                                                                                                            {
                                                                                                                dc.Window = win;
                                                                                                                dc.Profile = newPresenter;
                                                                                                                dc.RosterViewModel = this;
                                                                                                            }
                                                                                                       });
                                                                                                   }, null, 0, true, typeof(ScreenClientViewModel));

                                                                                                   _screenPresenterSwitchNotificationWindow = null;
                                                                                               };
                                    new Thread(showScreenPresenterSwitchNotificationJob).Start();
                                }
                                else
                                {
                                    // Nobody was presenting before, so viewing simply starts.
                                    SomeonePresenting = newPresenter;
                                    IsViewing = true;
                                }
                            }

                            // Assigned on every pass so SomeonePresenting follows WhoIsPresenting
                            // even when neither branch above ran.
                            SomeonePresenting = newPresenter;

                            // Viewing is offered only when someone is presenting and the
                            // isPresenting field says it is not the current user.
                            if (newPresenter != null && !isPresenting)
                            {
                                ViewingEnabled = true;
                            }
                            else
                            {
                                ViewingEnabled = false;
                            }
                           
                            //// Handle Video
                            var presentVideo = new List<CallParticipation>(call.CallParticipations.Where(p => p.VideoIndicator == "present"));
                            // Counts every participant with present video, the current user
                            // included.
                            var currentPresentVideoCount = presentVideo.Count;

                            // Video starts only on the change from zero to some present video, and
                            // only while the video view is hidden. Example: previous count 0 and
                            // now 2 starts viewing; a later update with 3 does not, because the
                            // stored count is already 2.
                            if (currentPresentVideoCount > 0 && originalPresentVideoCount == 0 && !IsVideoViewVisible && curMeeting != null)
                            {
                                // Equivalent to NeedShowPreviewForMyVideo or not already viewing
                                // video.
                                if (NeedShowPreviewForMyVideo || (!NeedShowPreviewForMyVideo && !IsViewingVideo))
                                {
                                    StartViewingVideo(video_client_service_type_t.VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE);
                                }
                            }

                            // Remembered for the zero-to-some test on the next update.
                            originalPresentVideoCount = currentPresentVideoCount;

                            // Handle screen share

                            if (currParticipation != null && currParticipation.Equals(newPresenter))
                            {
                                // currParticipation comes from the list just reassigned, so the
                                // current user is marked as presenting when the call reports them
                                // as the presenter.
                                IsPresenting = true;
                            }
                    }
                    // These run whenever the first version test passed, even if the re-check under
                    // the lock failed.
                    UpdateQuality(qualityList);
                    UpdateVolume(volumeList);

                    // Stores the status lists that the next update will be diffed against. The
                    // lock version is recorded only after that, and only when the update carries
                    // one.
                    AssignParticipations(call);
                    if (call.LockVersion.HasValue) callLockVersion = call.LockVersion.Value;
                }

                // If I am video publisher
                if (NeedShowPreviewForMyVideo)
                {
                    // If no attendees present then shut my preview window
                    if (!IsViewingVideo && !IsAnyAttendeePresent(call.CallParticipations.Where(cp => !cp.IsCurrentUser)))
                    {
                        // Stop viewing and disable preview
                        StopViewingVideo(false);
                    }
                    else
                    {
                        // In case we get back to multiple participants, re-enable the preview if manually closed
                        if (IsVideoViewVisible == false && IsVideoWindowManuallyClosed == false)
                        {
                            // Shown again only if the user did not close the window by hand.
                            IsVideoViewVisible = true;
                        }
                    }
                }
                else
                {
                    // If no attendees present then shut off video
                    if (!IsAnyAttendeePresent(call.CallParticipations.Where(cp => !cp.IsCurrentUser)))
                    {
                        // With nobody else present, an active video view is hidden rather than
                        // stopped; otherwise viewing is stopped.
                        if (IsViewingVideo)
                        {
                            IsVideoViewVisible = false;
                        }
                        else
                        {
                            StopViewingVideo(false);
                        }
                    }
                    else
                    {
                        // In case we get back to multiple participants, re-enable the video if manually closed
                        if (IsVideoViewVisible == false && IsVideoWindowManuallyClosed == false)
                        {
                            // Shown again only if the user did not close the window by hand.
                            IsVideoViewVisible = true;
                        }
                    }
                }
            }

            // Logged on every call that gets past the early returns, whether or not the update was
            // applied.
            LogManager.Instance.LogInfo("ForceRemoteMute: " + forceRemoteMuteCheck);
            if (forceRemoteMuteCheck)
            {
                // Runs outside the lock and regardless of the lock version.
                HandleCurrentUserMuted(call);
            }
        }

        /// <summary>
        /// True only for a non-adhoc meeting where exactly one participant is present and that
        /// participant is the current user. First is reached only after count is checked as 1,
        /// which relies on count coming from the same sequence as tempPresentCP.
        /// </summary>
        private bool CPIsCurrrentUser(Meeting curMeeting, int count, IEnumerable<CallParticipation> tempPresentCP)
        {
            return curMeeting != null && !curMeeting.IsAdhocMeeting && count == 1 && tempPresentCP.First().IsCurrentUser;
        }

        private bool GetIsVideoWindowOpen()
        {
            // The video window registered for VideoClientViewModel is checked on the UI thread.
            // The lambda sets this captured flag, which is returned after Invoke. False means
            // there is no registered window or it is hidden.
            var vidoScreenOpen = false;
            UIRunner.Instance.Invoke(() =>
            {
                Window activeVideoScreenWindow;
                if (WindowManager.Instance.ActiveWindows.TryGetValue(typeof(VideoClientViewModel), out activeVideoScreenWindow) == true && activeVideoScreenWindow != null)
                {
                    if (activeVideoScreenWindow.IsVisible == true)
                    {
                        vidoScreenOpen = true;
                    }
                }
            });

            return vidoScreenOpen;
        }

        private void BringVideoWindowToFront()
        {
            // Activates the video window only when it is registered, visible and not already
            // active, so repeated calls do not re-activate an active window.
            UIRunner.Instance.Invoke(() =>
            {
                Window activeVideoScreenWindow;
                if (WindowManager.Instance.ActiveWindows.TryGetValue(typeof(VideoClientViewModel), out activeVideoScreenWindow) == true && activeVideoScreenWindow != null)
                {
                    if (activeVideoScreenWindow.IsVisible == true)
                    {
                        if (activeVideoScreenWindow.IsActive == false)
                        {
                            activeVideoScreenWindow.Activate();
                        }
                    }
                }
            });
        }


        #region "MyView"
        public bool ViewingEnabled
        {
            get { return _viewingEnabled; }
            set
            {
                // Raises change notification through the base helper, passing viewingEnabledLock.
                SetValueAndRaiseEvent(ref _viewingEnabled, value, () => ViewingEnabled, viewingEnabledLock);
            }
        }
        
        /// <summary>
        /// Returns the profile of the first participant whose shared-screen indicator is
        /// "presenting", or null when the meeting has no call or nobody is presenting.
        /// </summary>
        private Profile WhoIsPresenting()
        {
            Profile presenter = null;
            if (currentMeeting != null && currentMeeting.Call != null)
            {
                var presenting = currentMeeting.Call.CallParticipations.FirstOrDefault(pcp => pcp.SharedScreenIndicator == "presenting");
                if (presenting != null)
                {
                    presenter = presenting.Profile;
                }
            }
            return presenter;
        }

        private void UpdateScreenStatus(CallParticipation cp)
        {
            // "presenting" sets the local presenting flag and clears viewing and
            // SomeonePresenting; "viewing" switches to viewing. Any other indicator leaves the
            // flags unchanged.
            switch (cp.SharedScreenIndicator)
            {
                case "presenting":
                    {
                        IsPresenting = true;
                        IsViewing = false;
                        SomeonePresenting = null;
                    }
                    break;
                case "viewing":
                    {
                        IsPresenting = false;
                        IsViewing = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds every status list from one call, each as a new list with speakers first, since
        /// OrderByDescending on a bool puts true first. AssignCall diffs the next update against
        /// these lists.
        /// </summary>
        private void AssignParticipations(Call call)
        {
            if (CurrentMeeting != null && CurrentMeeting.IsWebinar && call.Roster == null) return;
            // Assigning status
            var curUser =
                call.CallParticipations.FirstOrDefault(p => p.Profile != null && p.Profile.Id == UserManager.Instance.GetUser().Id);
            // The current user is matched by profile Id.
            if (curUser != null)
            {
                // Checked-in counts as present. When the user is not in the call, only
                // IsCurrentUserPresent is reset and IsCurrentUserNotCheckedIn keeps its previous
                // value.
                IsCurrentUserPresent = (curUser.Status == CallParticipationStatus.present) || (curUser.IsCheckedIn);
                IsCurrentUserNotCheckedIn = !(curUser.IsCheckedIn);
            }
            else
            {
                IsCurrentUserPresent = false;
            }

            // Present and checked-in participants share one list, which AssignCall also uses for
            // the join and leave cues.
            PresentCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => (p.Status == CallParticipationStatus.present || p.Status == CallParticipationStatus.checked_in)).OrderByDescending(x => x.IsSpeaker));

            // True only if someone has status present; checked-in participants alone do not count.
            IsPresentCallersWithAudioGreaterThanZero = presentCallParticipations.Any(x => x.Status == CallParticipationStatus.present);

            InvitedCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => p.Status == CallParticipationStatus.invited).OrderByDescending(x => x.IsSpeaker));

            HungupCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => p.Status == CallParticipationStatus.hung_up).OrderByDescending(x => x.IsSpeaker));

            DroppedCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => p.Status == CallParticipationStatus.dropped).OrderByDescending(x => x.IsSpeaker));

            RunningLateCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => p.Status == CallParticipationStatus.running_late).OrderByDescending(x => x.IsSpeaker));

            DeclinedCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => p.Status == CallParticipationStatus.declined).OrderByDescending(x => x.IsSpeaker));

            InactiveCallParticipations = new List<CallParticipation>(
                call.CallParticipations.Where(
                                p => p.Status == CallParticipationStatus.inactive).OrderByDescending(x => x.IsSpeaker));
        }
        #endregion

        #region "Show Web"
        private string GetMeetingUrl()
        {
            // Returns an empty string when the current user has no participation in the meeting;
            // otherwise ShowWeb opens the participation's screen-share URL.
            if (currentMeeting.ParticipationForCurrentUser == null) return string.Empty;
            return CurrentMeeting.ParticipationForCurrentUser.ScreenShareURL;
        }

        public void ShowFirewallSettings()
        {
            ProcessStartHelper.StartProcess(ConfigManager.AppSettings.FirewallSettingsURL, "Error load browser...");
        }

        public void ShowWeb()
        {
            ProcessStartHelper.StartProcess(GetMeetingUrl(), "Error load browser...");
        }

        public ICommand ShowWebCommand
        {
            // Each access builds a new DelegateCommand, gated by CanExecute.
            get { return new DelegateCommand(ShowWeb, CanExecute); }
        }

        public ICommand ShowFirewallSettingsCommand
        {
            get { return new DelegateCommand(ShowFirewallSettings, CanExecute); }
        }

        public ICommand ShareWindowCommand
        {
            get { return new DelegateCommand(ShareWindow, CanExecute); }
        }

        public ICommand ShareDesktopCommand
        {
            get { return new DelegateCommand(ShareDesktop, CanExecute); }
        }

        public ICommand SelectDesktopCommand
        {
            get
            {
                // Enabled only while the user is presenting and at least two screens are attached.
                return new DelegateCommand(ShareDesktop, () => IsPresenting && Screen.AllScreens.Count() >= 2);
            }
        }

        public ICommand ShareDefaultCommand
        {
            get { return new DelegateCommand(ShareDefault, CanExecute); }
        }

        public ICommand ShareScreenCommand
        {
            get
            {
                // The can-execute check also sets IsMultiScreenMenuVisible, so the menu's
                // visibility follows the screen count each time the command is queried.
                return new DelegateCommand(ShareDefault, () =>
                {
                    IsMultiScreenMenuVisible = (Screen.AllScreens.Count() >= 2);
                    return IsMultiScreenMenuVisible;
                });
            }
        }

        public ICommand StopShareCommand
        {
            get
            {
                // Runs ShareDefault, which ends sharing when already presenting.
                return new DelegateCommand(ShareDefault, () => IsPresenting && Screen.AllScreens.Count() >= 2);
            }

        }

        public ICommand SelectScreenCommand
        {
            get { return new DelegateCommand(SelectScreen); }
        }

        private void SelectScreen()
        {
            // Clears the presenting flag first, then calls the screen client's SelectDesktop, if a
            // client exists, with selectionCallback.
            IsPresenting = false;
            if (screenClient != null)
            {
                screenClient.SelectDesktop(selectionCallback);
            }
        }

        public ICommand ShareAllScreensCommand
        {
            get { return new DelegateCommand(ShareAllScreens); }
        }

        private void ShareAllScreens()
        {
            // Shares with ShareType.VirtualDesktop.
            Share(ShareType.VirtualDesktop);
        }

        public ICommand LeaveCall
        {
            get { return new DelegateCommand(LeaveMeeting, CanExecute); }
        }

        public void ShareDefault()
        {
            // Acts as a toggle: starts a default share when not presenting, otherwise only clears
            // IsPresenting.
            if (IsPresenting == false)
            {
                Share(ShareType.Default);
            }
            else
            {
                IsPresenting = false;
            }
        }

        public void ShareDesktop()
        {
            Share(ShareType.Desktop);
        }

        public void ShareWindow()
        {
            Share(ShareType.Window);
        }
        #endregion
    }
}
