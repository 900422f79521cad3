using System;
using System.Text;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using Xunit;

namespace RenveDex.Tests
{
    public class SignInTests : AppTest
    {
        // Job 8: sign in with email and password: POST /v2/sessions with Basic auth, then the device.
        [Fact]
        public void EmailAndPasswordCreateASessionAndTheDevice()
        {
            Server.Respond("POST", "/v2/sessions", 201, "{\"id\":5,\"email\":\"ann@example.com\"}")
                  .Respond("POST", "/profiles/5/windows_devices", 201, "{\"id\":9,\"device_token\":\"dt\"}");
            bool signedIn = false;
            IEvmevoRepositoryError error = null;

            LoginHelper.TryLogin("ann@example.com", "secret", () => signedIn = true, e => error = e);

            var session = Server.WaitFor("POST", "/v2/sessions");
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann@example.com:secret")), session.Headers["Authorization"]);
            Assert.Contains("\"client_type\":\"WindowsDevice\"", session.Body);
            Server.WaitFor("POST", "/profiles/5/windows_devices");
            Wait.Until(() => signedIn || error != null);
            Assert.Null(error);
            Assert.Equal(5, UserManager.Instance.Session.Id);
        }
    }
}
