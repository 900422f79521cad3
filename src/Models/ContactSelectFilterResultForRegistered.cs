/*
 * Same autocomplete match fields, under the registered contacts resource path.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/registered_contact_auto_completes")]
    public class ContactSelectFilterResultForRegistered : ContactSelectFilterResult
    {
        
    }
}
