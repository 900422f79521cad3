/*
 * Drives the main window's menu and toolbar actions. It starts or confirms ad hoc meetings,
 * schedules and joins meetings, manages the personalized link, resets or changes text size, and
 * navigates home. It also runs the self-upgrade flow: a check starts a 15-second countdown timer
 * that calls DoUpgrade, DeferUpgrading cancels that countdown and reschedules the periodic check,
 * and DoUpgrade downloads and installs while UpgradeProcess and ShowUpgradeBanner drive the
 * banner. Dispose releases the roster view model and all timer fields, then unregisters this
 * instance from EventManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using RenveDex.Controls;
using System.Windows.Threading;
using RenveDex.Events;
using RenveDex.Extensions;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Notifications;
using RenveDex.Properties;
using System.Linq.Expressions;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public partial class AppWindowViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// When the roster already has a current meeting, the user must confirm leaving it. Only
        /// the first option starts the new meeting; Cancel or any other result does nothing. With
        /// no current meeting the new one starts immediately.
        /// </summary>
        private void StartNewMeetingWithAddCaller(bool useOneTimePIN)
        {
            if (this.RosterViewModel != null && this.RosterViewModel.CurrentMeeting != null)
            {
                var title = Resources.AppWindowViewModel_StartNewMeetingWithAddCaller_Start_New_Meeting;
                var response = Resources.AppWindowViewModel_StartNewMeetingWithAddCaller_Leave_and_Start_Meeting;
                var options = new[] { response, Resources.AppWindowViewModel_OnStartNewCall_Cancel };
                DialogHelper.Instance.ShowDialogEx(
                    this,
                    title,
                    Resources.AppWindowViewModel_StartNewMeetingWithAddCaller_Leave_Ongoing_Call_,
                    Resources.AppWindowViewModel_StartNewMeetingWithAddCaller_You_are_currently_participating_in_an_ongoing_call__Are_you_sure_you_want_to_leave_that_call_and_start_a_new_meeting_,
                    options,
                    Resources.EvmevoIcon,
                    result =>
                    {
                        // Index 0 is the "leave and start" option, because it is the first entry
                        // in the options array.
                        if (result == 0)
                            StartNewMeeting(useOneTimePIN);
                    });
                // Returning here leaves starting the meeting to the dialog callback, so nothing
                // starts until the user answers.
                return;
            }
            StartNewMeeting(useOneTimePIN);
        }

        /// <summary>
        /// Builds an unlocked ad hoc meeting whose only attendee is the current user, with a bridge
        /// passcode only when useOneTimePIN is true. On success the UI work is queued through
        /// UIRunner and ends with OnAddCaller. On failure the error is logged and a role-permission
        /// or general error dialog is shown.
        /// </summary>
        private void StartNewMeeting(bool useOneTimePIN)
        {
            Profile currentUser = UserManager.Instance.GetUser();
            // With no signed-in user the request is dropped silently, and no meeting is created.
            if (currentUser == null)
            {
                return;
            }

            var newMeeting = new AdHocMeeting
            {
                IsBridgeLocked = false,
                CreateBridgePasscode = useOneTimePIN,
                Attendees = new List<Profile> { currentUser }
            };
            newMeeting.Create(adhocMeeting =>
            {
                LogManager.Instance.LogInfo("Created adhoc meeting successfully.");
                UIRunner.Instance.BeginInvoke(() =>
                {
                    // Looks for a notification window whose DataContext is an
                    // ICallNotificationViewModel for this same meeting id. Windows with other data
                    // contexts or no meeting are skipped, and a match is closed before the meeting
                    // is joined or the audio choice appears.
                    var notificationWindow = WindowManager.Instance.FindNotificationWindow(win =>
                    {
                        if (win == null)
                            return false;
                        var callNotification = win.DataContext as ICallNotificationViewModel;
                        if (callNotification == null || callNotification.Meeting == null)
                            return false;
                        return callNotification.Meeting.Id == adhocMeeting.Id;
                    });
                    if (notificationWindow != null)
                    {
                        notificationWindow.Close();
                    }

                    // With the always-use-mic-and-speakers setting on, the audio choice popup is
                    // skipped and the join is handled at once as an answered call.
                    if (ConfigManager.AppSettings.AlwaysUseMicAndSpeakers)
                    {
                        HandleJoinedCallEvent(new JoinedCallEvent { Meeting = adhocMeeting, Answered = true });
                    }
                    else
                    {
                        // Otherwise an answer popup opens in audio-choice mode, and its
                        // IncomingCallViewModel is filled in on the UI thread through the
                        // configure callback.
                        WindowManager.Instance.ShowNotificationWindow(typeof(AnswerCallPopup), window =>
                        {
                            UIRunner.Instance.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                var incomingCallViewModel = window.DataContext as IncomingCallViewModel;
                                incomingCallViewModel.IsChooseAudioDialog = true;
                                incomingCallViewModel.Window = window;
                                incomingCallViewModel.Title = Resources.AppWindowViewModel_StartNewMeeting_Answer_ + adhocMeeting.Summary;
                                incomingCallViewModel.Meeting = adhocMeeting;
                                // For ad hoc meetings, a multi-person or scheduled one shows its
                                // summary and a one-to-one shows the organizer's full name; other
                                // meetings show the summary. Example: ad hoc and not multi-person
                                // gives Organizer.FullName.
                                incomingCallViewModel.Organizer = adhocMeeting.IsAdhocMeeting
                                    ? (adhocMeeting.IsMultipersonOrScheduled ? adhocMeeting.Summary : adhocMeeting.Organizer.FullName)
                                    : adhocMeeting.Summary;
                                incomingCallViewModel.IsStartingNewMeeting = true;
                                incomingCallViewModel.rosterViewModel = this.RosterViewModel;
                            }));
                        }, null, -1, true, typeof(RosterViewModel));
                    }
                    // Runs after either branch, inside the same queued UI action, so the
                    // add-caller flow follows the join or popup setup.
                    OnAddCaller();
                });
            }, err =>
            {
                LogManager.Instance.LogError("Error creating adhoc meeting..." + err.Message);
                // A role-permission error gets its own dialog, and the return keeps the general
                // error dialog from also appearing.
                if (err.IsRolePermissionDisabled())
                {
                    RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.AppWindowViewModel_OnStartNewCall_Your_administrator_has_disabled_starting_a_meeting_);
                    return;
                }
                err.ShowGeneralError(true);
            });
        }

        public string CurrentMatchedContent { get { return _currentMatchedContent; } set { SetValueAndRaiseEvent(ref _currentMatchedContent, value, () => CurrentMatchedContent); } }
        public Contact SelectedContact { get { return _selectedContact; } set { SetValueAndRaiseEvent(ref _selectedContact, value, () => SelectedContact); } }

        /// <summary>
        /// Each read of the property builds a new command. A null room is ignored, and selection is
        /// broadcast as a RoomSelectedEvent rather than stored here.
        /// </summary>
        public ICommand SelectRoomCommand =>
            new DelegateCommandWithParam<ChatRoom>(OnSelectRoom);

        private void OnSelectRoom(ChatRoom selectedRoom)
        {
            if (selectedRoom != null)
            {
                EventManager.Instance.Send(new RoomSelectedEvent { Room = selectedRoom });
            }
        }

        public ICommand ScheduleMeetingCommand =>
            new DelegateCommand(OnScheduleMeeting);

        /// <summary>
        /// The three text-size handlers act only while the static conversationRichTextBox reference
        /// is set; the actual scaling is done by UIHelper.
        /// </summary>
        public ICommand ResetTextSizeCommand { get; private set; }
        private void OnResetTextSize()
        {
            if (ConversationRichTextBox.conversationRichTextBox != null)
            {
                UIHelper.ResetScale();
            }
        }
        public ICommand IncreaseTextSizeCommand { get; private set; }
        private void OnIncreaseTextSize()
        {
            if (ConversationRichTextBox.conversationRichTextBox != null)
            {
                UIHelper.IncreaseFontScale();
            }
        }

        public ICommand DecreaseTextSizeCommand { get; private set; }
        private void OnDecreaseTextSize()
        {
            if (ConversationRichTextBox.conversationRichTextBox != null)
            {
                UIHelper.DecreaseFontScale();
            }
        }

        /// <summary>
        /// Checks run in order: the schedule-meeting paywall first, then the StartMeeting
        /// permission; either one shows its dialog and stops. With no signed-in user nothing
        /// happens at all.
        /// </summary>
        private void OnScheduleMeeting()
        {
            // Check IsPaywallSettingDisabled
            Profile currentUser = UserManager.Instance.GetUser();
            if (currentUser != null)
            {
                if (currentUser.IsPaywallSettingDisabled(PaywallSettingEnum.ScheduleMeeting))
                {
                    PaywallSettingHelper.ShowPaywallSettingDisabledDialog(
                        Resources.AppWindowViewModel_OnScheduleMeeting_Evmevo_Pro_is_required_to_use_this_feature__Contact_sales_to_upgrade_or_start_a_free_trial_);
                    return;
                }
                // Check Permission
                else if (!currentUser.IsPermissionEnabled(PermissionEnum.StartMeeting))
                {
                    RolePermissionHelper.ShowRolePermissionDisabledDialog(
                        Resources.AppWindowViewModel_OnScheduleMeeting_Your_administrator_has_disabled_scheduling_a_meeting_);
                    return;
                }
                ShowDialogs();
            }
        }

        /// <summary>
        /// If the user's meet-at feature is enabled, the schedule dialog opens directly. Otherwise
        /// the enable dialog opens modally first, the profile is read again so any change made in
        /// it is seen, and the schedule dialog opens only if the feature is now enabled. Example:
        /// disabled, then enabled in the dialog, leads to the schedule dialog.
        /// </summary>
        private static void ShowDialogs()
        {
            var currentUser = UserManager.Instance.GetUser();
            var meetAtEvmevoEnabled = currentUser?.IsMeetAtEvmevoEnabled;
            currentUser = UserManager.Instance.GetUser();
            if (currentUser == null)
            {
                return;
            }
            var meetAtEvmevoEnabled2 = currentUser.IsMeetAtEvmevoEnabled;
            if (meetAtEvmevoEnabled2)
            {
                WindowManager.Instance.ShowModalWindow(typeof(ScheduleDialogViewModel), true, ownerType: typeof(AppWindowViewModel));
            }
            else
            {
                WindowManager.Instance.ShowModalWindow(typeof(EnableMeetAtEvmevoComViewModel), true, ownerType: typeof(AppWindowViewModel));
                currentUser = UserManager.Instance.GetUser();
                if (currentUser == null || !currentUser.IsMeetAtEvmevoEnabled)
                {
                    return;
                }
                WindowManager.Instance.ShowModalWindow(typeof(ScheduleDialogViewModel), true, ownerType: typeof(AppWindowViewModel));
            }
        }

        /// <summary>
        /// Setting true first clears the current meeting and the room, search, conversation and
        /// favorite conversation view models, then raises the change. Setting false clears nothing.
        /// </summary>
        public bool NeedShowHome
        {
            get { return _needShowHome; }
            set
            {
                if (value)
                {
                    this.CurrentMeeting = null;
                    this.CurrentRoomViewModel = null;
                    this.CurrentSearchViewModel = null;
                    this.CurrentConversationViewModel = null;
                    this.CurrentFavoriteConversationViewModel = null;
                }
                SetValueAndRaiseEvent(ref _needShowHome, value, () => NeedShowHome);
            }
        }
        public ICommand LaunchHomeCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    this.NeedShowHome = true;
                }
                );
            }
        }
        public ICommand ReturnToMeetingCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Only reveals the roster when a meeting is in progress; otherwise the command
                    // does nothing.
                    if (this.RosterViewModel.CurrentMeeting != null)
                    {
                        this.RosterViewModel.IsRosterVisible = true;
                    }
                }
                );
            }
        }
        public ICommand JoinMeetingCommand => new DelegateCommand(OnJoinMeeting);

        /// <summary>
        /// The upcoming-meetings load is started before the modal window opens, so results can fill
        /// the same view model instance the dialog shows. Both callbacks clear IsLoading and add
        /// meetings through UIRunner. On error an empty list is added, so the dialog shows no
        /// joinable meetings instead of loading forever.
        /// </summary>
        private void OnJoinMeeting()
        {
            var joinMeetingViewModel = new JoinMeetingViewModel();
            EvmevoRepository<UpComingMeetings>.Instance.Load(
                null, null,
                upComingMeetings =>
                {
                    joinMeetingViewModel.IsLoading = false;
                    UIRunner.Instance.BeginInvoke(() => joinMeetingViewModel.AddJoinableMeeting(upComingMeetings.ToList()));
                },
                err =>
                {
                    LogManager.Instance.LogError("Error loading all upcoming meetings.");
                    joinMeetingViewModel.IsLoading = false;
                    UIRunner.Instance.BeginInvoke(() => joinMeetingViewModel.AddJoinableMeeting(new List<UpComingMeetings>()));
                }, true);

            WindowManager.Instance.ShowModalWindow(typeof(JoinMeetingViewModel), true, joinMeetingViewModel, typeof(AppWindowViewModel));
        }

        public ICommand CloseMainWindowCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Hides the main window instead of closing it.
                    WindowManager.Instance.HideWindow(typeof(AppWindowViewModel));
                });
            }
        }



        /// <summary>
        /// Add, edit and delete of the personalized link all begin with the vanity-URL paywall
        /// check; a true result means its dialog was shown and the action stops.
        /// </summary>
        public ICommand AddPersonalizedLinkCommand => new DelegateCommand(OnAddPersonalizedLink);
        private void OnAddPersonalizedLink()
        {
            // Check IsPaywallSettingDisabled
            if (CheckIsPaywallSettingVanityUrlDisabled())
            {
                return;
            }

            // The add dialog is created with true as its third argument and no preset name, while
            // the edit path passes false and prefills the name.
            var updatePersonalizedLinkViewModel = new UpdatePersonalizedLinkViewModel(Resources.AppWindowViewModel_OnAddPersonalizedLink_Add_Personalized_Link, Resources.AppWindowViewModel_OnAddPersonalizedLink_Create_a_personalized_link_, true);
            WindowManager.Instance.ShowModalWindow(typeof(UpdatePersonalizedLinkViewModel), true, updatePersonalizedLinkViewModel);
        }
        public ICommand EditPersonalizedLinkCommand => new DelegateCommand(OnEditPersonalizedLink);
        private void OnEditPersonalizedLink()
        {
            // Check IsPaywallSettingDisabled
            if (CheckIsPaywallSettingVanityUrlDisabled())
            {
                return;
            }

            var updatePersonalizedLinkViewModel = new UpdatePersonalizedLinkViewModel(
                Resources.AppWindowViewModel_OnEditPersonalizedLink_Edit_Personalized_Link,
                Resources.AppWindowViewModel_OnEditPersonalizedLink_Edit_your_personalized_link_, false);
            // Prefills the current vanity name, or an empty string when no user is loaded.
            updatePersonalizedLinkViewModel.VanityName = this.CurrentUser != null ? this.CurrentUser.VanityName : string.Empty;
            WindowManager.Instance.ShowModalWindow(typeof(UpdatePersonalizedLinkViewModel), true, updatePersonalizedLinkViewModel);
        }

        public ICommand DeletePersonalizedLinkCommand => new DelegateCommand(() =>
        {
            // Check IsPaywallSettingDisabled
            if (CheckIsPaywallSettingVanityUrlDisabled())
            {
                return;
            }

            var options = new[] { Resources.AppWindowViewModel_DeletePersonalizedLinkCommand_Delete, Resources.AppWindowViewModel_OnStartNewCall_Cancel };

            // Deletion needs confirmation, and index 0 is the Delete option. The delete call's
            // success and error callbacks are empty, so neither shows anything here.
            DialogHelper.Instance.ShowDialogEx(this,
                Resources.AppWindowViewModel_DeletePersonalizedLinkCommand_Delete_Personalized_Link,
                string.Empty,
                Resources.AppWindowViewModel_DeletePersonalizedLinkCommand_Are_you_sure_you_want_to_delete_your_personalized_link_,
                options,
                SystemIcons.Warning,
                result =>
                {
                    if (result == 0)
                    {
                        EvmevoRepository<VanityName>.Instance.Delete(new VanityName { Id = 0 }, delegate { }, err => { }, true);
                    }
                });
        });

        /// <summary>
        /// Returns true only when a user is loaded and the vanity URL paywall is disabled for them,
        /// after showing the paywall dialog. With no user it returns false, so callers go on.
        /// </summary>
        private bool CheckIsPaywallSettingVanityUrlDisabled()
        {
            // Check IsPaywallSettingDisabled
            Profile currentUser = UserManager.Instance.GetUser();
            if (currentUser != null && currentUser.IsPaywallSettingDisabled(PaywallSettingEnum.VanityUrl))
            {
                PaywallSettingHelper.ShowPaywallSettingDisabledDialog(
                    Properties.Resources
                        .AppWindowViewModel_OnScheduleMeeting_Evmevo_Pro_is_required_to_use_this_feature__Contact_sales_to_upgrade_or_start_a_free_trial_);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the current user's vanity URL to the clipboard, then confirms with an information
        /// dialog that has a single OK button.
        /// </summary>
        public ICommand CopyPersonalizedLinkCommand => new DelegateCommand(() =>
        {
            SystemHelper.CopyToClipboard(CurrentUser.VanityUrl);
            DialogHelper.Instance.ShowDialogEx(this, Resources.AppWindowViewModel_CopyPersonalizedLinkCommand_Personalized_Link_Copied,
                String.Empty, Resources.AppWindowViewModel_CopyPersonalizedLinkCommand_Your_personalized_link_has_been_copied_to_the_clipboard_, new[] { Resources.AppWindowViewModel_ShowNoResultDialog_OK }, SystemIcons.Information);
        });

        /// <summary>
        /// Clears the meeting. If no conversation or room is on screen and a user is signed in, it
        /// falls back in order to the first active room, then the first active conversation, then
        /// the home view. Example: no rooms and two conversations selects the first conversation.
        /// </summary>
        public void CleanupMeeting()
        {
            CurrentMeeting = null;

            if (CurrentConversationViewModel == null && CurrentRoomViewModel == null && UserManager.Instance.GetUser() != null)
            {
                if (this.ActiveRooms.Any())
                    CurrentRoomViewModel = this.ActiveRooms.First();
                else if (this.ActiveConversations.Any())
                    CurrentConversationViewModel = this.ActiveConversations.FirstOrDefault();
                else
                    this.NeedShowHome = true;
            }
        }
        /// <summary>
        /// Viewing a screen share means viewing without controlling; both control checks below
        /// return the same roster flag.
        /// </summary>
        private bool ViewingScreenShare()
        {
            return RosterViewModel.IsViewing && !RosterViewModel.IsControlling;
        }
        private bool ControllingScreenShare()
        {
            return RosterViewModel.IsControlling;
        }
        private bool IsControlling()
        {
            return RosterViewModel.IsControlling;
        }
        /// <summary>
        /// Besides returning roster visibility, each evaluation updates
        /// IsMuteOthersOnAnswerChecked. It becomes true only when a meeting exists and its call has
        /// MuteOnJoinBy set.
        /// </summary>
        private bool CanExecuteCall()
        {
            var meeting = this.RosterViewModel.CurrentMeeting;
            IsMuteOthersOnAnswerChecked = meeting == null ? false : meeting.Call.MuteOnJoinBy != null;
            return this.RosterViewModel.IsRosterVisible;
        }
        /// <summary>
        /// Leaving also needs a current meeting that is multi-person or scheduled, on top of the
        /// visible-roster rule.
        /// </summary>
        private bool CanExecuteLeaveCall()
        {
            return CanExecuteCall() && this.RosterViewModel.CurrentMeeting != null && this.RosterViewModel.IsMultipersonOrScheduled;
        }
        /// <summary>
        /// Self-mute needs a visible roster, the user's own audio in use, and the current user
        /// present in the call.
        /// </summary>
        private bool CanExecuteMuteSelf()
        {
            return this.RosterViewModel.IsRosterVisible && this.RosterViewModel.UseMyAudio && this.RosterViewModel.IsCurrentUserPresent;
        }


        /// <summary>
        /// Set only by DeferUpgrading in this code.
        /// </summary>
        public bool IsUpgradeDefered { get; private set; }

        /// <summary>
        /// Seconds left before the automatic download starts, or null when no countdown is running.
        /// </summary>
        public int? CountDownTime { get { return _countDownTime; } set { SetValueAndRaiseEvent(ref _countDownTime, value, () => CountDownTime); } }
        /// <summary>
        /// Download percentage from 0 to 100 while an upgrade is running, or null otherwise;
        /// DoUpgrade treats non-null as busy.
        /// </summary>
        public int? UpgradeProcess { get { return _upgradeProcess; } set { SetValueAndRaiseEvent(ref _upgradeProcess, value, () => UpgradeProcess); } }
        public bool ShowUpgradeBanner { get { return _showUpgradeBanner; } set { SetValueAndRaiseEvent(ref _showUpgradeBanner, value, () => ShowUpgradeBanner); } }
        public bool ShowUpToDateBanner { get { return _showUpToDateBanner; } set { SetValueAndRaiseEvent(ref _showUpToDateBanner, value, () => ShowUpToDateBanner); } }

        /// <summary>
        /// Unless forced, the download is skipped while joinable meetings exist. Progress callbacks
        /// update UpgradeProcess, and the download has a 60-second timeout. After the download,
        /// meetings are checked again before installing. An install exception is only logged, while
        /// a download error resets progress and hides the banner.
        /// </summary>
        public void DoUpgrade(bool force = false, bool autoStart = true)
        {
            // A call made while UpgradeProcess is non-null returns without starting a second
            // download.
            if (this.UpgradeProcess != null)
                return;

            if (!force && JoinableMeetings.Any())
            {
                LogManager.Instance.LogInfo("DoUpgrade() - There is an ongoing meeting, defer the download.");
                return;
            }

            var manager = EvmevoUpgradeManager.Instance;
            this.UpgradeProcess = 0;
            LogManager.Instance.LogInfo(String.Format("DoUpgrade() - Start downloading the upgrade."));
            this.ShowUpgradeBanner = true;
            manager.DownloadFile(p => { this.UpgradeProcess = p; }, filename =>
            {
                LogManager.Instance.LogInfo(String.Format("DoUpgrade() - Successfully downloaded the upgrade. File name: {0}", filename));
                if (!force && JoinableMeetings.Any())
                {
                    LogManager.Instance.LogInfo("DoUpgrade() - There is an ongoing meeting, defer the installation of the upgrade.");
                    // Clearing progress lets a later DoUpgrade call run again; the banner is left
                    // as it is.
                    this.UpgradeProcess = null;
                    return;
                }

                this.UpgradeProcess = 100;
                // Keeps progress at 100 for one second before installation begins.
                Thread.Sleep(1000);
                try
                {
                    manager.InstallUpgrade(filename, autoStart);
                }
                catch
                {
                    LogManager.Instance.LogInfo("DoUpgrade() - Failed to install the upgrade...");
                }
            }, (canceled, ex) =>
            {
                this.UpgradeProcess = null;
                this.ShowUpgradeBanner = false;
                LogManager.Instance.LogError(String.Format("DoUpgrade() - Error occured while contacting server for auto update. Error {0}", ex.Message));
            }, TimeSpan.FromSeconds(60));
        }

        /// <summary>
        /// Skipped while the upgrade banner is shown or meetings are joinable. When an update is
        /// required, the banner appears and a one-second timer counts from 15, calling
        /// DoUpgrade(false, true) at zero. Example: the first tick comes after 1000 ms, so zero is
        /// reached after about 15 s.
        /// </summary>
        private void DoUpgradeCheck(bool isAutoCheck = true)
        {
            if (this.ShowUpgradeBanner || (this.JoinableMeetings != null && this.JoinableMeetings.Any()))
            {
                LogManager.Instance.LogInfo("DoUpgradeCheck() - Upgrading or there is an onging meeting, skip this check.");
                return;
            }

            var manager = EvmevoUpgradeManager.Instance;
            if (manager.CheckIsUpdateRequired())
            {
                LogManager.Instance.LogInfo("DoUpgradeCheck() - Start counting down from 15 seconds before downloading.");
                this.ShowUpgradeBanner = true;
                this.CountDownTime = 15;
                countDownTimer = new System.Threading.Timer((state) =>
                {
                    CountDownTime = CountDownTime - 1;
                    // Subtracting 1 from null stays null, so a cleared countdown never reaches the
                    // zero branch.
                    if (CountDownTime == 0 && CountDownTime != null)
                    {
                        // Disposing and clearing the field here stops further ticks and lets
                        // DeferUpgrading and Dispose see that no countdown is active.
                        countDownTimer.Dispose();
                        countDownTimer = null;
                        LogManager.Instance.LogInfo("DoUpgradeCheck() - Timeout, automatically start downloading the upgrade...");
                        DoUpgrade(false, true);
                    }
                }, null, 1000, 1000);
            }
            else
            {
                // Only a manual check reports "up to date"; automatic checks just clear the
                // countdown.
                if (!isAutoCheck)
                    this.ShowUpToDateBanner = true;
                this.CountDownTime = null;
            }
        }

        #region Commands
        /// <summary>
        /// Acts only while the upgrade banner is shown. It stops any countdown, marks the upgrade
        /// deferred, and moves the next check 30 minutes (1,800,000 ms) out with a period of -1,
        /// then hides the banner.
        /// </summary>
        private void DeferUpgrading()
        {
            if (this.ShowUpgradeBanner)
            {
                if (countDownTimer != null)
                {
                    countDownTimer.Dispose();
                    countDownTimer = null;
                }
                this.IsUpgradeDefered = true;
                this.checkUpgradeTimer.Change((int)TimeSpan.FromMinutes(30).TotalMilliseconds, -1);
                this.ShowUpgradeBanner = false;
            }
        }

        /// <summary>
        /// Runs the check on a background thread so the caller is not blocked. It hides any earlier
        /// up-to-date banner and passes false so an up-to-date result is shown.
        /// </summary>
        private void CheckForUpdated()
        {
            new Thread(() =>
            {
                this.ShowUpToDateBanner = false;
                this.DoUpgradeCheck(false);
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// The log line runs each time the getter is read, such as by a binding, not when the
        /// command executes.
        /// </summary>
        public ICommand DeferUpgradingCommand
        {
            get
            {
                LogManager.Instance.LogInfo("Manually defer the upgrade...");
                return new DelegateCommand(DeferUpgrading);
            }
        }
        public ICommand CheckForUpdatedCommand
        {
            get
            {
                LogManager.Instance.LogInfo("Manually check the upgrade...");
                return new DelegateCommand(CheckForUpdated);
            }
        }
        #endregion

        /// <summary>
        /// Standard dispose pattern: managed cleanup runs through Dispose(true), and finalization
        /// is then suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Each timer field is nulled after disposal, so a repeated Dispose skips it, and the
        /// connecting timer handler sees null and returns. Unregistering at the end removes all
        /// event handlers registered for this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.RosterViewModel != null)
                    this.RosterViewModel.Dispose();
                if (connectingCountDownTimer != null)
                {
                    connectingCountDownTimer.Dispose();
                    connectingCountDownTimer = null;
                }
                if (this.checkUpgradeTimer != null)
                {
                    this.checkUpgradeTimer.Dispose();
                    this.checkUpgradeTimer = null;
                }

                if (this.countDownTimer != null)
                {
                    this.countDownTimer.Dispose();
                    this.countDownTimer = null;
                }
                EventManager.Instance.UnregisterAll(this);
            }
        }
        /// <summary>
        /// Each tick lowers the connecting countdown and restarts the timer while the count is
        /// above zero. At zero or null the banner is closed only if the status still equals the
        /// Connecting text; then the timer is stopped and disposed. Example: count 1 becomes 0, and
        /// the status is checked.
        /// </summary>
        private void ConnectingCountDownTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Dispose or an earlier timeout may already have cleared the timer, so a late tick
            // stops here.
            if (connectingCountDownTimer == null)
            {
                return;
            }
            if (_connectingCountDownTime != null)
                ConnectingCountDownTime = ConnectingCountDownTime - 1;
            if (_connectingCountDownTime > 0 && _connectingCountDownTime != null)
            {
                connectingCountDownTimer.Start();
            }
            else
            {
                if (_connectingStatus.Equals(Resources.AppWindowViewModel_Init_Connecting))
                {
                    connectingCountDownTimer.Stop();
                    connectingCountDownTimer.Dispose();
                    connectingCountDownTimer = null;
                    LogManager.Instance.LogInfo("Timeout, automatically closing Connecting banner...");
                    ShowConnectingStatus = false;
                }
            }
        }

        /// <summary>
        /// Both handlers are deliberately empty, so any error passed to them is dropped without
        /// logging or UI.
        /// </summary>
        private static void SkipProfileRefresh(IEvmevoRepositoryError err) { }

        private static void HandleUpdateProfileError(IEvmevoRepositoryError err) { }

        /// <summary>
        /// Raises the unread-count change and recounts room messages, so the window title reflects
        /// current totals.
        /// </summary>
        private void HandleRefreshEvmevoTitleEvent(RefreshEvmevoTitleEvent arg)
        {
            this.RaisePropertyChanged(() => this.TotalUnreadCount);
            this.RefreshTotalRoomMessageCount();
        }

        /// <summary>
        /// Only updates for the current user's own profile id are applied; all other profiles are
        /// ignored here. Raising both properties refreshes the user display and the free/busy text.
        /// </summary>
        private void HandleProfilePresenceEvent(ProfilePresenceEvent arg)
        {
            //update the current user's profiles(this does not propergate to the contacts so need to handle separetly)
            if (CurrentUser != null && arg.ProfilePresenceUpdate.ProfileId == CurrentUser.Id)
            {
                CurrentUser.Availability = arg.ProfilePresenceUpdate.PresenceStatus;
                this.RaisePropertyChanged(() => CurrentUser);
                this.RaisePropertyChanged(() => CurrentUserFreeBusyDescription);
            }
        }
    }
}
