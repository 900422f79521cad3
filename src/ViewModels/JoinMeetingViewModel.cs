/*
 * Drives the join-meeting window: the user either picks one of the joinable meetings supplied
 * through AddJoinableMeeting or enters a PIN. HasJoinableMeeting and IsJoinMeetingWithPINChecked
 * together decide which input CanExecuteJoinMeeting checks and which path OnJoinMeeting takes.
 * Joining a started meeting sends a JoinedCallEvent and closes the window. PIN joins go through
 * MeetingPinHelper, which is handed a callback that closes the window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.ViewModels
{
    public class JoinMeetingViewModel : BaseViewModel
    {
        #region Properties
        public bool HasJoinableMeeting
        {
            get
            {
                return _hasJoinableMeeting;
            }

            set
            {
                SetValueAndRaiseEvent(ref _hasJoinableMeeting, value, () => HasJoinableMeeting);
            }
        }

        public bool ShowEnteringPINView
        {
            get
            {
                return _showEnteringPINView;
            }

            set
            {
                SetValueAndRaiseEvent(ref _showEnteringPINView, value, () => ShowEnteringPINView);
            }
        }

        public ObservableCollection<UpComingMeetings> JoinableMeetings
        {
            get
            {
                return _joinableMeetings;
            }
        }

        public string MeetingPIN
        {
            get
            {
                return _meetingPIN;
            }

            set
            {
                SetValueAndRaiseEvent(ref _meetingPIN, value, () => MeetingPIN);
            }
        }

        public bool IsJoinMeetingWithPINChecked
        {
            get
            {
                return _isJoinMeetingWithPINChecked;
            }

            set
            {
                SetValueAndRaiseEvent(ref _isJoinMeetingWithPINChecked, value, () => IsJoinMeetingWithPINChecked);
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                SetValueAndRaiseEvent(ref _isLoading, value, () => IsLoading);
            }
        }
        #endregion
        
        #region UI Members
        /// <summary>
        /// Starts empty; AddJoinableMeeting appends to it, and Flag on an item marks the user's
        /// choice.
        /// </summary>
        public ObservableCollection<UpComingMeetings> _joinableMeetings = new ObservableCollection<UpComingMeetings>();
        bool _hasJoinableMeeting, _showEnteringPINView;
        string _meetingPIN = string.Empty;
        /// <summary>
        /// The PIN option starts checked and the view starts in the loading state.
        /// </summary>
        bool _isJoinMeetingWithPINChecked = true, _isLoading = true;
        #endregion

        #region Add
        public void AddJoinableMeeting(List<UpComingMeetings> joinableMeetings)
        {
            // Appends rather than replaces, and resets Flag so that no meeting starts out
            // selected; the PIN entry view is shown only when the list stays empty.
            foreach (var meeting in joinableMeetings)
            {
                meeting.Flag = false;
                JoinableMeetings.Add(meeting);
            }

            HasJoinableMeeting = JoinableMeetings.Count > 0;
            ShowEnteringPINView = !(HasJoinableMeeting);
        }
        #endregion

        #region Commands
        public ICommand JoinCommand
        {
            get
            {
                return new DelegateCommand(this.OnJoinMeeting, this.CanExecuteJoinMeeting);
            }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// With meetings listed, the PIN decides the result when the PIN option is checked, and a
        /// flagged meeting decides it otherwise; with none listed only the PIN matters, e.g. no
        /// meetings and MeetingPIN "" gives false.
        /// </summary>
        private bool CanExecuteJoinMeeting()
        {
            bool result = false;
            if (HasJoinableMeeting)
            {
                result = IsJoinMeetingWithPINChecked ?
                    !string.IsNullOrEmpty(MeetingPIN) : JoinableMeetings.Any(x => x.Flag);
            }
            else
            {
                result = !string.IsNullOrEmpty(MeetingPIN);
            }

            return result;
        }

        private void OnJoinMeeting()
        {
            if (HasJoinableMeeting)
            {
                if (IsJoinMeetingWithPINChecked)
                {
                    JoinMeetingUsingPin();
                }
                else
                {
                    // If several meetings are flagged, only the first one is used.
                    var selectedMeeting = JoinableMeetings.FirstOrDefault(x => x.Flag);
                    if (selectedMeeting != null)
                    {
                        // If the meeting hasn't started yet, use the PIN to join.

                        if (!selectedMeeting.StartedAt.HasValue)
                        {
                            // A meeting that has not started is joined through its attendance
                            // passcode; without attendance data nothing is joined, the window
                            // stays open and only an error is logged.
                            if (selectedMeeting.Attendance != null)
                            {
                                LogManager.Instance.LogInfo("Selected meeting hasn't started yet. Joining using PIN.");
                                JoinMeetingUsingPin(selectedMeeting.Attendance.Passcode);
                            }
                            else
                            {
                                LogManager.Instance.LogError("Selected meeting hasn't started yet nor does it have any PIN. Meeting Id = " + selectedMeeting.Id);
                            }

                            return;
                        }

                        // The started meeting is handed on through the event before the window
                        // closes.
                        EventManager.Instance.Send<JoinedCallEvent>(new JoinedCallEvent() { Meeting = selectedMeeting });
                        WindowManager.Instance.CloseWindow(typeof(JoinMeetingViewModel));
                    }
                }
            }
            else
            {
                // No joinable meetings, join using PIN.
                JoinMeetingUsingPin();
            }
        }

        #endregion
        /// <summary>
        /// A null or empty pin falls back to the bound MeetingPIN: the PIN-option path passes
        /// nothing and uses the typed PIN, while a meeting that has not started passes its own
        /// passcode.
        /// </summary>
        public void JoinMeetingUsingPin(string pin = null)
        {
            pin = string.IsNullOrEmpty(pin) ? MeetingPIN : pin;
            MeetingPinHelper.JoinMeetingUsingPin(pin, () =>
            {
                WindowManager.Instance.CloseWindow(typeof(JoinMeetingViewModel));
            });
        }
    }
}
