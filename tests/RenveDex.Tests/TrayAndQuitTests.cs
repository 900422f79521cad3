using System.Linq;
using System.Threading;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    // Under Mono: TrayIconViewModel loads, but ShowMainWindow, Signout and LaunchAboutCommand run
    // methods that name WindowManager, and LogoutHelper asks through DialogHelper: neither compiles
    // without WPF. LaunchHelpCommand would start a browser. The notifications in a meeting can't run at all: the roster and
    // meeting-chat notification view models derive from BaseNotificationViewModel (a Popup field), and
    // WindowManager raises them. UserManager.Logout's cleanup stops at TextConversationManager and
    // ChatRoomManager (their view-model lists name WPF types), after the session is cleared locally,
    // so its ok callback is not observed here.
    public class TrayAndQuitTests : AppTest
    {
        // The tray icon's view model reports the session lock and unlock for the device.
        [Theory]
        [InlineData(true, "/profiles/5/windows_devices/9/locked")]
        [InlineData(false, "/profiles/5/windows_devices/9/available")]
        public void TrayReportsLockAndUnlock(bool locked, string path)
        {
            // Answers both the locked and the available post with 201, and is set before SignIn,
            // so either case of the theory gets a reply.
            Server.Respond("POST", "/profiles/5/windows_devices/9/*", 201, "{}");
            SignIn();
            // The view model is only constructed. The lock event sent next is what it has to
            // report.
            new TrayIconViewModel();

            Events.Send(new SystemLockedEvent { Locked = locked });

            Server.WaitFor("POST", path);
            // an answer the device did not get would be retried (after the test, past the reset settings)
            Thread.Sleep(200);
            // Exactly one post. A retried post after the sleep would show up here as a second
            // request.
            Assert.Single(Server.Requests, r => r.Path == path);
        }

        // Sign out disables the device, deletes the session and clears the credentials and the local session.
        [Fact]
        public void SignOutDisablesTheDeviceAndDeletesTheSession()
        {
            Server.Respond("POST", "/profiles/5/windows_devices/9/*", 201, "{}");
            SignIn();
            // Saved so that the check below proves Logout makes them invalid.
            CredentialsManager.Instance.SaveCredentials(new Credentials { Token = "tok" });
            Server.Respond("PUT", "/profiles/5/windows_devices/9", 200, "{\"id\":9}")
                  .Respond("DELETE", "/v2/sessions/5", 200, "{}");

            UserManager.Instance.Logout(() => { }, e => { });

            Assert.False(CredentialsManager.Instance.GetCredentials().AreValid);
            // Capabilities come from the same helper, so the expected body doesn't fix their
            // value; "dt" and id 9 are the device from SignIn.
            Assert.Equal("{\"windows_device\":{\"enabled\":false,\"device_token\":\"dt\",\"capabilities\":" + SystemHelper.Instance.GetClientCapabilities() + "}}",
                         Server.WaitFor("PUT", "/profiles/5/windows_devices/9").Body);
            Server.WaitFor("DELETE", "/v2/sessions/5");
            // The local session is cleared asynchronously, so this waits instead of asserting at
            // once.
            Wait.Until(() => UserManager.Instance.GetUser() == null);
        }

        // Rule: a failed device update still clears the local session but leaves the server
        // session alone; a failed session delete is reported and keeps the user signed in.
        [Theory]
        [InlineData(403, 200, false, false)]
        [InlineData(200, 500, true, true)]
        public void SignOutErrors(int deviceStatus, int sessionStatus, bool deleteSent, bool stillSignedIn)
        {
            Server.Respond("POST", "/profiles/5/windows_devices/9/*", 201, "{}");
            SignIn();
            Server.Respond("PUT", "/profiles/5/windows_devices/9", deviceStatus, "{\"id\":9}")
                  .Respond("DELETE", "/v2/sessions/5", sessionStatus, "{}");
            IEvmevoRepositoryError error = null;

            UserManager.Instance.Logout(() => { }, e => error = e);

            if (stillSignedIn)
            {
                // The error callback arrives asynchronously.
                Wait.Until(() => error != null);
                Assert.Equal(sessionStatus, error.Code);
                Assert.NotNull(UserManager.Instance.GetUser());
            }
            else
            {
                Wait.Until(() => UserManager.Instance.GetUser() == null);
            }
            // With a 403 on the device update, no DELETE is ever sent.
            Assert.Equal(deleteSent, Server.Requests.Any(r => r.Method == "DELETE"));
        }

        // Quit in the tray menu asks the app to shut down.
        [Fact]
        public void QuitSendsShutdown()
        {
            // Needs no SignIn: quitting doesn't depend on a session.
            new TrayIconViewModel().QuitClicked.Execute(null);

            Events.WaitFor<ShutdownAppEvent>();
        }
    }
}
