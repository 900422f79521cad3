using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    /// <summary>
    /// Class SentInvites
    /// </summary>
    [ResourceInfo("/sent_invites")]

    public class SentInvites : SuggestedContact { }
    
}
