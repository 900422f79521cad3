/*
 * Represents one of the user's email addresses. Only the address is serialized when sending; the
 * primary, pending and verification status flags come back from the server. MakePrimary wraps this
 * email in an EmailMakePrimaryAction and creates it through the repository. It then hands the
 * email from the response to the caller's ok callback, and errors go straight to err.
 */
using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    [ResourceInfo("/emails", RemoteType = "email")]
    public class Email : EvmevoModel
    {
        public Email() { }

        public Email(string address)
        {
            this.Address = address;
        }

        #region Serializable
        [SerializeTo("address")]
        [DeserializeFrom("address")]
        public string Address { get; set; }

        [DeserializeFrom("primary?")]
        public bool Primary { get; set; }

        [DeserializeFrom("pending?")]
        public bool Pending { get; set; }

        [DeserializeFrom("verification_status")]
        public VerificationStatusEnum VerificationStatus { get; set; }
        #endregion

        #region Methods

        public bool IsVerified
        {
            // Any status other than verified counts as not verified.
            get { return this.VerificationStatus == VerificationStatusEnum.verified; }
        }

        public void MakePrimary(Action<Email> ok, Action<IEvmevoRepositoryError> err)
        {
            var action = new EmailMakePrimaryAction(this);

            EvmevoRepository<EmailMakePrimaryAction>.Instance.Create(action, 
                retAction => ok(retAction.Email),
                err, true);
        }
        #endregion
    }
}
