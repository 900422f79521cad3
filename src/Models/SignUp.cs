/*
 * Send-only signup form posted to signups, with contact, company, terms and password fields.
 * IsEmailTakenError lets callers test a failed signup for the email-taken case.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/signups", RemoteType = "signup")]
    public class SignUp : EvmevoModel
    {
        [SerializeTo("email")]
        public string Email { get; set; }

        [SerializeTo("first_name")]
        public string FirstName { get; set; }

        [SerializeTo("last_name")]
        public string LastName { get; set; }

        [SerializeTo("company_name")]
        public string CompanyName { get; set; }

        [SerializeTo("work_phone")]
        public string PhoneNumber { get; set; }

        [SerializeTo("terms")]
        public string Terms { get; set; }

        [SerializeTo("password")]
        public string Password { get; set; }

        public static bool IsEmailTakenError(IEvmevoRepositoryError error)
        {
            // True only for an unprocessable entity error that also carries code 1001 on
            // emails.address; any other error, including a different code on that key, returns
            // false.
            return error.IsUnprocessableEntityError()
                && error.HasErrorCodeForKey(1001, "emails.address");
        }
    }
}
