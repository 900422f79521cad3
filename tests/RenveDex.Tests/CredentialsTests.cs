using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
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
    public class CredentialsTests : AppTest
    {

        // Rule: ProtectedStorageHelper keeps each secret protected in its setting, reads it back, and keeps an empty value empty.
        [Theory]
        [InlineData("UserName", "UserName")]
        [InlineData("Password", "ProtectedPassword")]
        [InlineData("AuthToken", "ProtectedAuthToken")]
        [InlineData("ActiveConversations", "ProtectedActiveConversations")]
        [InlineData("ProxyUserName", "ProxyUserName")]
        [InlineData("ProxyPassword", "ProxyPassword")]
        public void SecretIsStoredProtectedAndReadsBack(string secretName, string settingName)
        {
            // The secrets are static properties, so SetValue and GetValue take a null target.
            var secret = typeof(ProtectedStorageHelper).GetProperty(secretName);

            secret.SetValue(null, "s3cret value");

            var stored = (string)ConfigManager.AppSettings[settingName];
            // All the test can see of protection: the stored text is non-empty and doesn't hold
            // the plain value. Message shows the stored text on failure.
            Assert.True(stored.Length > 0 && !stored.Contains("s3cret"), stored);
            Assert.Equal("s3cret value", secret.GetValue(null));
            // An empty secret is stored as an empty setting, not protected, and reads back as
            // empty.
            secret.SetValue(null, "");
            Assert.Equal("", ConfigManager.AppSettings[settingName]);
            Assert.Equal("", secret.GetValue(null));
        }

        // Rule: a protected setting that can't be unprotected (edited, or another user's) reads as empty: no token is used.
        [Theory]
        [InlineData("not base64!")]
        [InlineData("AAECAwQFBgcICQoLDA0ODw==")]
        public void CorruptProtectedValueReadsAsEmpty(string stored)
        {
            ConfigManager.AppSettings.ProtectedAuthToken = stored;

            Assert.Equal("", ProtectedStorageHelper.AuthToken);
            // The empty token leaves the credentials invalid, so no sign-in is tried with it.
            Assert.False(CredentialsManager.Instance.GetCredentials().AreValid);
        }

        // Rule: CredentialsManager saves the token protected and gives it back; ResetCredentials forgets it;
        // ClearPassword (after a failed auto-login) drops it too.
        [Fact]
        public void TokenIsSavedResetAndCleared()
        {
            var credentials = CredentialsManager.Instance;

            credentials.SaveCredentials(new Credentials { Token = "tok-1" });
            Assert.DoesNotContain("tok-1", ConfigManager.AppSettings.ProtectedAuthToken);
            Assert.Equal("tok-1", credentials.GetCredentials().Token);
            credentials.ResetCredentials();
            Assert.False(credentials.GetCredentials().AreValid);

            credentials.SaveCredentials(new Credentials { Token = "tok-2" });
            // ClearPassword drops the saved token as well, so credentials are no longer valid.
            credentials.ClearPassword();
            Assert.False(credentials.GetCredentials().AreValid);
        }

        // Verify-Email at the next start: the auto-login fails with 403 + 3001; App clears the password (ClearPassword) and
        // reopens the Verify-Email step only while the email and password that the step kept are still there.
        [Fact]
        public void UnverifiedAutoLoginKeepsWhatTheVerifyStepReopensWith()
        {
            Server.Respond("POST", "/v2/sessions", 403, "{\"errors\":{\"base\":[{\"code\":3001,\"email_id\":77}]}}");
            // Creating the step stores the email and password and sets VerifyEmail; these must
            // survive the failed auto-login below.
            var verify = new VerifyEmailAddressViewModel("ann@example.com", "secret");
            Wait.Until(() => verify.IsNotBusy);
            IEvmevoRepositoryError failed = null;

            // App.OnStartup's auto-login and the first step of its error branch
            LoginHelper.TryLogin(null, () => { }, e => { CredentialsManager.Instance.ClearPassword(); failed = e; });

            Wait.Until(() => failed != null);
            Assert.True(Session.IsEmailNeedsVerificationError(failed));
            Assert.True(ConfigManager.AppSettings.VerifyEmail);
            Assert.Equal("ann@example.com", ProtectedStorageHelper.UserName);
            Assert.Equal("secret", ProtectedStorageHelper.Password);
        }

        // Rule: LoginHelper.TryLogin(credentials) uses the credentials given before the saved token (cookie _relay_session).
        [Fact]
        public void GivenCredentialsWinOverTheSavedToken()
        {
            CredentialsManager.Instance.SaveCredentials(new Credentials { Token = "saved-token" });

            LoginHelper.TryLogin(new Credentials { Token = "given-token" }, () => { }, e => { });

            var session = Server.WaitFor("POST", "/v2/sessions");
            // A token goes as the _relay_session cookie and never as an Authorization header.
            Assert.Equal("_relay_session=given-token", session.Headers["Cookie"]);
            Assert.Null(session.Headers["Authorization"]);
        }

        // Rule: without a token, LoginHelper.TryLogin(credentials) falls back to the saved email and password (Basic auth).
        [Fact]
        public void SavedEmailAndPasswordAreTheFallback()
        {
            CredentialsManager.Instance.ResetCredentials();
            ProtectedStorageHelper.UserName = "ann@example.com";
            ProtectedStorageHelper.Password = "secret";

            LoginHelper.TryLogin(null, () => { }, e => { });

            // Basic auth: base64 of "email:password" in UTF-8.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann@example.com:secret")),
                Server.WaitFor("POST", "/v2/sessions").Headers["Authorization"]);
        }

        // Rule: with nothing to sign in with, both TryLogin forms fail at once with -401 (credentials missing) and send nothing.
        [Fact]
        public void MissingCredentialsFailWithoutARequest()
        {
            CredentialsManager.Instance.ResetCredentials();
            ProtectedStorageHelper.UserName = "ann@example.com";
            // An empty password counts as missing even with a user name saved.
            ProtectedStorageHelper.Password = "";
            var errors = new List<IEvmevoRepositoryError>();

            LoginHelper.TryLogin(null, () => { }, errors.Add);
            LoginHelper.TryLogin("ann@example.com", "", () => { }, errors.Add);

            // The count is checked without waiting: both failures are reported before TryLogin
            // returns.
            Assert.Equal(2, errors.Count);
            Assert.All(errors, e => Assert.True(e.AreCredentialsMissing()));
            Assert.Empty(Server.Requests);
        }
    }
}
