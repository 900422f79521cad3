/*
 * Backs the incoming call popup. Setting Meeting subscribes to that meeting's updates and
 * refreshes the dial-in, toll-free and passcode texts. Each command handler sends an event through
 * EventManager or changes the popup's state, and ExitClick closes the popup. ExitClick is the
 * shared teardown, also reached from the one-shot timer and from a meeting update with an end
 * time. It disposes the timer, stops audio when NeedPlayAudio is set, drops the meeting
 * subscription and closes Window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Properties;
using RenveDex.Events;
using System.Threading;
using EventManager = RenveDex.Managers.EventManager;
using RenveDex.ViewModels;

namespace RenveDex.Notifications {
    public class IncomingCallViewModel : BaseViewModel, ICallNotificationViewModel {
        /// <summary>
        /// One-shot timer created by SetTimer. Its callback runs ExitClick on a thread-pool thread.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Handle returned by AddUpdateAction on _meeting. It is non-null while that subscription
        /// is live, so the subscription is removed only once.
        /// </summary>
        private object updateMeetingHandle;
        private string title = Resources.IncomingCallViewModel_title_Starting_Now;
        private string organizer;
        private string alertBody;
        private bool showSwitchToDialin;
        private bool isDialInShown;
        private Meeting _meeting;

        /// <summary>
        /// When this is set and ShowSwitchToDialin is true, ClickLeft connects through the roster
        /// instead of sending JoinedCallEvent.
        /// </summary>
        public RosterViewModel rosterViewModel;

        public String Title {
            get { return title; }
            set { SetValueAndRaiseEvent(ref title, value, () => Title); }
        }

        public String Organizer {
            get { return organizer; }
            set { SetValueAndRaiseEvent(ref organizer, value, () => Organizer); }
        }

        public String AlertBody {
            get { return alertBody; }
            set { SetValueAndRaiseEvent(ref alertBody, value, () => AlertBody); }
        }

        public Window Window { get; set; }

        public bool NeedPlayAudio { get; set; }

        public bool IsStartingNewMeeting { get; set; }

        public bool IsChooseAudioDialog { get; set; }

        public bool ShowSwitchToDialin {
            get { return showSwitchToDialin; }
            set {
                SetValueAndRaiseEvent(ref showSwitchToDialin, value, () => ShowSwitchToDialin);
                // CloseButtonText depends on this flag, so its change is raised too. Turning the
                // switch on also shows the dial-in details.
                RaisePropertyChanged(() => CloseButtonText);
                IsDialInShown = value;
            }
        }

        public bool IsDialInShown {
            get { return isDialInShown; }
            set { SetValueAndRaiseEvent(ref isDialInShown, value, () => IsDialInShown); }
        }

        public String CloseButtonText {
            // Shows Close in switch mode and Next otherwise. ClickRight leaves the flag alone, so
            // its path ends in CloseClick joining by phone.
            get { return ShowSwitchToDialin ? Resources.IncomingCallViewModel_CloseButtonText_Close : Resources.IncomingCallViewModel_CloseButtonText_Next___; }
        }

        public String DialIn {
            get { return Meeting == null ? string.Empty : Meeting.GetDialInForProfile(UserManager.Instance.GetUser()); }
        }

        public String TollFreeDialIn {
            // Empty without premium POTS; otherwise a resource prefix plus the default dial-in's
            // toll-free number.
            get { return Meeting == null || !Meeting.HasPremiumPotsEnabled ? string.Empty : Resources.IncomingCallViewModel_ClickRight_U_S__Toll_free_Dial_in_ + Meeting.DefaultDialIn.TollFreeNumber; }
        }

        public String Passcode {
            get { return Meeting == null ? string.Empty : MeetingPinHelper.GetFormattedPIN(Meeting.GetPasscodeForProfile(UserManager.Instance.GetUser())); }
        }

        public Meeting Meeting {
            get {
                return _meeting;
            }
            set {
                // Removes the old subscription from the previous meeting before _meeting is
                // replaced; otherwise that meeting's updates would keep reaching this popup.
                if (updateMeetingHandle != null) {
                    _meeting.RemoveUpdateAction(updateMeetingHandle);
                }
                // A meeting update that carries EndedAt closes the popup even if nobody clicked.
                updateMeetingHandle = value.AddUpdateAction<Meeting>((meeting) => {
                    if (meeting.EndedAt.HasValue) {
                        ExitClick(null);
                    }
                });
                _meeting = value;
                // The dial-in texts are derived from Meeting, so bindings are told to read them
                // again.
                RaisePropertyChanged(() => DialIn);
                RaisePropertyChanged(() => TollFreeDialIn);
                RaisePropertyChanged(() => Passcode);
            }
        }

        public void SetTimer() {
            // The due time comes from the OutgoingCallTimeout setting, and a period of -1 disables
            // repeats, so the timer fires once. With a value of 30000, the popup closes after 30
            // seconds unless ExitClick ran first.
            timer = new Timer(new TimerCallback(Timer_Tick),
                                null,
                                (int)ConfigManager.AppSettings["OutgoingCallTimeout"],
                                -1);
        }

        private void Timer_Tick(object sender) {
            ExitClick(null);
        }

        public void PlayAudio() {
            AudioManager.Instance.Play(Managers.Audio.IncomingCall, true);
        }

        public ICommand AnswerClicked {
            get {
                // Each get builds a new command, and CanExecute always allows it.
                return new DelegateCommandWithParam(AnswerClick, CanExecute);
            }
        }

        public ICommand DeclineClicked {
            get {
                return new DelegateCommandWithParam(DeclineClick, CanExecute);
            }
        }

        public ICommand RunningLateClicked {
            get {
                return new DelegateCommandWithParam(RunningLateClick, CanExecute);
            }
        }

        public ICommand MessageClicked {
            get {
                return new DelegateCommandWithParam(MessageClick, CanExecute);
            }
        }

        public ICommand MessageAllClicked {
            get {
                return new DelegateCommandWithParam(MessageAllClick, CanExecute);
            }
        }

        public ICommand UseMicSpeakersClicked {
            get {
                return new DelegateCommandWithParam(ClickLeft, CanExecute);
            }
        }

        public ICommand DisableMicSpeakersClicked {
            get {
                return new DelegateCommandWithParam(ClickRight, CanExecute);
            }
        }

        public ICommand CloseClicked {
            get {
                return new DelegateCommandWithParam(CloseClick, CanExecute);
            }
        }

        public ICommand ExitClicked {
            get {
                return new DelegateCommandWithParam(ExitClick, CanExecute);
            }
        }

        private Boolean CanExecute() {
            return true;
        }

        private void AnswerClick(Object obj) {
            // Closes first. With AlwaysUseMicAndSpeakers set, the call is joined straight away;
            // otherwise an AnswerCallEvent carrying the current Title is sent.
            ExitClick(obj);
            if (ConfigManager.AppSettings.AlwaysUseMicAndSpeakers) {
                EventManager.Instance.Send(new JoinedCallEvent { Meeting = Meeting, Answered = true });
            } else {
                EventManager.Instance.Send(new AnswerCallEvent { Meeting = Meeting, Title = Title });
            }
        }

        private void DeclineClick(Object obj) {
            EventManager.Instance.Send(new DeclinedCallEvent { Meeting = Meeting });
            ExitClick(obj);
        }

        private void RunningLateClick(Object obj) {
            // 300 seconds is five minutes late.
            EventManager.Instance.Send(new RunningLateEvent { Meeting = Meeting, RunningLateSeconds = 300 });
            ExitClick(obj);
        }

        private void MessageClick(Object obj) {
            EventManager.Instance.Send(new ContactSelectedEvent {
                Receiver = Meeting.Attendees.FirstOrDefault(x => !x.Equals(UserManager.Instance.GetUser()))
            });
            ExitClick(obj);
        }

        private void MessageAllClick(Object obj) {
            Profile user = UserManager.Instance.GetUser();
            // A null user skips the check. When messaging is disabled, the dialog appears and the
            // popup stays open, because ExitClick is never reached.
            if (user != null && !user.IsPermissionEnabled(PermissionEnum.Messaging)) {
                RolePermissionHelper.ShowRolePermissionDisabledDialog(Resources.IncomingCallViewModel_MessageAllClick_Your_administrator_has_disabled_sending_and_receiving_messages_);
                return;
            }
            EventManager.Instance.Send(new SendMessageEvent {
                Profiles = Meeting.Attendees.Where(x => !x.Equals(user)).ToList()
            });
            ExitClick(obj);
        }

        // Use the computer's mic and speakers
        private void ClickLeft(Object obj) {
            ExitClick(obj);
            // ExitClick runs first. In switch mode with a roster, the roster connects; otherwise
            // JoinedCallEvent is sent with UseMyAudio true.
            if (ShowSwitchToDialin && rosterViewModel != null) {
                rosterViewModel.Connect();
            } else {
                EventManager.Instance.Send(new JoinedCallEvent { Meeting = Meeting, Answered = true, UseMyAudio = true });
            }
        }

        // Join using the phone: show the dial-in number and PIN
        private void ClickRight(Object obj) {
            // The popup stays open. Only the title changes and the dial-in details appear, and
            // CloseClick finishes the join.
            Title = Resources.IncomingCallViewModel_GetDialIn_Join_Using_Dial_in;
            IsDialInShown = true;
        }

        private void CloseClick(Object obj) {
            ExitClick(obj);
            // Only the ClickRight path joins here. In switch mode IsDialInShown is also true, but
            // closing then only dismisses the popup.
            if (IsDialInShown && !ShowSwitchToDialin) {
                EventManager.Instance.Send(new JoinedCallEvent { Meeting = Meeting, Answered = true, UseMyAudio = false });
            }
        }

        private void ExitClick(Object obj) {
            // The timer is null when SetTimer was never called.
            if (timer != null) {
                timer.Dispose();
            }
            if (NeedPlayAudio) {
                // Audio is stopped on the UI thread because ExitClick can run on the timer's
                // thread.
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => {
                    AudioManager.Instance.Stop();
                });
            }
            // Clearing the handle keeps a later Meeting set or a repeated ExitClick from removing
            // the subscription twice.
            if (updateMeetingHandle != null) {
                _meeting.RemoveUpdateAction(updateMeetingHandle);
                updateMeetingHandle = null;
            }
            // Without a Window, nothing is closed and no RefreshCallButtonStatusEvent is sent.
            if (Window != null) {
                WindowManager.Instance.CloseNotificationWindow(Window, null);
                EventManager.Instance.Send(new RefreshCallButtonStatusEvent() { IsEnabled = true }); // a group call I started is joined or given up
            }
        }
    }
}
