using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    /// <summary>
    /// Class RejectedContactSuggestions
    /// </summary>
    [ResourceInfo("/rejected_contact_suggestions")]

    public class RejectedContactSuggestions : SuggestedContact { }
    
}
