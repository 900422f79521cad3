/*
 * Favorite-toggle action on a text conversation. The wrapped Conversation supplies both the id and
 * the favorite action segment of the request path.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{text_conversation_id}/{favorite_action}",
        RemoteType="text_conversation",
        URLParameterBindings=new String[]{
            "text_conversation_id","Conversation.Id",
            "favorite_action","Conversation.FavoriteAction"
        })]
    public class FavoriteConversationAction:TextConversation
    {
        public TextConversation Conversation { get; set; }
    }
}
