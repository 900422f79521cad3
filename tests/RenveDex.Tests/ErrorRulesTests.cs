/*
 * Checks how the client sorts repository errors: each rule in the Rules table is a predicate over
 * an IEvmevoRepositoryError. The rules are fed either hand-built EvmevoRestRepositoryError values
 * or errors produced by a real sign-in against the test server. The Error helper builds a body of
 * the form errors, then key, then an array of code objects, so one theory can vary status, key and
 * code one at a time. The last two tests go through LoginHelper.TryLogin, first against a stubbed
 * 422 response, then against a port with no listener. They show that HTTP and network failures
 * arrive carrying the codes the rules read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using Xunit;

namespace RenveDex.Tests
{
    public class ErrorRulesTests : AppTest
    {
        /// <summary>
        /// Maps the rule names used in InlineData to their predicates, so one theory can drive
        /// static helpers and extension methods alike. Entries without a class prefix cast to
        /// EvmevoRestRepositoryError, so they throw InvalidCastException on any other error type.
        /// Keys must match the InlineData strings exactly, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Func<IEvmevoRepositoryError, bool>> Rules = new Dictionary<string, Func<IEvmevoRepositoryError, bool>>
        {
            { "Session.IsEmailNeedsVerificationError", Session.IsEmailNeedsVerificationError },
            { "Session.IsAccountNotRegisteredError", Session.IsAccountNotRegisteredError },
            { "Session.IsAccountDeactiviatedError", Session.IsAccountDeactiviatedError },
            { "Session.IsAccountSuspendedError", Session.IsAccountSuspendedError },
            { "Session.IsLimitedLoginDevices", Session.IsLimitedLoginDevices },
            { "IsLimitedLoginDevices", e => ((EvmevoRestRepositoryError)e).IsLimitedLoginDevices() },
            { "SignUp.IsEmailTakenError", SignUp.IsEmailTakenError },
            { "AnonymousSession.IsMeetingPINLockedError", AnonymousSession.IsMeetingPINLockedError },
            { "Meeting.IsMeetingNotStartedError", Meeting.IsMeetingNotStartedError },
            { "Meeting.IsMeetingLockedByOrganizerError", Meeting.IsMeetingLockedByOrganizerError },
            { "Meeting.IsMeetingPINAnotherAttendeesError", Meeting.IsMeetingPINAnotherAttendeesError },
            { "IsRoomTooBigForAllMention", e => ((EvmevoRestRepositoryError)e).IsRoomTooBigForAllMention() },
            { "IsRoomTooBigForPresentMention", e => ((EvmevoRestRepositoryError)e).IsRoomTooBigForPresentMention() },
            { "IsRolePermissionDisabled", e => ((EvmevoRestRepositoryError)e).IsRolePermissionDisabled() },
            { "IsRecipientRolePermissionDisabled", e => ((EvmevoRestRepositoryError)e).IsRecipientRolePermissionDisabled() },
            { "IsAttachmentPermissionDisabled", e => ((EvmevoRestRepositoryError)e).IsAttachmentPermissionDisabled() },
            { "VanityName.IsVanityNameTooShortError", VanityName.IsVanityNameTooShortError },
            { "VanityName.IsVanityNameInvalidSyntaxError", VanityName.IsVanityNameInvalidSyntaxError },
            { "VanityName.IsVanityNameTakenEror", VanityName.IsVanityNameTakenEror },
            { "VanityName.IsVanityNameConferenceBridgeDisabledError", VanityName.IsVanityNameConferenceBridgeDisabledError },
            { "IsPaywallDisabledError", e => ((EvmevoRestRepositoryError)e).IsPaywallDisabledError() },
            { "IsPaywallDisabledForHostError", e => ((EvmevoRestRepositoryError)e).IsPaywallDisabledForHostError() },
        };

        /// <summary>
        /// Code carries the HTTP status and Message a JSON body with one entry under key; for
        /// example Error(422, "base", 3006) gives Message {"errors":{"base":[{"code":3006}]}}. The
        /// key is inserted without escaping, so it must not contain quotes.
        /// </summary>
        private static EvmevoRestRepositoryError Error(int status, string key, int code)
        {
            return new EvmevoRestRepositoryError { Code = status, Message = "{\"errors\":{\"" + key + "\":[{\"code\":" + code + "}]}}" };
        }

        // Rule: the codes the client tells apart: -1 network, -2 timeout, -401 credentials missing (client-made), 403 auth, 422 unprocessable.
        [Theory]
        [InlineData(-1, "network")]
        [InlineData(-2, "timeout")]
        [InlineData(-401, "missing")]
        [InlineData(403, "auth")]
        [InlineData(422, "unprocessable")]
        [InlineData(401, "")]
        [InlineData(500, "")]
        public void CodeNamesItsKindOfError(int code, string kind)
        {
            // Only Code is set: the five kinds are told apart by status alone, with no body to
            // read.
            var error = new EvmevoRestRepositoryError { Code = code };

            // Each row asserts all five predicates, so a code must match its own kind and none of
            // the others. The 401 and 500 rows expect every predicate to be false, which separates
            // the real 401 status from the client-made -401.
            Assert.Equal(kind == "network", error.IsNetworkIssue());
            Assert.Equal(kind == "timeout", error.IsTimeout());
            Assert.Equal(kind == "missing", error.AreCredentialsMissing());
            Assert.Equal(kind == "auth", error.IsAuthError());
            Assert.Equal(kind == "unprocessable", error.IsUnprocessableEntityError());
        }

        // Rule: HasErrorCodeForKey finds the code in any entry of the key's array under "errors", and nowhere else.
        [Theory]
        [InlineData("{\"errors\":{\"base\":[{\"code\":1},{\"code\":3006}]}}", true)]
        [InlineData("{\"errors\":{\"base\":{\"code\":3006}}}", false)]
        [InlineData("{\"errors\":{\"base\":[{\"message\":\"3006\"}]}}", false)]
        [InlineData("{\"errors\":{\"attendees\":[{\"code\":3006}]}}", false)]
        [InlineData("{\"base\":[{\"code\":3006}]}", false)]
        public void CodeIsFoundOnlyInItsKeysArray(string body, bool found)
        {
            // The rows, in order, are: a match in the second array entry, a bare object instead of
            // an array, the code in another field, the code under another key, and an array not
            // nested in errors. Only the first is found.
            Assert.Equal(found, new EvmevoRestRepositoryError { Code = 422, Message = body }.HasErrorCodeForKey(3006, "base"));
        }

        // Rule: each server error code holds only under its own key and with its own HTTP status.
        [Theory]
        [InlineData("Session.IsEmailNeedsVerificationError", 403, "base", 3001)]
        [InlineData("Session.IsAccountNotRegisteredError", 403, "base", 3002)]
        [InlineData("Session.IsAccountDeactiviatedError", 403, "base", 3003)]
        [InlineData("Session.IsAccountSuspendedError", 403, "base", 3004)]
        [InlineData("Session.IsLimitedLoginDevices", 422, "base", 3006)]
        [InlineData("IsLimitedLoginDevices", 422, "base", 3006)]
        [InlineData("SignUp.IsEmailTakenError", 422, "emails.address", 1001)]
        [InlineData("AnonymousSession.IsMeetingPINLockedError", 422, "meeting", 4001)]
        [InlineData("Meeting.IsMeetingNotStartedError", 422, "meeting", 6001)]
        [InlineData("Meeting.IsMeetingLockedByOrganizerError", 422, "meeting", 6002)]
        [InlineData("Meeting.IsMeetingPINAnotherAttendeesError", 422, "pin", 6003)]
        [InlineData("IsRoomTooBigForAllMention", 422, "chat_room_mentions", 7001)]
        [InlineData("IsRoomTooBigForPresentMention", 422, "chat_room_mentions", 7002)]
        [InlineData("IsRolePermissionDisabled", 422, "permissions", 8001)]
        [InlineData("IsRecipientRolePermissionDisabled", 422, "permissions", 8002)]
        [InlineData("IsAttachmentPermissionDisabled", 422, "permissions", 8003)]
        [InlineData("VanityName.IsVanityNameTooShortError", 422, "display_vanity_name", 9101)]
        [InlineData("VanityName.IsVanityNameInvalidSyntaxError", 422, "display_vanity_name", 9102)]
        [InlineData("VanityName.IsVanityNameTakenEror", 422, "display_vanity_name", 9103)]
        [InlineData("VanityName.IsVanityNameConferenceBridgeDisabledError", 422, "display_vanity_name", 9104)]
        [InlineData("IsPaywallDisabledError", 422, "attendees", 10001)]
        [InlineData("IsPaywallDisabledForHostError", 422, "attendees", 10002)]
        public void ErrorCodeHoldsUnderItsKeyAndStatus(string rule, int status, string key, int code)
        {
            // Throws KeyNotFoundException if the row's rule name has no entry in Rules.
            var isError = Rules[rule];

            Assert.True(isError(Error(status, key, code)));
            // Swaps the status between 403 and 422: a 422 rule is retried with 403 and a 403 rule
            // with 422, and each must then fail.
            Assert.False(isError(Error(status == 403 ? 422 : 403, key, code)));
            // The same code under a key that no rule uses must fail, so the key is part of every
            // match.
            Assert.False(isError(Error(status, "other", code)));
            // A neighbouring code must fail, for example 3007 for the 3006 rows, so each rule
            // matches a single code.
            Assert.False(isError(Error(status, key, code + 1)));
        }

        // Rule: a 403 + 3001 body names the email to verify (Session.EmailIdToVerify), a 3006 body the device's whitelist token.
        [Theory]
        [InlineData("{\"errors\":{\"base\":[{\"code\":3001,\"email_id\":77},{\"code\":3006,\"client_whitelist_token\":\"wl-1\"}]}}", 77L, "wl-1")]
        [InlineData("{\"errors\":{\"base\":[{\"code\":3006,\"client_whitelist_token\":null}]}}", null, "")]
        [InlineData("{\"errors\":{\"base\":[{\"code\":3001}]}}", null, "")]
        public void ErrorBodyNamesTheEmailAndTheWhitelistToken(string body, long? emailId, string whitelistToken)
        {
            // Every row uses status 403; the whitelist token is still read from the 3006 entry
            // whatever its status.
            var error = new EvmevoRestRepositoryError { Code = 403, Message = body };

            // The second and third rows show that a missing email_id gives null, and that a null
            // or absent client_whitelist_token gives an empty string rather than null.
            Assert.Equal(emailId, Session.EmailIdToVerify(error));
            Assert.Equal(whitelistToken, error.GetWhitelistTokenFromError());
        }

        // Rule: an HTTP error reaches the rules with its status and body (here 422 + 3006 for a sign-in).
        [Fact]
        public void ServerErrorReachesTheRulesWithStatusAndBody()
        {
            // The body is compared verbatim below, so the error's Message must carry the raw
            // response text unchanged.
            const string body = "{\"errors\":{\"base\":[{\"code\":3006,\"client_whitelist_token\":\"wl-1\"}]}}";
            Server.Respond("POST", "/v2/sessions", 422, body);
            IEvmevoRepositoryError error = null;

            // The success callback does nothing. Only the error callback sets error, and
            // Wait.Until polls for it because the callback may run asynchronously.
            LoginHelper.TryLogin("ann@example.com", "secret", () => { }, e => error = e);

            Wait.Until(() => error != null);
            Assert.Equal(422, error.Code);
            Assert.Equal(body, error.Message);
            Assert.True(Session.IsLimitedLoginDevices(error));
        }

        // Rule: a server that can't be reached gives the client code -1 (IsNetworkIssue), not an HTTP status.
        [Fact]
        public void UnreachableServerIsANetworkIssue()
        {
            // Port 0 lets the operating system pick a free loopback port. The listener is started
            // only to learn that port and is stopped right after, so the URL points at a port with
            // nothing listening and the connection is refused.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            // The cast is needed because LocalEndpoint is typed as EndPoint; relay_url is the
            // setting these tests point the REST base at.
            ConfigManager.AppSettings["relay_url"] = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            IEvmevoRepositoryError error = null;

            LoginHelper.TryLogin("ann@example.com", "secret", () => { }, e => error = e);

            Wait.Until(() => error != null);
            // No response arrives, so there is no HTTP status to report and the client sets its
            // own code -1.
            Assert.Equal(-1, error.Code);
            Assert.True(((EvmevoRestRepositoryError)error).IsNetworkIssue());
        }
    }
}
