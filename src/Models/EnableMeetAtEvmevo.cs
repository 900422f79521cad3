using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using RestSharp;

namespace RenveDex.Models
{
    /// <summary>
    /// Request for change the Profile's settings to enable Meet @ Evmevo .
    /// <see cref="Profile"/>
    /// </summary>
    [ResourceInfo("/profiles/{id}/{action}", URLParameterBindings = new string[]{"id", "Profile.Id", "action", "Action"})]
    public class EnableMeetAtEvmevo : EvmevoModel
    {
        /// <summary>
        /// Default initializes an instance of <see cref="EnableMeetAtEvmevo"/> class.
        /// </summary>
        public EnableMeetAtEvmevo()
        {

        }

        /// <summary>
        /// Initializes an instance of <see cref="EnableMeetAtEvmevo"/> with the specified profile.
        /// </summary>
        /// <param name="profile">Instance of <see cref="Profile"/> class. Its Id 
        /// is used to create the Endpoint URL.</param>
        public EnableMeetAtEvmevo(Profile profile)
        {
            // Profile.Id fills the {id} segment of the URL, so a null profile leaves nothing to
            // bind it from. Unlike Email in EmailMakePrimaryAction, Profile has no
            // DeserializeFrom.
            this.Profile = profile;
            // Action fills the {action} segment.
            this.Action = ProfileAction.enable_scheduled_meetings;
        }

        #region Profile
        /// <summary>
        /// Gets or sets the Profile.
        /// </summary>
        /// <value>The profile.</value>
        public Profile Profile { get; set; }
        #endregion 
        #region Action
        /// <summary>
        /// Gets or sets the Action.
        /// </summary>
        /// <value>The action.</value>
        public ProfileAction Action { get; set; }
        #endregion
    }
}
