/*
 * Holds per-profile settings read from and written to the profile settings resource. Its URL
 * combines the profile's id with this device's static id and a fixed client type in the query
 * string. Settings are read from the nested settings object but written as flat fields. The static
 * id and client type are only sent, while the whitelist token, features, manual availability and
 * privacy mask are only read.
 */
using System.Collections.Generic;
using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/profile_settings/{profile_id}?client_static_id={ClientStaticID}&client_type={ClientType}",
        URLParameterBindings = new[] { "profile_id", "Profile.Id", "ClientStaticID", "ClientStaticID", "ClientType", "ClientType" },
        RemoteType = "settings")]
    public class ProfileSettings : EvmevoModel
    {
        const string clientType = "WindowsDevice";

        // Both string settings start empty rather than null, and the device token is fetched once
        // here, so client_static_id is available for the URL before any request. Profile must
        // still be set to supply profile_id.
        public ProfileSettings()
        {
            InviteUnregisteredAttendeesSetting = string.Empty;
            UsePersonalizedPINSetting = string.Empty;
            DoNotShowStartupTips = false;
            ClientStaticID = SystemHelper.Instance.GetDeviceToken();
        }

        #region Serializable
        [SerializeTo("invite_unregistered_attendees_setting")]
        [DeserializeFrom("settings/invite_unregistered_attendees_setting")]
        public string InviteUnregisteredAttendeesSetting { get; set; }

        [DeserializeFrom("settings/use_personalized_pin_setting")]
        [SerializeTo("use_personalized_pin_setting")]
        public string UsePersonalizedPINSetting { get; set; }

        [SerializeTo("disable_getting_started_tips")]
        [DeserializeFrom("settings/disable_getting_started_tips")]
        public bool DoNotShowStartupTips { get; set; }

        [DeserializeFrom("settings/preferred_dialin_iso")]
        [SerializeTo("preferred_dialin_iso")]
        public string PreferredDialinIso { get; set; }

        [SerializeTo("preferred_dialin_city_code")]
        [DeserializeFrom("settings/preferred_dialin_city_code")]
        public string PreferredDialinCityCode { get; set; }

        [DeserializeFrom("settings/preferred_dialin_toll_free")]
        [SerializeTo("preferred_dialin_toll_free")]
        public bool PreferredDialinTollFree { get; set; }

        [SerializeTo("client_static_id")]
        public string ClientStaticID { get; set; }

        [SerializeTo("client_type")]
        public string ClientType
        {
            // Returns the constant, so every instance sends WindowsDevice in both the query string
            // and the body.
            get { return clientType; }
        }

        [DeserializeFrom("client_whitelist_token")]
        public string ClientWhitelistToken { get; set; }

        [DeserializeFrom("features")]
        public List<string> Features { get; set; }

        [DeserializeFrom("manual_availability")]
        public Profile.ManualAvailabilityEnum ManualAvailability { get; set; }

        [DeserializeFrom("privacy_mask")]
        public int PrivacyMask { get; set; }

        #endregion

        #region Helper Properties
        // Not serialized; it only supplies profile_id to the URL.
        public Profile Profile { get; set; }
        #endregion
    }
}
