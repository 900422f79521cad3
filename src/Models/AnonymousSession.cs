/*
 * Describes an anonymous session resource: the passcode and full name are sent, and the server
 * returns the principal, the meeting and the connection details for the Juggernaut channel.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/anonymous_sessions", RemoteType = "anonymous_session")]
    public class AnonymousSession : EvmevoModel
    {
        [DeserializeFrom("principal")]
        public Profile Principal { get; set; }

        [DeserializeFrom("meeting")]
        public Meeting Meeting { get; set; }

        [SerializeTo("passcode")]
        public string Passcode { get; set; }

        [SerializeTo("full_name")]
        public string FullName { get; set; }

        [DeserializeFrom("juggernaut_host")]
        public string JuggernautHost { get; set; }

        [DeserializeFrom("juggernaut_port")]
        public int JuggernautPort { get; set; }

        [DeserializeFrom("juggernaut_secure")]
        public bool IsJuggernautSecure { get; set; }

        [DeserializeFrom("juggernaut_uri")]
        public string JuggernautUri { get; set; }

        [DeserializeFrom("juggernaut_session_uuid")]
        public string JuggernautSessionUuid { get; set; }

        /// <summary>
        /// True only for an unprocessable-entity error that also carries code 4001 under the
        /// meeting key; every other error gives false.
        /// </summary>
        public static bool IsMeetingPINLockedError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() 
                && error.HasErrorCodeForKey(4001, "meeting");
        }
    }
}
