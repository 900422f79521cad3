/*
 * Wrapper whose PaywallSettings is read from the paywall_settings key.
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class ProfileSettingsUpdate : EvmevoModel
    {
        [DeserializeFrom("paywall_settings")]
        public PaywallSettings PaywallSettings { get; set; }
    }
}
