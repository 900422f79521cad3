/*
 * Backs the meeting scheduling window with the signed-in user's meeting details, reading them from
 * UserManager on every property access rather than caching them. PINInfo formats those details as
 * text, and HasOpenPIN reports whether a passcode exists. The copy command puts a fixed invitation
 * preamble in front of PINInfo and places the result on the clipboard. The close command asks
 * WindowManager to close the window kept under this view model's type.
 */
using System.Text;
using System.Windows;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.ViewModels
{
    public class ScheduleMeetingViewModel : BaseViewModel
    {
        public Profile CurrentUser
        {
            get
            {
                return UserManager.Instance.GetUser();
            }
        }

        /// <summary>
        /// Builds the text line by line with CRLF separators and returns an empty string when no
        /// user is loaded. The two commas between number and passcode are copied literally, and
        /// phone dialers commonly treat them as pauses.
        /// </summary>
        public string PINInfo
        {
            get
            {
                StringBuilder pinInfoSB = new StringBuilder();
                var user = CurrentUser;
                if (user != null)
                {
                    pinInfoSB.AppendFormat("{0}'s Meeting Information", user.FullName);
                    pinInfoSB.AppendFormat("\r\nDial-in and Meeting PIN: {0},,{1}", user.TollDialIn, user.Passcode);
                    pinInfoSB.AppendFormat("\r\nScreen Share: {0}", user.MeetingJoinUrl);

                    // The toll-free and international lines are added only as a pair, when both
                    // values are present, so if either is missing neither appears.
                    if (!string.IsNullOrEmpty(user.TollFreeDialIn) && !string.IsNullOrEmpty(user.InternationalDialInInfoUrl))
                    {
                        pinInfoSB.AppendFormat("\r\n\r\nToll-free: {0},,{1}", user.TollFreeDialIn, user.Passcode);
                        pinInfoSB.AppendFormat("\r\nInternational: {0}", user.InternationalDialInInfoUrl);
                    }
                }
                return pinInfoSB.ToString();
            }
        }

        /// <summary>
        /// False when no user is loaded or the passcode is null or empty.
        /// </summary>
        public bool HasOpenPIN
        {
            get
            {
                var user = CurrentUser;
                return user != null && !string.IsNullOrEmpty(user.Passcode);
            }
        }


        public ICommand CopyPINInfoCommand
        {
            get
            {
                // Each get returns a new command, and the text is composed when the command runs,
                // so it reflects the current user at that moment.
                return new DelegateCommand(() =>
                {
                    string inviteStr =
@"You have been invited to an online meeting, powered by Evmevo


TO JOIN THE MEETING USING THE EVMEVO APP
Evmevo will automatically call you when the meeting begins. You don't need to do anything else.

For the best meeting experience, use the free Evmevo app. http://meetings-app.example/downloads


TO JOIN THE MEETING VIA PHONE DIAL-IN INSTEAD 
If you are NOT going to use the Evmevo app, you can dial-in using the information below.

" + PINInfo;
                    SystemHelper.CopyToClipboard(inviteStr);
                });
            }
        }

        public ICommand CloseWindowCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Closes by view model type, so it targets whichever window WindowManager
                    // keeps under ScheduleMeetingViewModel.
                    WindowManager.Instance.CloseWindow(typeof(ScheduleMeetingViewModel));
                });
            }
        }
    }
}
