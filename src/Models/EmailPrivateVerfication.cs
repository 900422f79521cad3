/*
 * Request posted to an email's verification messages resource; EmailId must be set, because it
 * fills the URL's id.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/emails/{id}/verification_messages", URLParameterBindings = new[] { "id", "EmailId" })]
    public class EmailPrivateVerfication : EvmevoModel
    {
        #region Helper Properties
        public long EmailId { get; set; }
        #endregion
    }
}
