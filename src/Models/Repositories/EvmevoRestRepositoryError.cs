/*
 * Carries the code and message of a failed REST call and answers questions about them. Negative
 * codes are matched by IsNetworkIssue (-1), IsTimeout (-2) and AreCredentialsMissing (-401);
 * positive ones are compared with HTTP statuses 403 and 422. The detailed checks parse Message as
 * JSON of the form errors, then key, then an array of objects with a code. ShowGeneralError turns
 * the code into a user dialog or a log entry.
 */
using RestSharp;
using LitJson;
using System.Net;
using RenveDex.Managers;
using RenveDex.Helpers;

namespace RenveDex.Models.Repositories
{
    /// <summary>
    /// Instances are built by EvmevoRestRepository from the error code and message that Execute
    /// reports.
    /// </summary>
    public class EvmevoRestRepositoryError : IEvmevoRepositoryError
    {
        /// <summary>
        /// You are not creating a Session before creating any of your REST requests.
        /// </summary>
        public const int CREDENTIALS_MISSING = -401;

        /// <summary>
        /// Http status code for whether the request succeeds.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Raw error text; it is parsed as JSON only by the key lookups below.
        /// </summary>
        public string Message { get; set; }

        public bool IsAuthError()
        {
            // HttpStatusCode.Forbidden is 403; a 401 does not count here.
            return (int)HttpStatusCode.Forbidden == Code;
        }

        public bool IsNetworkIssue()
        {
            return Code == -1;
        }

        public bool IsTimeout()
        {
            return Code == -2;
        }

        public bool IsUnprocessableEntityError()
        {
            // 422 is Unprocessable Entity, the status every detailed predicate below requires.
            return 422 == Code;
        }

        public bool AreCredentialsMissing()
        {
            return CREDENTIALS_MISSING == Code;
        }

        /// <summary>
        /// Example: with Message {"errors":{"permissions":[{"code":8001}]}},
        /// HasErrorCodeForKey(8001, "permissions") returns true and (8002, "permissions") returns
        /// false. Missing keys or a non-array value give false. A Message that is not valid JSON
        /// makes JsonMapper.ToObject throw, and that exception is not caught here.
        /// </summary>
        public bool HasErrorCodeForKey(int err, string key)
        {
            JsonData jsonErrors = JsonMapper.ToObject(Message);
            if (jsonErrors.Keys.Contains("errors") &&
                jsonErrors["errors"].Keys.Contains(key) &&
                jsonErrors["errors"][key].IsArray)
            {
                foreach (JsonData jd in jsonErrors["errors"][key])
                {
                    if (jd.Keys.Contains("code") && (int)jd["code"] == err)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// retrieve white list token from error message.
        /// </summary>
        /// <returns></returns>
        public string GetWhitelistTokenFromError()
        {
            // Scans errors.base in order and returns the first client_whitelist_token found; a
            // JSON null value or no match yields an empty string.
            string keyBase = "base";
            string keyWhitelistToken = "client_whitelist_token";
            JsonData jsonErrors = JsonMapper.ToObject(Message);
            if (jsonErrors.Keys.Contains("errors") &&
                jsonErrors["errors"].Keys.Contains(keyBase))
            {
                foreach (JsonData jd in jsonErrors["errors"][keyBase])
                {
                    if (jd.Keys.Contains(keyWhitelistToken))
                    {
                        return jd[keyWhitelistToken] == null ? string.Empty : (string)jd[keyWhitelistToken];
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Called for all repository errors. Provides an error dialog if the error condition
        /// applies just to this REST request.
        /// </summary>
        public void ShowGeneralError(bool isUserAction = true)
        {
            // Nothing is shown unless a user is logged in. Branches are tried in order: 422 gives
            // the internal error dialog, 403 the authorization dialog, -2 the timeout dialog, and
            // -1 nothing at all. Any other code, CREDENTIALS_MISSING included, shows the busy
            // dialog for user actions and is only logged when isUserAction is false. Any exception
            // from the dialogs or logging is swallowed.
            try
            {
                if (UserManager.Instance.GetUser() != null)
                {
                    if (this.IsUnprocessableEntityError())
                    {
                        DialogHelper.Instance.ShowDialogEx(null,
                            "Internal Error Detected",
                            string.Format("An internal error (Error {0}) was detected and reported to Evmevo. Thank you for your assistance in finding this error.", Code), null, new [] { "OK" }, System.Drawing.SystemIcons.Error);
                    }
                    else if (this.IsAuthError())
                    {
                        DialogHelper.Instance.ShowDialogEx(null,
                            string.Format("HTTP Error ({0})", Code),
                                "You are not authorized to do this.",
                            null, new[] { "OK" }, System.Drawing.SystemIcons.Error);
                    }
                    else if (this.IsTimeout())
                    {
                        DialogHelper.Instance.ShowDialogEx(null,
                            string.Format("Unable to Perform Operation", Code),
                                "Unable to perform the requested operation.\nCommunication with the Evmevo services took too long.",
                                null, new[] { "OK" }, System.Drawing.SystemIcons.Error);
                    }
                    else if (!this.IsNetworkIssue())
                    {
                        if (isUserAction)
                        {
                            DialogHelper.Instance.ShowDialogEx(null,
                                "Server Busy",
                                    "The Evmevo server was busy handling other server requests. Please retry the operation you were performing.",
                                    null, new[] { "OK" }, System.Drawing.SystemIcons.Error);
                        }
                        else
                        {
                            LogManager.Instance.LogError(string.Format("Something Unexpected Happened, error code: {0}, error message: {1}", this.Code, this.Message));
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Each of these predicates checks for 422 first, and &amp;&amp; short-circuits, so Message
        /// is parsed as JSON only for that status.
        /// </summary>
        public bool IsRolePermissionDisabled()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(8001, "permissions");
        }

        public bool IsRecipientRolePermissionDisabled()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(8002, "permissions");
        }

        public bool IsAttachmentPermissionDisabled()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(8003, "permissions");
        }

        public bool IsRoomTooBigForAllMention()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(7001, "chat_room_mentions");
        }

        public bool IsRoomTooBigForPresentMention()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(7002, "chat_room_mentions");
        }

        public bool IsLimitedLoginDevices()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(3006, "base");
        }

        public bool IsPaywallDisabledError()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(10001, "attendees");
        }

        public bool IsPaywallDisabledForHostError()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(10002, "attendees");
        }
        
    }
}
