using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using RestSharp;

namespace RenveDex.Models
{
    /// <summary>
    /// Request to make an Email's Primary property as true.
    /// <see cref="Email"/>
    /// </summary>
    [ResourceInfo("/emails/{id}/{action}", URLParameterBindings = new string[]{"id", "Email.Id", "action", "Action"})]
    public class EmailMakePrimaryAction : EvmevoModel
    {
        // Email stays null here, yet the URL binding reads Email.Id, so Email must be set before
        // this request is used.
        public EmailMakePrimaryAction()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailMakePrimaryAction"/> with a specified email object.
        /// </summary>
        /// <param name="email">The email class instance whose Id is used to compose the URL to make that email primary.</param>
        public EmailMakePrimaryAction(Email email)
        {
            // Email.Id fills the {id} segment of the URL.
            this.Email = email;
            // Action fills the {action} segment.
            this.Action = EmailAction.primary;
        }

        #region Email
        /// <summary>
        /// Gets or sets the Email.
        /// </summary>
        /// <value>The email.</value>
        [DeserializeFrom("/")]
        public Email Email { get; set; }
        #endregion

        #region Action
        /// <summary>
        /// Gets or sets the Action.
        /// </summary>
        /// <value>The action.</value>
        public EmailAction Action { get; set; }
        #endregion
    }
}
