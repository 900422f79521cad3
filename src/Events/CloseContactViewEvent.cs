using RenveDex.Models;

namespace RenveDex.Events
{
    /// <summary>
    /// Carries a Contact; the property is named in lower case, contact.
    /// </summary>
    public class CloseContactViewEvent : EvmevoBaseEvent
    {
        public Contact contact { get; set; }
    }
}
