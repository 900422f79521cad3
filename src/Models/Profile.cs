/*
 * Holds a user profile read from the remote "/profiles" resource, with each property filled from
 * the field named in its DeserializeFrom attribute. Computed properties and lookups answer
 * questions about the profile, falling back to fixed defaults when the nested permission, paywall
 * or feature data is missing. A static factory builds two placeholder profiles that stand for
 * groups of members rather than one user. EnableMeetAtEvmevo sends a create request through a
 * shared repository and flips the local flag only once the server confirms it.
 */
#region

using System;
using System.Collections.Generic;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using Newtonsoft.Json;

#endregion

namespace RenveDex.Models
{
    [ResourceInfo("/profiles", RemoteType="profile")]
    public class Profile : EvmevoModel
    {
        #region Enums
        /// <summary>
        /// Members take the implicit values 0 to 7 in declaration order, so reordering them changes
        /// the number each name stands for.
        /// </summary>
        public enum AvailabilityEnum
        {
            None,
            Unknown,
            Available,
            MayBeAway,
            Busy,
            Phone,
            Private,
            Away
        } ;

        public enum ManualAvailabilityEnum
        {
            Automatic,
            Available,
            Busy
        } ;
        #endregion

        #region Properties
        /// <summary>
        /// Unlike the other properties, Email also carries JsonProperty and SerializeTo attributes,
        /// not just DeserializeFrom.
        /// </summary>
        [JsonProperty(PropertyName = "email"), DeserializeFrom("email"), SerializeTo("email")]
        public string Email { get; set; }

        /// <summary>
        /// Lazily filled cache for EmailDomain; it is set on first read and never cleared, so a
        /// later change to Email leaves the earlier domain in place.
        /// </summary>
        private string _emailDomain;
        public string EmailDomain
        {
            get {
                if (_emailDomain == null)
                {
                    _emailDomain = Email.Substring(Email.LastIndexOf('@') + 1);
                }
                return _emailDomain;
            }
        }

        [DeserializeFrom("display_name")]
        public string DisplayName { get; set; }

        [DeserializeFrom("full_name")]
        public string FullName { get; set; }

        [DeserializeFrom("first_name")]
        public string FirstName { get; set; }

        [DeserializeFrom("last_name")]
        public string LastName { get; set; }

        [DeserializeFrom("registered?")]
        public bool IsRegistered { get; set; }

        [DeserializeFrom("free_busy_window")]
        public string FreeBusyWindow { get; set; }

        [DeserializeFrom("free_at")]
        public DateTime? FreeAt { get; set; }

        [DeserializeFrom("busy_at")]
        public DateTime? BusyAt { get; set; }

        [DeserializeFrom("presence_dot")]
        public AvailabilityEnum Availability { get; set; }

        [DeserializeFrom("manual_availability")]
        public ManualAvailabilityEnum ManualAvailability { get; set; }

        [DeserializeFrom("features")]
        public List<string> Features { get; set; }

        [DeserializeFrom("bridge_passcode")]
        public string Passcode { get; set; }

        [DeserializeFrom("toll_dialin")]
        public string TollDialIn { get; set; }

        [DeserializeFrom("toll_free_dialin")]
        public string TollFreeDialIn { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string MeetingJoinUrl { get; set; }

        [DeserializeFrom("international_dialin_info_url")]
        public string InternationalDialInInfoUrl { get; set; }

        [DeserializeFrom("scheduled_meetings_enabled")]
        public bool IsMeetAtEvmevoEnabled { get; set; }

        [DeserializeFrom("permissions")]
        public ProfilePermissions ProfilePermissions { get; set; }

        [DeserializeFrom("paywall_settings")]
        public PaywallSettings PaywallSettings { get; set; }

        [DeserializeFrom("vanity_url")]
        public string VanityUrl { get; set; }

        [DeserializeFrom("vanity_name")]
        public string VanityName { get; set; }

        [DeserializeFrom("display_vanity_url")]
        public string DisplayVanityUrl { get; set; }

        [DeserializeFrom("display_vanity_url_prefix")]
        public string DisplayVanityUrlPrefix { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Answers false whenever PaywallSettings is absent or the setting has no case below, so a
        /// missing block means nothing is blocked.
        /// </summary>
        public bool IsPaywallSettingDisabled(PaywallSettingEnum setting)
        {
            var isDisabled = false;
            if (PaywallSettings != null)
            {
                switch (setting)
                {
                    case PaywallSettingEnum.InstallPlugin:
                        isDisabled = PaywallSettings.DisableInstallPlugin;
                        break;
                    case PaywallSettingEnum.ScheduleMeeting:
                        isDisabled = PaywallSettings.DisableScheduleMeeting;
                        break;
                    case PaywallSettingEnum.VanityUrl:
                        isDisabled = PaywallSettings.DisableVanityUrl;
                        break;
                    default:
                        break;
                }
            }
            return isDisabled;
        }

        /// <summary>
        /// Defaults the other way from IsPaywallSettingDisabled: a missing ProfilePermissions block
        /// or an unlisted permission counts as enabled.
        /// </summary>
        public bool IsPermissionEnabled(PermissionEnum permission)
        {
            var isEnabled = true;
            if (ProfilePermissions != null)
            {
                switch (permission)
                {
                    case PermissionEnum.Attachments:
                        isEnabled = ProfilePermissions.EnableAttachments;
                        break;
                    case PermissionEnum.Contacts:
                        isEnabled = ProfilePermissions.EnableContacts;
                        break;
                    case PermissionEnum.Hyperlinks:
                        isEnabled = ProfilePermissions.EnableHyperlinks;
                        break;
                    case PermissionEnum.Messaging:
                        isEnabled = ProfilePermissions.EnableMessaging;
                        break;
                    case PermissionEnum.ScreenSharing:
                        isEnabled = ProfilePermissions.EnableScreenSharing;
                        break;
                    case PermissionEnum.StartMeeting:
                        isEnabled = ProfilePermissions.EnableStartMeeting;
                        break;
                    case PermissionEnum.VideoSharing:
                        isEnabled = ProfilePermissions.EnableVideoSharing;
                        break;
                    default:
                        break;
                }
            }
            return isEnabled;
        }

        public bool IsCreated
        {
            get
            {
                // A profile counts as created when the server marks it registered or it has either
                // name part; an unregistered profile with only an email is not created.
                return IsRegistered || !String.IsNullOrEmpty(FirstName) || !String.IsNullOrEmpty(LastName);
            }
        }

        public bool HasPremiumPotsEnabled
        {
            get
            {
                // Both the toll-free number and the international info link must be present;
                // either one alone gives false.
                return !String.IsNullOrEmpty(TollFreeDialIn) && !String.IsNullOrEmpty(InternationalDialInInfoUrl);
            }
        }

        [DeserializeFrom("settings")]
        public ProfileSettings ProfileSettings { get; set; }

        [DeserializeFrom("text_conversation_settings")]
        public TextConversationSettings TextConversationSettings { get; set; } 

        public bool IsCurrentUser
        {
            get
            {
                // Compares this profile with the user returned by UserManager through Equals, so
                // the answer depends on how the base type defines equality.
                return Equals(UserManager.Instance.GetUser());
            }
        }
        #endregion

        public bool IsAllProfiles { get; set; }

        public bool IsAllPresents { get; set; }

        public bool IsMeetingPinEnabled
        {
            get
            {
                return !string.IsNullOrEmpty(this.Passcode);
            }
        }

        /// <summary>
        /// Builds a placeholder instead of loading one: isAll true gives Id -1 "All Members" with
        /// IsAllProfiles set, false gives Id -2 "Present Members" with IsAllPresents set.
        /// IsRegistered is set so IsCreated is true, while Email stays null, so IsRealProfile is
        /// false and reading EmailDomain would throw.
        /// </summary>
        public static Profile GetSpecialProfiles(bool isAll)
        {
            var profile = new Profile {IsRegistered = true};
            if (isAll)
            {
                profile.Id = -1;
                profile.FullName = "All Members";
                profile.IsAllProfiles = true;
            }
            else
            {
                profile.Id = -2;
                profile.FullName = "Present Members";
                profile.IsAllPresents = true;
            }
            return profile;
        }

        public bool HasVanityUrl
        {
            get
            {
                return !String.IsNullOrEmpty(VanityUrl);
            }
        }

        public bool HasFeature(string feature)
        {
            // A null Features list counts as having no features; the match uses the default string
            // comparer, so it is exact and case-sensitive.
            return Features != null && Features.Contains(feature);
        }

        public override string ToString()
        {
            // Shows FullName, which may be null for profiles whose server data left it out.
            return this.FullName;
        }

        public bool IsRealProfile
        {
            get
            {
                // A profile with an email is treated as real; the special group placeholders have
                // none.
                return !string.IsNullOrEmpty(Email);
            }
        }

        /// <summary>
        /// Wraps this profile in an EnableMeetAtEvmevo request and passes it to the shared
        /// repository's Create with success and failure callbacks. Both callbacks are optional; the
        /// caller learns the outcome only through them.
        /// </summary>
        public virtual void EnableMeetAtEvmevo(Action<EnableMeetAtEvmevo> ok = null, Action<IEvmevoRepositoryError> error = null)
        {
            LogManager.Instance.LogInfo(string.Format("Profile({0}): Sending enable meet@evmevo to server: ", Id));
            var enableMeetAtEvmevo = new EnableMeetAtEvmevo(this);
            EvmevoRepository<EnableMeetAtEvmevo>.Instance.Create(enableMeetAtEvmevo, ea =>
            {
                LogManager.Instance.LogInfo("Successfully enabled meet@evmevo.");
                // The local flag is set before the caller's ok callback runs, so that callback
                // already sees the feature as enabled; on failure the flag is left unchanged.
                IsMeetAtEvmevoEnabled = true;
                if (ok != null)
                {
                    ok(ea);
                }
            }, err =>
            {
                LogManager.Instance.LogError("Failed to enable meet@evmevo" + err.Message);
                if (error != null)
                {
                    error(err);
                }
                // Runs after the caller's error callback, so the general error display appears
                // even when the caller handled the error itself.
                err.ShowGeneralError(true);
            }, true);
        }
    }
}
