/*
 * Session model for the sessions resource. The response root fills Profile, and reachability
 * settings and a presence channel are read from named keys, while the client id and a fixed client
 * type are sent. Static helpers classify repository errors by their kind and by a numeric code
 * under the "base" key, and they extract the email id awaiting verification.
 */
using System;
using System.Linq;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
namespace RenveDex.Models
{
    [ResourceInfo("/v2/sessions")]
    public class Session : EvmevoModel
    {
        private const string clientType = "WindowsDevice";
        [DeserializeFrom("/")]
        public Profile Profile { get; set; }
        [SerializeTo("client_static_id")]
        public string ClientStaticID { get; set; }
        /// <summary>
        /// Get-only and constant, so every session request reports the same client type.
        /// </summary>
        [SerializeTo("client_type")]
        public string ClientType
        {
            get
            {
                return clientType;
            }
        }
        [DeserializeFrom("reachability_config")]
        public ReachabilityConfig ReachabilityConfig { get; set; }
        [DeserializeFrom("presence_channel")]
        public string PresenceChannel { get; set; }

        public static bool IsEmailNeedsVerificationError(IEvmevoRepositoryError error)
        {
            return error.IsAuthError() && error.HasErrorCodeForKey(3001, "base");
        }
        public static bool IsAccountNotRegisteredError(IEvmevoRepositoryError error)
        {
            return error.IsAuthError() && error.HasErrorCodeForKey(3002, "base");
        }

        public static bool IsAccountDeactiviatedError(IEvmevoRepositoryError error)
        {
            return error.IsAuthError() && error.HasErrorCodeForKey(3003, "base");
        }
        public static bool IsAccountSuspendedError(IEvmevoRepositoryError error)
        {
            return error.IsAuthError() && error.HasErrorCodeForKey(3004, "base");
        }

        /// <summary>
        /// Unlike the account checks above, this one requires an unprocessable-entity error rather
        /// than an auth error.
        /// </summary>
        public static bool IsLimitedLoginDevices(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(3006, "base");
        }

        /// <summary>
        /// Parses the error message as JSON and returns the first email_id found among the
        /// errors.base entries. It returns null when that path is absent, when it is not an array,
        /// or when no entry has the key.
        /// </summary>
        public static long? EmailIdToVerify(IEvmevoRepositoryError error)
        {
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(error.Message);
            if(jd.Keys.Contains("errors")
                && jd["errors"].Keys.Contains("base")
                && jd["errors"]["base"].IsArray)
            {
                foreach(LitJson.JsonData d in jd["errors"]["base"])
                {
                    if(d.Keys.Contains("email_id"))
                    {
                        return (Int64)(int)d["email_id"];
                    }
                }
            }
            return null;
        }
    }
}
