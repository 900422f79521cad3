/*
 * A vanity name: the requested Name is sent out, and the display name, join URL, meeting and
 * passcode are read back. The static helpers classify an error from the repository. Each returns
 * true only when the error is an unprocessable-entity error that also carries that helper's code
 * under the "display_vanity_name" key, so a caller can test them in turn to choose which message
 * to show.
 */
using System.Linq;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using RenveDex.Models.Repositories;

namespace RenveDex.Models
{
    [ResourceInfo("/vanity_names", RemoteType = "vanity_name")]
    public class VanityName : EvmevoModel
    {
        // Special errors from server
        internal const int ErrorCode_TooShort = 9101;
        internal const int ErrorCode_InvalidSyntax = 9102;
        internal const int ErrorCode_AlreadyTaken = 9103;
        internal const int ErrorCode_ConferenceBridgeDisabled = 9104;

        public static bool IsVanityNameTooShortError(IEvmevoRepositoryError error)
        {
            // The && short-circuits, so an error of any other kind returns false without its codes
            // being examined.
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(ErrorCode_TooShort, "display_vanity_name");
        }

        public static bool IsVanityNameInvalidSyntaxError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(ErrorCode_InvalidSyntax, "display_vanity_name");
        }

        public static bool IsVanityNameTakenEror(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(ErrorCode_AlreadyTaken, "display_vanity_name");
        }

        public static bool IsVanityNameConferenceBridgeDisabledError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(ErrorCode_ConferenceBridgeDisabled, "display_vanity_name");
        }

        [DeserializeFrom("display_vanity_name")]
        public string DisplayVanityName { get; set; }

        [SerializeTo("name")]
        public string Name { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string MeetingJoinUrl { get; set; }

        [DeserializeFrom("meeting")]
        public Meeting Meeting { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }
    }
}
