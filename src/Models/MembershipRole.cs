using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenveDex.Models
{
    public enum MembershipRole
    {
        // There are only two roles admin and participant
        Admin,
        /// <summary>
        /// Participant is 1, and Admin, at 0, is the default value.
        /// </summary>
        Participant,
    }
}
