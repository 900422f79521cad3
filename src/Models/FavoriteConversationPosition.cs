/*
 * Request model for a favorited conversation's position, with the id in the URL taken from the
 * wrapped Conversation.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/favorite_text_conversations/{conversation_id}",
        RemoteType="favorite_text_conversation",
        URLParameterBindings=new String[]{
            "conversation_id","Conversation.Id"
    })]
    public class FavoriteConversationPosition:EvmevoModel
    {
        private int clientPosition;
        public TextConversation Conversation { get; set; }
        // Reads back one more than the stored value, so assigning 0 serializes as position 1.
        [SerializeTo("position")]
        public int Position { get { return clientPosition + 1; } set { clientPosition = value; } }
    }
}
