/*
 * Contact subclass loaded from /registered_contacts with remote type contact.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/registered_contacts", RemoteType = "contact")]
    public class RegisteredContact : Contact { }
}
