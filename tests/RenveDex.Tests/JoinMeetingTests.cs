using System.Collections.Generic;
using System.Linq;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    /// <summary>
    /// MeetingPinHelper.JoinMeetingUsingPin's dialogs (DialogHelper), LoginHelper.HandleAnonymousLoginError,
    /// JoinByPinViewModel's handlers and JoinMeetingViewModel's JoinCommand (they name WindowManager) don't run
    /// under Mono: the joins are followed up to what reaches the server and what UserManager then holds.
    /// </summary>
    public class JoinMeetingTests : ProgramTest
    {
        /// <summary>
        /// The anonymous session up to its "meeting" key, left open: each case appends a meeting
        /// object plus one more brace to close the session.
        /// </summary>
        private const string Guest = "{\"id\":7,\"principal\":{\"id\":70},\"juggernaut_host\":\"127.0.0.1\",\"juggernaut_port\":8080," +
            "\"juggernaut_secure\":false,\"juggernaut_uri\":\"/jug\",\"juggernaut_session_uuid\":\"u-7\",\"meeting\":";
        /// <summary>
        /// A started meeting whose only participation (profile 70) has hung up: the one meeting
        /// here that the guest may join.
        /// </summary>
        private const string OfflineHost = "{\"id\":8,\"call\":{\"id\":9,\"participations\":[{\"status\":\"hung_up\",\"profile\":{\"id\":70}}]}}}";

        // A guest joins by PIN: POST /anonymous_sessions, the push settings of the session, AnonymousLoginEvent
        [Fact]
        public void GuestJoinsByPinWithAnAnonymousSession()
        {
            Server.Respond("POST", "/anonymous_sessions", 201, Guest + OfflineHost);
            // Set beforehand so the assertion on UserName shows that the anonymous sign-in clears
            // it.
            ConfigManager.AppSettings.UserName = "ann";
            var login = new LoginWindowViewModel { PIN = "1234567890", DisplayName = "" };
            // A blank display name keeps the anonymous sign-in disabled, even with a PIN.
            Assert.False(login.AnonymousSignIn.CanExecute(null));
            login.DisplayName = "Guest Ann";

            login.AnonymousSignIn.Execute(null);

            // The sign-in runs in the background: the event marks its end before the request and
            // the state are checked.
            var joined = Events.WaitFor<AnonymousLoginEvent>();
            Assert.Equal("{\"anonymous_session\":{\"passcode\":\"1234567890\",\"full_name\":\"Guest Ann\"}}", Server.WaitFor("POST", "/anonymous_sessions").Body);
            Assert.Equal(7, joined.AnonymousSession.Id);
            Assert.Equal(70, UserManager.Instance.GetUser().Id);
            // The push client takes the session's host, port and uuid, and Reconnects is 1 after
            // this single sign-in.
            Assert.Equal(new object[] { "127.0.0.1", 8080, "u-7", 1 }, new object[] { Push.Host, Push.Port, Push.JuggernautUuid, Push.Reconnects });
            // The name typed here becomes the default for the next join by PIN.
            Assert.Equal("Guest Ann", ConfigManager.AppSettings.DefaultJoinByPinName);
            Assert.Equal(string.Empty, ConfigManager.AppSettings.UserName);
            // Waits for the view model to leave its busy state, so nothing of the sign-in runs
            // past the test.
            Wait.Until(() => login.IsNotBusy);
        }

        // Rule: UM.AnonymousLogin refuses a meeting not started, ended, or whose PIN owner is online; server errors pass through
        [Theory]
        [InlineData(201, Guest + "{\"id\":8}}", 10001)]
        [InlineData(201, Guest + "{\"id\":8,\"ended_at\":\"2026-01-01T10:00:00Z\",\"call\":{\"id\":9,\"participations\":[]}}}", 10002)]
        [InlineData(201, Guest + "{\"id\":8,\"ender\":{\"id\":3},\"call\":{\"id\":9,\"participations\":[]}}}", 10002)]
        [InlineData(201, Guest + "{\"id\":8,\"call\":{\"id\":9,\"participations\":[{\"status\":\"active\",\"profile\":{\"id\":70}}]}}}", 10003)]
        [InlineData(201, Guest + "{\"id\":8,\"call\":{\"id\":9,\"participations\":[{\"status\":\"checked_in\",\"profile\":{\"id\":70}}]}}}", 10003)]
        [InlineData(201, "{\"meeting\":{\"id\":8}}", -1)]
        [InlineData(422, "{\"errors\":{\"meeting\":[{\"code\":4001}]}}", 422)]
        public void AnonymousLoginRefusesMeetingsItCannotJoin(int status, string session, int code)
        {
            // Cases: no call gives 10001, ended_at or an ender gives 10002, an active or
            // checked-in participation gives 10003, a body without a session gives -1, and a 422
            // keeps its status.
            Server.Respond("POST", "/anonymous_sessions", status, session);
            IEvmevoRepositoryError error = null;
            // Kept so that its replacement shows the refused session's cleanup has run.
            var cookies = RestRequestManager.Instance.CookieContainer;

            UserManager.Instance.AnonymousLogin("1234567890", "Guest", s => { }, e => error = e);

            // a refused meeting's session is cleaned up after the error is handed back (the push manager goes, the cookies are cleared)
            Wait.Until(() => error != null && (error.Code < 10001 || RestRequestManager.Instance.CookieContainer != cookies));
            Assert.Equal(code, error.Code);
            // Only the server's 422 counts as a locked PIN.
            Assert.Equal(code == 422, AnonymousSession.IsMeetingPINLockedError(error));
            Assert.Null(UserManager.Instance.GetAnonymousSession());
            // No refusal may announce a sign-in.
            Assert.Empty(Events.Sent.OfType<AnonymousLoginEvent>());
        }

        // A guest leaves: DELETE /anonymous_sessions/{id}, and the session is forgotten
        [Fact]
        public void GuestLeavingDeletesTheAnonymousSession()
        {
            Server.Respond("POST", "/anonymous_sessions", 201, Guest + OfflineHost)
                  .Respond("DELETE", "/anonymous_sessions/7", 200, "{}");
            // A null success callback is accepted.
            UserManager.Instance.AnonymousLogin("1234567890", "Guest", null, e => { });
            Events.WaitFor<AnonymousLoginEvent>();

            UserManager.Instance.AnonymousLogout(() => { }, e => { });

            Server.WaitFor("DELETE", "/anonymous_sessions/7");
            Assert.Null(UserManager.Instance.GetAnonymousSession());
            // Logging out forgets the guest user as well as the session.
            Assert.Null(UserManager.Instance.GetUser());
        }

        // Join while signed in: the Join dialog's PIN goes to POST /pin_joins, and the joinable meeting is answered
        // (AnswerCallEvent opens it). The dialog's own callback only closes its window (WindowManager): the join is taken
        // from MeetingPinHelper, as the dialog calls it, so that nothing of it is left running after the test.
        [Fact]
        public void JoinByPinPostsThePin()
        {
            // "joinable?" true is what lets the join go on to answer the meeting.
            Server.Respond("POST", "/pin_joins", 201, "{\"id\":4,\"meeting\":{\"id\":8,\"joinable?\":true}}");

            MeetingPinHelper.JoinMeetingUsingPin("1234567890");

            Assert.Equal("{\"pin\":\"1234567890\"}", Server.WaitFor("POST", "/pin_joins").Body);
            Assert.Equal(8, Events.WaitFor<AnswerCallEvent>().Meeting.Id);
        }

        // Rule: Join is enabled by a typed PIN, or with upcoming meetings listed and "PIN" unticked, by a ticked meeting
        [Theory]
        [InlineData(false, true, "", false, false)]
        [InlineData(false, true, "123", false, true)]
        [InlineData(true, true, "", true, false)]
        [InlineData(true, true, "123", false, true)]
        [InlineData(true, false, "123", false, false)]
        [InlineData(true, false, "", true, true)]
        public void JoinIsEnabledByAPinOrATickedMeeting(bool upcoming, bool byPin, string pin, bool ticked, bool enabled)
        {
            var join = new JoinMeetingViewModel { MeetingPIN = pin, IsJoinMeetingWithPINChecked = byPin };

            // An empty list leaves the PIN entry view showing, as the last assertion checks.
            join.AddJoinableMeeting(upcoming ? new List<UpComingMeetings> { new UpComingMeetings { Id = 8 } } : new List<UpComingMeetings>());
            // Flag is the tick on a listed meeting.
            join.JoinableMeetings.ToList().ForEach(m => m.Flag = ticked);

            // With meetings listed and "PIN" unticked, a typed PIN is ignored: "123" alone doesn't
            // enable Join.
            Assert.Equal(enabled, join.JoinCommand.CanExecute(null));
            Assert.Equal(!upcoming, join.ShowEnteringPINView);
        }

        // Rule (MPH): which dialog a failed PIN join shows, from the server's error
        [Theory]
        [InlineData(422, "{\"errors\":{\"meeting\":[{\"code\":6001}]}}", "not started")]
        [InlineData(422, "{\"errors\":{\"meeting\":[{\"code\":6002}]}}", "locked")]
        [InlineData(422, "{\"errors\":{\"pin\":[{\"code\":6003}]}}", "another attendee's PIN")]
        [InlineData(422, "{\"errors\":{\"meeting\":[{\"code\":6003}]}}", "invalid")]
        [InlineData(403, "{\"errors\":{\"meeting\":[{\"code\":6001}]}}", "invalid")]
        [InlineData(404, "{}", "invalid")]
        public void PinJoinErrorsChooseTheirDialog(int status, string body, string dialog)
        {
            Server.Respond("POST", "/pin_joins", status, body);
            IEvmevoRepositoryError error = null;

            EvmevoRepository<PinJoins>.Instance.Create(new PinJoins { Pin = "1234567890" }, null, e => error = e);

            Wait.Until(() => error != null);
            // The checks run in the order the dialogs are chosen, and the first match wins. Code
            // 6001 means "not started" only on a 422, and 6003 means another attendee's PIN only
            // under "pin". Anything else is "invalid" unless the code is -1.
            Assert.Equal(dialog, Meeting.IsMeetingNotStartedError(error) ? "not started"
                : Meeting.IsMeetingLockedByOrganizerError(error) ? "locked"
                : Meeting.IsMeetingPINAnotherAttendeesError(error) ? "another attendee's PIN"
                : error.Code == -1 ? "no internet" : "invalid");
        }

        // Rule (MPH): PINs of 10 and 13 digits are grouped for display; anything else is shown as it is
        [Theory]
        [InlineData("1234567890", "1234 56 7890")]
        [InlineData("1234567890123", "1234 56 7890 123")]
        [InlineData("12345", "12345")]
        [InlineData("annsroom12", "annsroom12")]
        [InlineData(null, "")]
        public void PinsAreFormattedForDisplay(string pin, string shown)
        {
            // Ten digits group as 4-2-4, thirteen as 4-2-4-3; letters or other lengths pass
            // through unchanged, and null gives "".
            Assert.Equal(shown, MeetingPinHelper.GetFormattedPIN(pin));
        }

        // Rule (MPH): the "Use Browser" fallback URL carries the relay's environment
        [Theory]
        [InlineData("https://api.example.invalid", "https://evmevo.me/1234567890/screen")]
        [InlineData("https://stage.example.invalid", "https://stage.evmevo.me/1234567890/screen")]
        [InlineData("https://integration.example.invalid", "https://integration.evmevo.me/1234567890/screen")]
        public void BrowserJoinUrlFollowsTheEnvironment(string relay, string url)
        {
            // The relay host decides the prefix: api.* gives none, while stage.* and integration.*
            // put their own name before evmevo.me.
            ConfigManager.AppSettings["relay_url"] = relay;

            Assert.Equal(url, MeetingPinHelper.GenerateMeetingUrl("1234567890"));
        }

        // Rule (MPH): the guest invitation needs a passcode; premium dial-in adds the toll-free block
        [Fact]
        public void GuestInvitationNeedsAPasscodeAndShowsPremiumDialIn()
        {
            var organizer = new Profile { FullName = "Ann", TollDialIn = "+1 555 0100", MeetingJoinUrl = "https://evmevo.com/1234567890" };
            // Without a passcode the invitation is empty, whatever else the profile has.
            Assert.Equal(string.Empty, MeetingPinHelper.GetMeetingInformation(organizer));

            organizer.Passcode = "1234567890";
            // The toll-free block appears only when TollFreeDialIn is set.
            Assert.DoesNotContain("Toll-free", MeetingPinHelper.GetMeetingInformation(organizer));
            organizer.TollFreeDialIn = "+1 800 0100";
            organizer.InternationalDialInInfoUrl = "https://evmevo.com/intl";
            // Lines end in \r\n, and the meeting ID is the raw passcode followed by "#".
            Assert.Contains("Toll-free: +1 800 0100\r\nMeeting ID: 1234567890#\r\nInternational dial-in numbers: https://evmevo.com/intl",
                MeetingPinHelper.GetMeetingInformation(organizer));
        }

        // Rule (MPH): the scheduling invitation picks the link, the PIN and the dial-in (US toll, else US toll-free, else a single one)
        [Theory]
        [InlineData(false, null, "us", "going to https://evmevo.com/1234567890", "Meeting ID: 1234 56 7890", "Call +1 555 0100\r\nWhen prompted, enter 1234 56 7890#")]
        [InlineData(true, null, "us", "going to https://evmevo.com/9876543210", "Meeting ID: 9876 54 3210", "When prompted, enter 9876 54 3210#")]
        [InlineData(false, "ann", "us", "going to https://evmevo.com/ann", "Meeting ID: ann", "When prompted, enter 1234 56 7890#")]
        [InlineData(false, null, "us-free", "going to https://evmevo.com/1234567890", "Call +1 800 0100 (toll-free)", "One tap mobile: +1 800 0100,,1234567890#")]
        [InlineData(false, null, "gb", "going to https://evmevo.com/1234567890", "Call United Kingdom: +44 20 0100", "One tap mobile (United Kingdom): +44 20 0100,,1234567890#")]
        public void SchedulingInvitationPicksLinkPinAndDialIn(bool oneTimePin, string vanity, string dialIn, string link, string pin, string phone)
        {
            var organizer = new Profile { Passcode = "1234567890", MeetingJoinUrl = "https://evmevo.com/1234567890",
                VanityName = vanity, VanityUrl = vanity == null ? null : "https://evmevo.com/" + vanity };
            var dialIns = new List<DialIn>
            {
                dialIn == "us" ? new DialIn { CountryCode = "us", TollNumber = "+1 555 0100", TollFreeNumber = "+1 800 0100" }
                : dialIn == "us-free" ? new DialIn { CountryCode = "us", TollFreeNumber = "+1 800 0100" }
                : new DialIn { CountryCode = "gb", DisplayCountryName = "United Kingdom", TollNumber = "+44 20 0100" }
            };

            // With oneTimePin, the PIN and URL given here replace the organizer's; a vanity name
            // replaces the link and the meeting ID, but the prompt still uses the passcode.
            var text = MeetingPinHelper.GetMeetingInformation(true, organizer, dialIns, oneTimePin, "9876543210", "https://evmevo.com/9876543210");

            Assert.Contains(link, text);
            Assert.Contains(pin, text);
            Assert.Contains(phone, text);
        }
    }
}
