/*
 * Drives the popup shown while the user places a call. Construction disables the call button,
 * starts looping ringback audio and arms a one-shot timeout read from the OutgoingCallTimeout
 * setting. Assigning Meeting subscribes to meeting and call updates. A declined participant ends
 * the meeting through TimedOut, while a present participant closes the popup and raises
 * JoinedCallEvent. ExitClick is the shared teardown: it stops audio and, only when Window is set,
 * unsubscribes both handlers, disposes the timer, closes the window and re-enables the call
 * button. Meeting must be set before the timer fires, because TimedOut calls Meeting.End.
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
    public class OutgoingCallViewModel : BaseViewModel, ICallNotificationViewModel {
        private Timer timer;
        private object updateMeetingHandle;
        private object updateCallHandle;
        private bool timedOut;
        private string organizer;
        private string alertBody;
        private Meeting _meeting;
        
        public OutgoingCallViewModel() {
            EventManager.Instance.Send(new RefreshCallButtonStatusEvent() { IsEnabled = false });
            // A period of -1 makes the timer fire once, after the configured due time in
            // milliseconds.
            timer = new Timer(new TimerCallback(Timer_Tick),
                                null,
                                (int)ConfigManager.AppSettings["OutgoingCallTimeout"],
                                -1);
            AudioManager.Instance.Play(Managers.Audio.RingBack, true);
        }

        /// <summary>
        /// Runs on a thread-pool thread, which is why TimedOut marshals the audio stop to the UI
        /// thread.
        /// </summary>
        private void Timer_Tick(object sender) {
            TimedOut = true;
        }

        public bool TimedOut {
            get { return timedOut; }
            // Any assignment, even false, stops audio and ends the meeting; the new value is not
            // compared with the old one first.
            set {
                timedOut = value;
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => {
                    AudioManager.Instance.Stop();
                });
                Meeting.End(null, null);
                RaisePropertyChanged(() => TimedOut);
            }
        }

        public String Organizer {
            get { return organizer; }
            set {
                if (organizer != value) {
                    organizer = value;
                    RaisePropertyChanged(() => Organizer);
                }
            }
        }

        public String AlertBody {
            get { return alertBody; }
            set {
                if (alertBody != value) {
                    alertBody = value;
                    RaisePropertyChanged(() => AlertBody);
                }
            }
        }

        public Window Window { get; set; }

        public Meeting Meeting {
            get {
                return _meeting;
            }
            set {
                if (updateMeetingHandle != null) {
                    _meeting.RemoveUpdateAction(updateMeetingHandle);
                }
                // The handler is first removed from the previous meeting, so reassigning Meeting
                // leaves no stale callbacks. The new value must not be null, since it is
                // dereferenced here.
                updateMeetingHandle = value.AddUpdateAction((meeting) => {
                    if (meeting.Call.Participations.Any(p => p.Status == CallParticipationStatus.declined)) {
                        // Disposing the timer after a decline stops the pending timeout from
                        // ending the meeting a second time.
                        TimedOut = true;
                        timer.Dispose();
                    }
                });
                if (updateCallHandle != null) {
                    _meeting.Call.RemoveUpdateAction(updateCallHandle);
                }
                updateCallHandle = value.Call.AddUpdateAction((call) => {
                    // A participant with present status means the call was answered. The popup
                    // closes on the UI thread and the joined call is announced with Answered set.
                    if (call.Participations.Count(p => p.Status == CallParticipationStatus.present) > 0) {
                        UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => {
                            ExitClick(null);
                        });
                        EventManager.Instance.Send(new JoinedCallEvent {Meeting = value, Answered = true});
                    } else {
                        var participations = call.Participations.Where(p => p.Status == CallParticipationStatus.declined);
                        if (participations != null) {
                            // Only a remote participant's decline produces a roster notification
                            // naming them; the current user's own decline is ignored here.
                            var participation = participations.Where(x => !x.IsCurrentUser).FirstOrDefault();
                            if (participation != null) {
                                WindowManager.Instance.LaunchNewRosterNotification(value, participation.Profile.FullName + Resources.OutgoingCallViewModel_Meeting____Declined);
                            }
                        }
                    }
                });
                // _meeting is assigned last, so the removal branches above still act on the
                // previous meeting.
                _meeting = value;
            }
        }

        /// <summary>
        /// Each getter builds a new command. CanExecute always returns true, so these commands are
        /// always enabled.
        /// </summary>
        public ICommand ExitClicked {
            get {
                return new DelegateCommandWithParam(ExitClick, CanExecute);
            }
        }

        public ICommand HangupClicked {
            get {
                return new DelegateCommandWithParam(HangupClick, CanExecute);
            }
        }

        public ICommand MessageClicked {
            get {
                return new DelegateCommandWithParam(MessageClick, CanExecute);
            }
        }

        /// <summary>
        /// Opens a message to the first participant who is not the current user, then runs the
        /// normal popup teardown.
        /// </summary>
        void MessageClick(Object obj) {
            EventManager.Instance.Send(new ContactSelectedEvent {
                Receiver = Meeting.Call.Participations.Where(p => p.IsCurrentUser == false).FirstOrDefault().Profile
            });

            ExitClick(obj);
        }

        public ICommand DismissClicked {
            get {
                return new DelegateCommandWithParam(ExitClick, CanExecute);
            }
        }

        private Boolean CanExecute() {
            return true;
        }

        /// <summary>
        /// Ends the meeting when one is set, then runs the same teardown as Exit and Dismiss.
        /// </summary>
        private void HangupClick(Object obj) {
            if (Meeting != null) {
                Meeting.End(null, null);
            }
            ExitClick(obj);
        }

        private void ExitClick(Object obj) {
            AudioManager.Instance.Stop();
            // Without a Window, only the audio stops; the update handlers and the timer stay in
            // place.
            if (Window != null) {
                if (updateMeetingHandle != null) {
                    _meeting.RemoveUpdateAction(updateMeetingHandle);
                }
                if (updateCallHandle != null) {
                    _meeting.Call.RemoveUpdateAction(updateCallHandle);
                }
                timer.Dispose();
                WindowManager.Instance.CloseNotificationWindow(Window);
                EventManager.Instance.Send(new RefreshCallButtonStatusEvent() { IsEnabled = true });
            }
        }
    }
}
