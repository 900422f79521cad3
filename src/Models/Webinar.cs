/*
 * A Meeting subtype tied to the webinars resource that adds no members of its own.
 */
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;

namespace RenveDex.Models
{
    [ResourceInfo("/webinars", RemoteType = "webinars")]
    public class Webinar: Meeting
    {
        
    }
}
