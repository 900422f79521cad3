/*
 * Sets a profile's manual availability with a PUT through the repository. {profile_id} comes from
 * Profile.Id, and the enum value is serialized as manual_availability. The enum constructor
 * targets the current user from UserManager. SetProfileAvaliability logs success, or logs the
 * error and shows a general error.
 */
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/profiles/{profile_id}/manual_availability",
        RemoteType = "profile",
        URLParameterBindings = new[] { "profile_id", "Profile.Id" })]
    public class ProfileAvailabilitiy : EvmevoModel
    {
        // Leaves Profile null. Assign it before calling SetProfileAvaliability, whose URL and
        // success log both use Profile.Id.
        public ProfileAvailabilitiy() { }

        public ProfileAvailabilitiy(Profile.ManualAvailabilityEnum manualAvailability)
        {
            this.Profile = UserManager.Instance.GetUser();
            this.ManualAvailability = manualAvailability;
        }

        public Profile Profile { get; set; }

        [SerializeTo("manual_availability")]
        public Profile.ManualAvailabilityEnum ManualAvailability { get; set; }

        public void SetProfileAvaliability()
        {
            EvmevoRepository<ProfileAvailabilitiy>.Instance.Put(this, x =>
            {
                LogManager.Instance.LogInfo(string.Format("Set manual availability of profile {0} to {1}", Profile.Id, ManualAvailability));
            }, err =>
            {
                LogManager.Instance.LogError("Error setting manual availability..." + err.Message);
                err.ShowGeneralError(true);
            }, true);
        }
    }
}
