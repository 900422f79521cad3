/*
 * Paywall flags read from the server's disable_* keys. Each flag carries only a DeserializeFrom
 * mapping, and ProfileSettingsUpdate holds one instance.
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class PaywallSettings : EvmevoModel
    {
        [DeserializeFrom("disable_install_plugin")]
        public bool DisableInstallPlugin { get; set; }

        [DeserializeFrom("disable_schedule_meeting")]
        public bool DisableScheduleMeeting { get; set; }

        [DeserializeFrom("disable_vanity_url")]
        public bool DisableVanityUrl { get; set; }
    }
}
