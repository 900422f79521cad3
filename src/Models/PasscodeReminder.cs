/*
 * Sends a meeting's dial-in information to a profile by creating a passcode reminder. {meeting_id}
 * comes from Meeting.Id, and the profile is sent as its Id under profile_id. Create goes through
 * the repository with the session id.
 */
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/meetings/{meeting_id}/passcode_reminders",
        RemoteType = "passcode_reminder",
        URLParameterBindings = new[] { "meeting_id", "Meeting.Id" })]
    public class PasscodeReminder : EvmevoModel
    {
        public Meeting Meeting { get; set; }

        [SerializeRefPropertyTo("Id", "profile_id")]
        public Profile Profile { get; set; }

        // Set Meeting and Profile first, because their Ids feed the URL, the body and the success
        // log.
        public void Create()
        {
            EvmevoRepository<PasscodeReminder>.Instance.Create(this, reminder =>
            {
                LogManager.Instance.LogInfo(string.Format("Sent the dial-in info of meeting {0} to profile {1}.", Meeting.Id, Profile.Id));
            }, err =>
            {
                LogManager.Instance.LogError("Error sending the dial-in info..." + err.Message);
                err.ShowGeneralError(true);
            }, true);
        }
    }
}
