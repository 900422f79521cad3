/*
 * Holds one contact autocomplete match: its profile id, email and full name.
 */
namespace RenveDex.Models
{
    #region

    using Attributes;
    using RenveDex.Models.Serialization;

    #endregion

    [ResourceInfo("/contact_auto_completes")]
    public class ContactSelectFilterResult : EvmevoModel
    {
        /// <summary>
        /// Has no mapping attribute, so the server never fills it; any value comes from the client.
        /// </summary>
        public string QueryString { get; set; }

        [DeserializeFrom("id")]
        public long? ProfileId { get; set; }

        [DeserializeFrom("email")]
        public string Email { get; set; }

        [DeserializeFrom("full_name")]
        public string FullName { get; set; }
    }
}
