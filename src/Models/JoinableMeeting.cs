/*
 * Meeting subtype bound to /joinable_meetings; IsEvmevoEnabled reports true for every instance
 * without looking at any state.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/joinable_meetings", RemoteType = "joinable_meetings")]
    public class JoinableMeeting : Meeting
    {
        public bool IsEvmevoEnabled()
        {
            return true;
        }
    }
}
