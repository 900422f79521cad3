/*
 * Presents the details of one meeting in a notification window. FormattedMeetingPIN and
 * FormattedMeetingID are computed from CurrentMeeting, and the commands close the window, open a
 * link or copy the meeting info through MeetingPinHelper.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using System.Windows;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class MeetingInfoViewModel : BaseViewModel
    {
        #region Members
        Meeting currentMeeting;
        #endregion

        #region Properties
        public Meeting CurrentMeeting
        {
            get
            {
                return this.currentMeeting;
            }
            set
            {
                SetValueAndRaiseEvent(ref currentMeeting, value, () => CurrentMeeting);
                // The formatted properties have no backing fields, so they are re-announced here;
                // without this, bound views would keep showing the previous meeting's values.
                RaisePropertyChanged(() => FormattedMeetingPIN);
                RaisePropertyChanged(() => FormattedMeetingID);
            }
        }

        public string FormattedMeetingPIN
        {
            get
            {
                string result = string.Empty;
                // Empty string while no meeting is set.
                if (CurrentMeeting != null)
                {
                    result = MeetingPinHelper.GetFormattedPIN(CurrentMeeting.Passcode);
                }

                return result;
            }
        }

        public string FormattedMeetingID
        {
            get
            {
                string result = string.Empty;
                if (CurrentMeeting != null)
                {
                    // The display meeting id goes through the same PIN formatting helper.
                    result = MeetingPinHelper.GetFormattedPIN(CurrentMeeting.MeetingIdForDisplay);
                }

                return result;
            }
        }

        public Window window { get; set; }
        #endregion

        #region Commands

        public ICommand CloseMeetingInfoWindow
        {
            get
            {
                // Each read builds a new command; it does nothing when no window was assigned.
                return new DelegateCommand(() =>
                {
                    if (this.window != null)
                    {
                        WindowManager.Instance.CloseNotificationWindow(this.window);
                    }
                });
            }
        }

        public ICommand OpenHyperlinkCommand
        {
            get
            {
                return new DelegateCommandWithParam<string>((url) =>
                {
                    // The URL comes from the command parameter and is passed to the helper
                    // together with an error text.
                    ProcessStartHelper.StartProcess(url, "Error load browser...");
                });
            }
        }
        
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
        #endregion
    }
}
