/*
 * Sends a hide request for a conversation by creating this action through the repository. The
 * conversation's Id fills the path, and the response root is read back into Conversation.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Managers;
namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{conv_id}/hide",
        RemoteType = "text_conversation",
        URLParameterBindings = new String[]{"conv_id","Conversation.Id" })]
    public class TextConversationHideAction : EvmevoModel
    {
        private static Action<IEvmevoRepositoryError> act;
        public TextConversationHideAction() {}
        public TextConversationHideAction(TextConversation conv) { this.Conversation = conv; }
        // On success it logs and then calls ok if given; on failure it only logs, so ok never runs
        // and the caller gets no error signal.
        public void Do(Action ok = null)
        {
            EvmevoRepository<TextConversationHideAction>.Instance.Create(this, 
                delegate(TextConversationHideAction x) { 
                    LogManager.Instance.LogInfo(string.Format("Sent Hide Tab info for conversation {0}",this.Id));
                    if (ok != null)
                    {
                        ok(); 
                    }
                }, 
                delegate(IEvmevoRepositoryError err) {
                    LogManager.Instance.LogError("Error sending Hide Tab info..." + err.Message);
                }, true);
        }
        [DeserializeFrom("/")]
        public TextConversation Conversation { get; set; }
    }
}
