/*
 * Builds the plain-text meeting invitations shown to guests, formats meeting PINs for display,
 * joins a meeting by PIN and copies meeting details to the clipboard. Both GetMeetingInformation
 * overloads assemble their text from localized resource strings plus Profile data, and both return
 * an empty string when the organizer has no passcode; the longer overload also decides which
 * dial-in numbers to print. GetFormattedPIN is shared by the invitation and clipboard builders to
 * split digit-only PINs into groups. JoinMeetingUsingPin passes the PIN to the repository's Create
 * call and, in its success and error callbacks, raises call events or shows dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RenveDex.Models;
using System.Text.RegularExpressions;
using System.Drawing;
using RenveDex.Properties;
using RenveDex.Managers;
using RenveDex.Events;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;
using System.Windows.Threading;
using System.Windows.Forms;

namespace RenveDex.Helpers
{
    /// <summary>
    /// Holds no state of its own. Its static members work on their arguments and on shared
    /// singletons such as the log, config, event and dialog managers.
    /// </summary>
    public static class MeetingPinHelper
    {
        /// <summary>
        /// Generates the meeting's information that is displayed to guests.
        /// The generated meeting information is of the form:
        /// 
        /// Join the meeting on a computer or smartphone, by going to http://evmevo.com/[MEETING PIN]
        /// Or Join by phone. Call [LOCAL PHONE NUMBER] When prompted, enter [MEETING PIN]#
        /// 
        /// </summary>
        /// <param name="isProvidedDialin">If true, the local phone number is included in the meeting information</param>
        /// <param name="organizer">The organizer</param>
        /// <param name="dialInNumbers">The collection of dial-in numbers</param>
        /// <returns></returns>
        public static string GetMeetingInformation(bool isProvidedDialin, Profile organizer,
            List<DialIn> dialInNumbers, bool usingOneTimePIN, string generatedOneTimePIN, string meetingUrl)
        {
            // the message does not look like it is being formatted to display the complete url so if a vanity url exists that should take precidence

            StringBuilder meetingInformation = new StringBuilder(Resources.MeetingPinHelper_GetMeetingInformation_1);
            // The join link is the one-time meeting URL when a one-time PIN is in use. Otherwise
            // it is the organizer's vanity URL when that is non-empty, and the standard join URL
            // when it is not.
            meetingInformation.AppendFormat("{0}\r\n\r\n", usingOneTimePIN ? meetingUrl :
                (string.IsNullOrEmpty(organizer.VanityUrl) ? organizer.MeetingJoinUrl : organizer.VanityUrl));
            // The passcode check comes after the link is appended, but returning here discards the
            // builder, so a null passcode yields an empty string whatever the other inputs are.
            if (organizer.Passcode == null)
            {
                return string.Empty;
            }
            // The PIN line shows the one-time PIN, else the vanity name when HasVanityUrl is set,
            // else the passcode, passed through GetFormattedPIN. This choice follows HasVanityUrl,
            // whereas the link above follows whether VanityUrl is empty.
            meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_2,
                GetFormattedPIN(usingOneTimePIN ? generatedOneTimePIN : (organizer.HasVanityUrl ? organizer.VanityName : organizer.Passcode)));
            meetingInformation.Append(Resources.MeetingPinHelper_GetMeetingInformation__2__You_can_use_your_computer_s_microphone_and_speakers__however__a_headset_is_recommended_1);

            DialIn usLocalDialInNumber = null;
            DialIn usTollFreeDialInNumber = null;
            // This value never uses the vanity name: it is the one-time PIN or the passcode. The
            // prompt below shows it formatted, and the dial lines further down use it raw.
            string encryptedPin = (usingOneTimePIN ? generatedOneTimePIN : organizer.Passcode);

            if (isProvidedDialin)
            {
                meetingInformation.Append(Resources.MeetingPinHelper_GetMeetingInformation_4);
                if (dialInNumbers != null)
                {
                    // Each lookup takes the first entry whose CountryCode equals "us" exactly
                    // (case-sensitive) and which has the relevant number; one entry can satisfy
                    // both lookups.
                    usLocalDialInNumber = dialInNumbers.Find(x => x.CountryCode.Equals("us") && !String.IsNullOrEmpty(x.TollNumber));
                    usTollFreeDialInNumber = dialInNumbers.Find(x => x.CountryCode.Equals("us") && !String.IsNullOrEmpty(x.TollFreeNumber));
                    // Sets the order for the single number printed here: the US toll number, then
                    // the US toll-free number, then that entry's country and numbers, but only
                    // when the list holds exactly one entry of any country. With several non-US
                    // entries and no US match, nothing is printed here.
                    if (usLocalDialInNumber != null)
                    {
                        meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_5, usLocalDialInNumber.TollNumber);
                    }
                    else if (usTollFreeDialInNumber != null)
                    {
                        meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_6, usTollFreeDialInNumber.TollFreeNumber);
                    }
                    else if (dialInNumbers.Count() == 1)
                    {
                        meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_7, dialInNumbers.First().DisplayCountryName, dialInNumbers.First().GetNumbers());
                    }
                }
                // The PIN prompt is added whenever dial-in is offered, even when dialInNumbers is
                // null and no number was printed.
                meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_8, GetFormattedPIN(encryptedPin));
            }
            else
            {
                // Without dial-in, a blank line pair keeps the spacing before the closing text.
                meetingInformation.Append("\r\n\r\n");
            }

            // Repeats the order used above, but with resource 9 or 10, which also take the
            // unformatted PIN. Example: a list whose one US entry holds both numbers prints its
            // toll number in both blocks and never its toll-free number here.
            if (isProvidedDialin && dialInNumbers != null)
            {
                if (usLocalDialInNumber != null)
                {
                    meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_9,
                        usLocalDialInNumber.TollNumber, encryptedPin);
                }
                else if (usTollFreeDialInNumber != null)
                {
                    meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_9,
                        usTollFreeDialInNumber.TollFreeNumber, encryptedPin);
                }
                else if (dialInNumbers.Count() == 1)
                {
                    meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_10,
                        dialInNumbers.First().DisplayCountryName, dialInNumbers.First().GetNumbers(), encryptedPin);
                }
            }

            // Premium dial-in adds more numbers. The US toll-free number is added only when a US
            // local number was also found, and then every non-US entry is listed with its country
            // name.
            if (isProvidedDialin && dialInNumbers != null && organizer.HasPremiumPotsEnabled)
            {
                if (usTollFreeDialInNumber != null && usLocalDialInNumber != null)
                {
                    meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_11, usTollFreeDialInNumber.TollFreeNumber);
                }
                // Except removes the US entries and, because it has set semantics, also drops
                // duplicate DialIn entries under their equality.
                var nonUsDialIns = dialInNumbers.Except(dialInNumbers.Where(x => x.CountryCode.Equals("us")));
                if (nonUsDialIns.Count() >= 1)
                {
                    foreach (var dialIn in nonUsDialIns)
                    {
                        meetingInformation.AppendFormat("{0}: {1}\r\n", dialIn.DisplayCountryName, dialIn.GetNumbers());
                    }
                }
            }

            // Applies when no US entry carries either kind of number and the list holds more than
            // one dial-in; every entry is then listed with its country name.
            if (isProvidedDialin && dialInNumbers != null && organizer.HasPremiumPotsEnabled
                    && usLocalDialInNumber == null && usTollFreeDialInNumber == null && dialInNumbers.Count() > 1)
            {
                foreach (var dialIn in dialInNumbers)
                {
                    meetingInformation.AppendFormat("{0}: {1}\r\n", dialIn.DisplayCountryName, dialIn.GetNumbers());
                }
            }

            // The international dial-in info link depends only on dial-in being offered and
            // premium being enabled, not on dialInNumbers.
            if (isProvidedDialin && organizer.HasPremiumPotsEnabled)
            {
                meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_12, organizer.InternationalDialInInfoUrl);
            }
            // The support footer is appended in every case that gets past the passcode check.
            meetingInformation.Append(Resources.MeetingPinHelper_GetMeetingInformation_Need_help__Contact_Customer_Care_at_support_evmevo_com_);
            return meetingInformation.ToString();
        }

        public static string GetFormattedPIN(string s)
        {
            // Null or empty input returns an empty string.
            if (String.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            var formattedPIN = string.Empty;
            // Only strings made entirely of ASCII digits are grouped; anything else, such as a
            // vanity name, is returned unchanged.
            var regex = new Regex(@"^[0-9]*$");
            if (regex.IsMatch(s))
            {
                if (s.Length == 10)
                {
                    // Ten digits split 4-2-4, so 1234567890 becomes 1234 56 7890.
                    formattedPIN = String.Format("{0} {1} {2}", s.Substring(0, 4), s.Substring(4, 2), s.Substring(6));
                }
                else if (s.Length == 13)
                {
                    // Thirteen digits split 4-2-4-3, so 1234567890123 becomes 1234 56 7890 123.
                    formattedPIN = String.Format("{0} {1} {2} {3}", s.Substring(0, 4), s.Substring(4, 2), s.Substring(6, 4), s.Substring(10));
                }
                else
                {
                    // Digit strings of any other length are left as they are.
                    formattedPIN = s;
                }
            }
            else
            {
                formattedPIN = s;
            }
            return formattedPIN;
        }

        /// <summary>
        /// Generates the meeting's information that is displayed to guests:
        /// the organizer's name, the dial-in number, the meeting PIN and the join url,
        /// the toll free and international dial-in details when premium dial-in is enabled,
        /// and instructions for joining the meeting using the app.
        /// Returns an empty string when the organizer has no passcode.
        /// </summary>
        /// <returns></returns>
        public static string GetMeetingInformation(Profile organizer)
        {
            // Checked before any text is built, so a null passcode returns an empty string.
            if (organizer.Passcode == null)
            {
                return string.Empty;
            }
            StringBuilder meetingInformation = new StringBuilder(Resources.MeetingPinHelper_GetMeetingInformation_13);
            // The array fills the resource's placeholders 0 to 3 with the name, toll dial-in,
            // passcode and join URL, in that order. The passcode is inserted raw here and does not
            // go through GetFormattedPIN.
            meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_14,
                new object[] { organizer.FullName, organizer.TollDialIn, organizer.Passcode, organizer.MeetingJoinUrl });

            if (organizer.HasPremiumPotsEnabled)
            {
                // Premium dial-in adds the toll-free number, the passcode again and the
                // international info link as placeholders 0 to 2.
                meetingInformation.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_15,
                    organizer.TollFreeDialIn, organizer.Passcode, organizer.InternationalDialInInfoUrl);
            }
            // This closing block is a fixed English literal rather than a resource string, so it
            // is not localized with the rest of the text.
            meetingInformation.Append("\r\nOR JOIN THE MEETING USING THE EVMEVO APP\r\nGet the Evmevo app. http://evmevo.com/downloads\r\nCreate a Evmevo account within the app, and Evmevo will automatically call you when the meeting begins. You don't need to do anything else.");

            return meetingInformation.ToString();
        }

        /// <summary>
        /// Common Workflow to Join a Meeting using a PIN
        /// </summary>
        public static void JoinMeetingUsingPin(string pin, Action okCallback = null)
        {
            // The PIN is written to the info log exactly as entered.
            LogManager.Instance.LogInfo("Join a meeting by PIN: " + pin);
            var pinJoin = new PinJoins();
            pinJoin.Pin = pin;

            // Create is given the PinJoins model. The first lambda receives the created result,
            // whose Meeting property is used below, and the second lambda receives the error. The
            // trailing true is passed to Create as it stands.
            EvmevoRepository<PinJoins>.Instance.Create(pinJoin, (meeting) =>
            {
                LogManager.Instance.LogInfo(string.Format("Sending answer call event for meeting : {0}", meeting.Id));
                // On success, okCallback runs before the joinable check, so it also fires when the
                // meeting has ended; it is never called on error.
                if (okCallback != null)
                {
                    okCallback();
                }
                if (meeting.Meeting.IsJoinable)
                {
                    // When AlwaysUseMicAndSpeakers is set, a JoinedCallEvent marked as answered
                    // with the computer's audio is sent. Otherwise an AnswerCallEvent is sent,
                    // titled as a group call for ad hoc meetings and as a meeting for all others.
                    bool useMyAudio = ConfigManager.AppSettings.AlwaysUseMicAndSpeakers;
                    if (useMyAudio)
                    {
                        EventManager.Instance.Send(new JoinedCallEvent()
                        {
                            Meeting = meeting.Meeting,
                            Answered = true,
                            UseMyAudio = useMyAudio
                        });
                    }
                    else
                    {
                        EventManager.Instance.Send(new AnswerCallEvent()
                        {
                            Meeting = meeting.Meeting,
                            Title = meeting.Meeting.IsAdhocMeeting ? Resources.MeetingPinHelper_JoinMeetingUsingPin_Group_Call : Resources.MeetingPinHelper_JoinMeetingUsingPin_Meeting
                        });
                    }
                }
                else
                {
                    // A result that is not joinable gets an ended-meeting dialog with a single OK
                    // button, and no event is sent.
                    DialogHelper.Instance.ShowDialogEx(
                        null,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Meeting_Ended,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_This_meeting_has_already_been_ended_,
                        String.Empty,
                        new String[] { Resources.MeetingPinHelper_JoinMeetingUsingPin_OK },
                        SystemIcons.Exclamation);
                }
            }, (err) =>
            {
                LogManager.Instance.LogError(string.Format("Failed to join a meeting by PIN {0}: {1}", pin, err.Message));
                // The error checks run in order and the first match picks the dialog: meeting not
                // started, meeting locked by the host, PIN belonging to another attendee, error
                // code -1 for no network, and finally invalid meeting ID for every other error.
                if (Meeting.IsMeetingNotStartedError(err))
                {
                    DialogHelper.Instance.ShowDialogEx(null,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Meeting_Has_Not_Started,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Your_meeting_will_begin_soon__Please_try_to_join_again_in_a_few_minutes_,
                        null,
                        new String[] { Resources.MeetingPinHelper_JoinMeetingUsingPin_OK },
                        SystemIcons.Exclamation);
                }
                else if (Meeting.IsMeetingLockedByOrganizerError(err))
                {
                    DialogHelper.Instance.ShowDialogEx(null,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Meeting_Locked,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_The_host_has_locked_this_meeting__Try_again_after_it_has_been_unlocked_,
                        string.Empty,
                        new String[] { Resources.MeetingPinHelper_JoinMeetingUsingPin_OK },
                        SystemIcons.Exclamation);
                }
                else if (Meeting.IsMeetingPINAnotherAttendeesError(err))
                {
                    DialogHelper.Instance.ShowDialogEx(null,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Unable_to_Join_Meeting,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_The_meeting_could_not_be_joined_using_the_PIN_specified__since_the_PIN_belongs_to_another_attendee_,
                        string.Empty,
                        new String[] { Resources.MeetingPinHelper_JoinMeetingUsingPin_OK },
                        SystemIcons.Exclamation);
                }
                else if(err.Code == -1)
                {
                    DialogHelper.Instance.ShowDialogEx(null, 
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Unable_to_connect_to_the_internet, 
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Unable_to_connect_to_the_internet, 
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_No_network_connection_found, 
                        new string[] { Resources.MeetingPinHelper_JoinMeetingUsingPin_OK }, 
                        SystemIcons.Error);
                }
                else
                {
                    DialogHelper.Instance.ShowDialogEx(null,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Invalid_Meeting_ID,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Invalid_Meeting_ID,
                        Resources.MeetingPinHelper_JoinMeetingUsingPin_Check_the_Meeting_ID_and_try_again_,
                        new String[] { Resources.MeetingPinHelper_JoinMeetingUsingPin_OK },
                        SystemIcons.Error);
                }
            }, true);
        }

        /// <summary>
        /// Copy meeting name, phone number if provided and PIN to the clip board
        /// </summary>
        public static void CopyMeetingInfo(Meeting meeting)
        {
            var meetingInstance = meeting;
            // A null meeting copies nothing and leaves the clipboard unchanged.
            if (meetingInstance == null)
            {
                return;
            }
            StringBuilder copyString = new StringBuilder();
            copyString.AppendFormat("{0}\r\n", meetingInstance.MeetingJoinURL);
            // The display meeting ID is grouped by GetFormattedPIN, so a 10-digit ID appears as
            // 4-2-4.
            copyString.AppendFormat(Resources.MeetingPinHelper_CopyMeetingInfo_, MeetingPinHelper.GetFormattedPIN(meetingInstance.MeetingIdForDisplay));
            // Phone details are added only when there is a default dial-in: its toll number, the
            // passcode prompt reusing GetMeetingInformation's resource 8, and the toll-free number
            // when one is present.
            if (meetingInstance.DefaultDialIn != null)
            {
                copyString.AppendFormat(Resources.MeetingPinHelper_CopyMeetingInfo_1, meetingInstance.DefaultDialIn.TollNumber);
                copyString.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_8, MeetingPinHelper.GetFormattedPIN(meetingInstance.Passcode));
                if (!String.IsNullOrEmpty(meetingInstance.DefaultDialIn.TollFreeNumber))
                {
                    copyString.AppendFormat(Resources.MeetingPinHelper_GetMeetingInformation_11, meetingInstance.DefaultDialIn.TollFreeNumber);
                }
            }
            // The international info link does not depend on the default dial-in and is added
            // whenever it is non-empty.
            if (!string.IsNullOrEmpty(meetingInstance.InternationalDialinInfoUrl))
            {
                copyString.AppendFormat(Resources.MeetingPinHelper_CopyMeetingInfo_2, meetingInstance.InternationalDialinInfoUrl);
            }
            SystemHelper.CopyToClipboard(copyString.ToString());
        }

        /// <summary>
        /// Generates a meeting url given the meeting pin
        /// </summary>
        public static string GenerateMeetingUrl(string PIN)
        {
            // The value from EnvironmentHelper.GetCurrentEnvironment is placed directly before the
            // host name, with no separator added here. The PIN becomes a path segment, followed by
            // a fixed screen segment, and is inserted without formatting.
            return string.Format("https://{0}evmevo.me/{1}/screen", EnvironmentHelper.GetCurrentEnvironment(), PIN);
        }
    }
}
