/*
 * Handles the main window's menu commands and loads its meeting data. The command handlers open
 * the invite, about, feedback and network diagnostic windows, or send mute-all to the current
 * meeting's call. GetMeetingData fetches joinable meetings asynchronously, and its success
 * callback does the rest of the work in order. It replaces JoinableMeetings and, if the list is
 * empty, fetches profile settings to set NeedShowCoachMarks. It then prunes archived call records
 * and loads each noisy meeting's call so ShouldRing can decide whether to raise a JoinedCallEvent.
 * ShouldRing shares ArchivedCallManager's store with CleanUpArchive and saves it on every check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RenveDex.Extensions;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.Events;

namespace RenveDex.ViewModels
{
    public partial class AppWindowViewModel : BaseViewModel, IDisposable
    {
        #region Commands

        /// <summary>
        /// Opens the invite modal only when a current user exists and has the Contacts permission;
        /// a null user gets the permission-disabled dialog as well.
        /// </summary>
        private void LaunchInvitetWindow()
        {
            var currentUser = UserManager.Instance.GetUser();

            // only show the invite window if the current user is allowed to add contacts
            if (currentUser != null && currentUser.IsPermissionEnabled(PermissionEnum.Contacts))
            {
                WindowManager.Instance.ShowModalWindow(typeof(InviteViewModel));
            }
            else
            {
                RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.AppWindowViewModel_LaunchInvitetWindow_Your_administrator_has_disabled_the_ability_to_add_a_contact_, null);
            }
        }

        public ICommand LaunchMuteAllOthersCommand { get; private set; }
        private void LaunchMuteAllOthers()
        {
            // Mute-all goes through the call of the roster's current meeting.
            RosterViewModel.CurrentMeeting.Call.SendMuteAll();
        }

        public ICommand LaunchAboutCommand { get; private set; }
        private void LaunchAboutWindow()
        {
            WindowManager.Instance.ShowModalWindow(typeof(AboutViewModel));
        }

        public ICommand LaunchFeedbackCommand { get; private set; }
        public ICommand LaunchNetworkDiagnosticCommand { get; private set; }

        private void LaunchFeedbackWindow()
        {
            // Feedback opens with ShowWindow, while the About and Invite windows use
            // ShowModalWindow.
            WindowManager.Instance.ShowWindow(typeof(FeedbackViewModel));
        }

        private void LaunchNetworkDiagnosticWindow()
        {
            NetworkDiagnosticHelper.ShowNetworkDiagnosticDialog();
        }

        public ICommand LaunchSettingsCommand { get; private set; }

        #endregion

        #region Data Methods

        /// <summary>
        /// Removes every archived call record whose call id matches no meeting in JoinableMeetings,
        /// then saves once only if something was removed. For example, with archived ids 1, 2 and 3
        /// and joinable meetings for calls 1 and 3, only record 2 is removed and the store is saved
        /// once.
        /// </summary>
        private void CleanUpArchive()
        {
            var hasChanges = false;
            // iterate so we can removeAt
            foreach (var ac in ArchivedCallManager.Instance.ArchivedCalls.Values.ToArray())
            {
                // Each archived record scans the whole JoinableMeetings list for a matching call
                // id.
                if (JoinableMeetings.FirstOrDefault(m => m.Call.Id == ac.CallId) == null)
                {
                    // there is a stale ArchivedCall make note to save after we're done
                    ArchivedCallManager.Instance.Remove(ac.CallId);
                    hasChanges = true;
                }
            }
            if (hasChanges)
            {
                ArchivedCallManager.Instance.Save();
            }
        }

        private void GetMeetingData()
        {

            // The first callback handles the fetched meetings and the second handles a failed
            // fetch.
            meetingDataContext.GetJoinableMeetings(
                (meetings) =>
                {
                    LogManager.Instance.LogInfo(string.Format("AppWindowViewModel:GetData() Found {0} Joinable Meetings", meetings.Count));

                    // JoinableMeetings is replaced here, before CleanUpArchive and the ring checks
                    // below read it.
                    JoinableMeetings = meetings.Select(e => e as Meeting).ToList();

                    // An empty meeting list is the only case that triggers the profile-settings
                    // fetch for coach marks.
                    if (JoinableMeetings.Count == 0)
                    {
                        var repos = EvmevoRepository<ProfileSettings>.Instance;
                        var profileSettings = new ProfileSettings { Profile = UserManager.Instance.GetUser() };

                        repos.Get(profileSettings,
                            null,
                            profileSettings1 =>
                            {
                                LogManager.Instance.LogInfo(string.Format("Successfully got profile_settings do_not_show_startup_tips: {0}",
                                    profileSettings1.DoNotShowStartupTips));

                                // Coach marks are shown only when the profile has not set
                                // DoNotShowStartupTips and UserManager's own flag also allows
                                // them.
                                NeedShowCoachMarks = !profileSettings1.DoNotShowStartupTips && UserManager.Instance.GetShowCoachMarks();
                            },
                            (err) =>
                            {
                                LogManager.Instance.LogError("Error getting profile_settings..." + err.Message);
                                err.ShowGeneralError(false);
                            });

                    }


                    // Runs right after JoinableMeetings is set and does not wait for the
                    // profile-settings fetch above.
                    CleanUpArchive();

                    foreach (var m in JoinableMeetings)
                    {
                        // Only noisy meetings load their call, and only those can raise a
                        // JoinedCallEvent.
                        if (m.IsNoisy)
                        {
                            m.Call.Load(call =>
                            {
                                if (ShouldRing(call))
                                {
                                    EventManager.Instance.Send<JoinedCallEvent>(new JoinedCallEvent { Meeting = m, Clicked = false });
                                }
                            }, err =>
                            {
                                // we can ignore this error.
                            });
                        }
                    }
                },
                err =>
                {
                    // A failed fetch is only logged at info level, and JoinableMeetings keeps its
                    // previous value.
                    LogManager.Instance.LogInfo("AppWindowViewModel:GetData(). Encountered an error while fetching joinable meetings.");
                });
        }

        /// <summary>
        /// Returns true only if the current user is invited to the passed in Call and either
        /// the Call has not been Archived yet or the user has new RunningLate actions since it was.
        /// The archived state of the Call is updated in either case.
        /// </summary>
        
        private bool ShouldRing(Call call)
        {
            var shouldRing = false;

            var archivedCall = ArchivedCallManager.Instance.Get(call.Id.Value);

            var participation = call.Participations.FirstOrDefault(p => p.Profile.Equals(UserManager.Instance.GetUser()));
            if (participation.IsInvited)
            {
                // For example, if the archived RunningLateCount is 2 and the participation now has
                // 3 RunningLate actions, the call rings; with 2 actions it does not.
                if (archivedCall == null)
                {
                    shouldRing = true;
                }
                else if (participation.RunningLateActions.Count > archivedCall.RunningLateCount)
                {
                    shouldRing = true;
                }
            }

            // The first time a call is seen, a new record is created under its id.
            if (archivedCall == null)
            {
                archivedCall = new ArchivedCall();
                archivedCall.CallId = call.Id.Value;
            }

            // Stores the current count, so the next check rings only if more RunningLate actions
            // arrive.
            archivedCall.RunningLateCount = participation.RunningLateActions.Count;
            // Removing before adding replaces any existing entry under the same id. The store is
            // saved on every ShouldRing call, whether or not the call rings.
            ArchivedCallManager.Instance.Remove(archivedCall.CallId);
            ArchivedCallManager.Instance.Add(archivedCall.CallId, archivedCall);
            ArchivedCallManager.Instance.Save();

            return shouldRing;
        }

        #endregion // Data Methods
    }
}
