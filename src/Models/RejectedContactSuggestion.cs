/*
 * Posts a rejection of a contact suggestion, sending only the rejected profile's id.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/rejected_contact_suggestions")]
    public class RejectedContactSuggestion : EvmevoModel
    {
        [SerializeTo("profile_id")]
        public long? Profile_Id { get; set; }
    }
}
