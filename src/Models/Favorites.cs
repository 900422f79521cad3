/*
 * Text conversation subtype bound to the favorites collection path, adding no members.
 */
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
namespace RenveDex.Models
{
    [ResourceInfo("/favorite_text_conversations",
        RemoteType="favorite_text_conversation")]
    public class FavoriteTextConversation : TextConversation { }
}
