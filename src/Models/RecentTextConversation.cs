/*
 * Text conversation subclass loaded from /recent_text_conversations with its own remote type.
 */
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/recent_text_conversations", RemoteType = "recent_text_conversation")]
    public class RecentTextConversation : TextConversation { }
}
