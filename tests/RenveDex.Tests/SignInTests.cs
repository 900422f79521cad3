using System;
using System.Linq;
using System.Text;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    public class SignInTests : AppTest
    {
        /// <summary>
        /// Id 5 is the profile id the device is then registered under, in
        /// /profiles/5/windows_devices.
        /// </summary>
        private const string SessionOk = "{\"id\":5,\"email\":\"ann@example.com\"}";
        private const string DeviceOk = "{\"id\":9,\"device_token\":\"dt\"}";
        /// <summary>
        /// Code 3001 marks an unverified email; email_id 77 is the id the Verify-Email step then
        /// uses.
        /// </summary>
        private const string Unverified = "{\"errors\":{\"base\":[{\"code\":3001,\"email_id\":77}]}}";
        /// <summary>
        /// The expected header: "email:password" as UTF-8, Base64-encoded.
        /// </summary>
        private static readonly string AnnBasic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann@example.com:secret"));


        // Sign in with email and password: POST /v2/sessions with Basic auth, then the device; the email is kept, LoginCompletedEvent.
        [Fact]
        public void EmailAndPasswordCreateASessionAndTheDevice()
        {
            Server.Respond("POST", "/v2/sessions", 201, SessionOk)
                  .Respond("POST", "/profiles/5/windows_devices", 201, DeviceOk);
            var login = new LoginWindowViewModel { Email = "ann@example.com" };
            // The email alone isn't enough; the password enables sign-in.
            Assert.False(login.loginCommand.CanExecute(null));
            login.Password = "secret";

            login.loginCommand.Execute(null);

            var session = Server.WaitFor("POST", "/v2/sessions");
            Assert.Equal(AnnBasic, session.Headers["Authorization"]);
            // client_type goes in the JSON body here, not in the query.
            Assert.Contains("\"client_type\":\"WindowsDevice\"", session.Body);
            Server.WaitFor("POST", "/profiles/5/windows_devices");
            Events.WaitFor<LoginCompletedEvent>();
            Assert.Equal(5, UserManager.Instance.Session.Id);
            Assert.Equal("ann@example.com", ProtectedStorageHelper.UserName);
        }

        // 403 + 3001 turns the Login window to the Verify-Email step for the email of the error, kept for the next start.
        [Fact]
        public void UnverifiedEmailOpensTheVerifyStep()
        {
            var login = new LoginWindowViewModel { Email = "ann@example.com", Password = "secret" };
            // the Verify-Email step signs in again: its answer waits until the first one's callback has saved and moved on
            Server.Respond("POST", "/v2/sessions", 403, Unverified, () => Server.Requests.IsEmpty || login.CreateAccountStep == CreateAccountStep.VerifyEmail);

            login.loginCommand.Execute(null);

            // IsNotBusy as well, since the new step's own sign-in must finish before its state is
            // read.
            Wait.Until(() => login.CreateAccountStep == CreateAccountStep.VerifyEmail && login.VerifyEmailAddressViewModel.IsNotBusy);
            Assert.False(login.IsSignInVisible);
            Assert.Equal(77, login.VerifyEmailAddressViewModel.EmailId);
            Assert.Equal("ann@example.com", login.VerifyEmailAddressViewModel.EmailAddress);
            // The step and the password are both stored, so the next start can resume
            // verification.
            Assert.True(ConfigManager.AppSettings.VerifyEmail);
            Assert.Equal("secret", ProtectedStorageHelper.Password);
        }

        // A 401 for an incomplete registration shows the inline error text (no dialog).
        [Fact]
        public void IncompleteRegistrationShowsTheInlineError()
        {
            Server.Respond("POST", "/v2/sessions", 401, "{\"error\":\"registration_incomplete\"}");
            var login = new LoginWindowViewModel { Email = "ann@example.com", Password = "secret" };

            login.loginCommand.Execute(null);

            // LoginError stays "" until the answer comes back.
            Wait.Until(() => login.LoginError != "");
            Assert.Equal(Resources.ResourceManager.GetString("ErrorRegistrationIncomplete"), login.LoginError);
            Assert.True(login.IsNotBusy);
        }

        // Create an account: POST /signups with the form (enabled once all five fields are filled), then the Verify-Email step.
        [Fact]
        public void CreateAccountPostsTheSignUpAndMovesToVerifyEmail()
        {
            Server.Respond("POST", "/signups", 201, "{\"id\":3}");
            // A whitespace-only company name counts as empty, so the form stays disabled.
            var form = new CreateAccountViewModel { FirstName = "Ann", LastName = "Lee", WorkEmail = "ann@example.com", Password = "secret", CompanyName = " " };
            Assert.False(form.CreateAccount.CanExecute(null));
            form.CompanyName = "Acme";

            form.CreateAccount.Execute(null);

            // work_phone goes as an empty string and terms as "1" though neither was typed.
            Assert.Equal("{\"signup\":{\"email\":\"ann@example.com\",\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"company_name\":\"Acme\",\"work_phone\":\"\",\"terms\":\"1\",\"password\":\"secret\"}}",
                Server.WaitFor("POST", "/signups").Body);
            // The step event carries the email and password to the Verify-Email step.
            var step = Events.WaitFor<CreateAccountProcessEvent>();
            Assert.Equal(CreateAccountStep.VerifyEmail, step.CreateAccountStep);
            Assert.Equal("ann@example.com", step.Email);
            Assert.Equal("secret", step.Password);
        }

        // The Verify-Email step signs in with the new account; once that works it moves on to the Invite step.
        [Fact]
        public void VerifiedEmailMovesOnToInvite()
        {
            Server.Respond("POST", "/v2/sessions", 201, SessionOk)
                  .Respond("POST", "/profiles/5/windows_devices", 201, DeviceOk);

            // The constructor alone starts the sign-in; no command is run.
            var verify = new VerifyEmailAddressViewModel("ann@example.com", "secret");

            Assert.Equal(CreateAccountStep.Invite, Events.WaitFor<CreateAccountProcessEvent>().CreateAccountStep);
            Assert.Equal(AnnBasic, Server.WaitFor("POST", "/v2/sessions").Headers["Authorization"]);
            Wait.Until(() => verify.IsNotBusy);
        }

        // While unverified (403 + 3001) the step stays and is kept for the next start; Resend posts the email's verification message.
        [Fact]
        public void UnverifiedEmailStaysAndResendPostsTheVerificationMessage()
        {
            Server.Respond("POST", "/v2/sessions", 403, Unverified)
                  .Respond("POST", "/emails/77/verification_messages", 201, "{}");
            var verify = new VerifyEmailAddressViewModel("ann@example.com", "secret");
            // Wait for the first, rejected sign-in before Resend.
            Wait.Until(() => verify.IsNotBusy);

            verify.ResendEmailCommand.Execute(null);

            Server.WaitFor("POST", "/emails/77/verification_messages");
            Assert.Equal(77, verify.EmailId);
            Assert.True(ConfigManager.AppSettings.VerifyEmail);
            Assert.Equal("ann@example.com", ProtectedStorageHelper.UserName);
            // While unverified no step change is sent.
            Assert.Empty(Events.Sent.OfType<CreateAccountProcessEvent>());
        }

        // Invite colleagues: one POST /invites {profile:{email}} per filled address, sent without the session id.
        [Fact]
        public void InvitesPostOneInvitePerAddressWithoutSessionId()
        {
            UserManager.Instance.Session = new Session { Profile = new Profile { Id = 5, Email = "ann@example.com" } };
            Push.JuggernautUuid = "jug-1";
            var invite = new InviteContactsViewModel();
            Assert.False(invite.InviteContacts.CanExecute(null));
            // Fields 1 and 2 stay empty and are skipped, so exactly two invites go out.
            invite.EmailAddresses[0].EmailAddress = "bob@example.com";
            invite.EmailAddresses[3].EmailAddress = "cy@example.com";

            invite.InviteContacts.Execute(null);

            Wait.Until(() => Server.Requests.Count(r => r.Path == "/invites") == 2);
            var sent = Server.Requests.Where(r => r.Path == "/invites").ToList();
            Assert.Equal(new[] { "{\"profile\":{\"email\":\"bob@example.com\"}}", "{\"profile\":{\"email\":\"cy@example.com\"}}" },
                sent.Select(r => r.Body).OrderBy(b => b));
            Assert.All(sent, r => Assert.Null(r.Headers["X-Session-ID"]));
        }

        // Skip ends the sign-up as a newly signed-up login with nobody invited.
        [Fact]
        public void SkipInviteCompletesTheLogin()
        {
            new InviteContactsViewModel().SkipInvite.Execute(null);

            var done = Events.WaitFor<LoginCompletedEvent>();
            Assert.True(done.IsNewlySignedUp);
            Assert.Null(done.PeopleInvited);
        }

        // SSO: the data of evmevo://sso_session goes to POST /sso_sessions?<data> (App -> UM.SSOLogin), then the session and
        // the device. (SignInWithPingIdentityViewModel only opens a browser, and its dialog and window can't load under Mono.)
        // The session is checked against the stored email, as on a token sign-in: the same user keeps the settings (another
        // user's would reset them and the open conversations and rooms, through their managers).
        [Fact]
        public void SsoSessionDataSignsIn()
        {
            TextConversationManager.SetMock(NoManager<ITextConversationManager>.Instance);
            ChatRoomManager.SetMock(NoManager<IChatRoomManager>.Instance);
            // The stored user matches the email in SessionOk, so the settings are kept:
            // ShouldPopOutVideo stays true.
            ProtectedStorageHelper.UserName = "ann@example.com";
            ConfigManager.AppSettings.ShouldPopOutVideo = true;
            Server.Respond("POST", "/sso_sessions", 201, "{}")
                  .Respond("POST", "/v2/sessions", 201, SessionOk)
                  .Respond("POST", "/profiles/5/windows_devices", 201, DeviceOk);
            Session signedIn = null;

            // The data goes on as the query of POST /sso_sessions.
            UserManager.Instance.SSOLogin("token=abc&domain=acme", s => signedIn = s, e => { });

            var sso = Server.WaitFor("POST", "/sso_sessions");
            Assert.Equal("abc", sso.Query["token"]);
            Assert.Equal("acme", sso.Query["domain"]);
            Wait.Until(() => signedIn != null);
            Assert.Equal(5, signedIn.Id);
            Server.WaitFor("POST", "/profiles/5/windows_devices");
            Assert.True(ConfigManager.AppSettings.ShouldPopOutVideo);
        }

        // SSO data the server rejects (403) is an auth error (App: "Auth error", then shutdown), and no session is created.
        [Fact]
        public void RejectedSsoDataIsAnAuthError()
        {
            Server.Respond("POST", "/sso_sessions", 403, "{}");
            IEvmevoRepositoryError error = null;

            UserManager.Instance.SSOLogin("token=bad", s => { }, e => error = e);

            Wait.Until(() => error != null);
            Assert.True(error.IsAuthError());
            // The 403 stops the flow before any session request.
            Assert.DoesNotContain(Server.Requests, r => r.Path == "/v2/sessions");
        }

        // The proxy credentials typed in ProxySettings are stored protected and reach REST through ProxyHelper
        // (closing the window is WindowManager's: it can't load under Mono).
        [Fact]
        public void ProxyCredentialsReachProxyHelper()
        {
            var proxy = new ProxySettingsViewModel { UserName = "proxy-user" };
            Assert.False(proxy.loginCommand.CanExecute(null));
            proxy.Password = "proxy-pass";

            // The credentials are stored before the window close throws.
            Assert.ThrowsAny<Exception>(() => proxy.loginCommand.Execute(null));

            Assert.True(ProxyHelper.ProxyAuthAvailable());
            Assert.Equal("proxy-user", ProxyHelper.ProxyUserName);
            Assert.Equal("proxy-pass", ProxyHelper.ProxyPassword);
            // The config holds only the protected form, never the plain text.
            Assert.DoesNotContain("proxy-pass", ConfigManager.AppSettings.ProxyPassword);
        }

        // The conference-room gate asks the saved account's password before Quit; its submit waits for a password
        // (VerifyPassword first closes the gate through WindowManager, which can't load under Mono).
        [Fact]
        public void PasswordGateAsksForTheSavedAccountsPassword()
        {
            ProtectedStorageHelper.UserName = "ann@example.com";

            var gate = new PasswordRequiredViewModel(PasswordRequiredTypeEnum.Quit);

            Assert.Equal("ann@example.com", gate.Email);
            Assert.Equal("Quit Evmevo", gate.SubmitButtonContent);
            // Submit stays off until a password is typed.
            Assert.False(gate.SubmitButtonCommand.CanExecute(null));
            gate.Password = "secret";
            Assert.True(gate.SubmitButtonCommand.CanExecute(null));
        }
    }
}
