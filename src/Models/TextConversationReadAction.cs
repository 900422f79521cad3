/*
 * Marks a conversation read by creating this action through the repository, with the
 * conversation's Id bound into the request path.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Managers;
namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{conversation_id}/read",
        RemoteType="text_conversation",
        URLParameterBindings=new String[]{
            "conversation_id","Conversation.Id"
            })]
    public class TextConversationReadAction:EvmevoModel
    {
        private static Action<IEvmevoRepositoryError> acr;
        public TextConversationReadAction() { }
        public TextConversationReadAction(TextConversation conv)
        {
            this.Conversation = conv;
        }
        // ok runs only after a successful response. A failure is logged and passed to
        // ShowGeneralError, and ok is not called.
        public void Do(Action ok = null)
        {
            EvmevoRepository<TextConversationReadAction>.Instance.Create(this,
                delegate(TextConversationReadAction x)
                {
                    LogManager.Instance.LogInfo(string.Format("Mark text conversation {0} read successfully",this.Id));
                    if (ok != null)
                    {
                        ok();
                    }
                },
                delegate(IEvmevoRepositoryError err)
                {
                    LogManager.Instance.LogError("Error marking text conversation read..." + err.Message);
                    err.ShowGeneralError(true);
                }, true);
        }

        // Has no DeserializeFrom, so it serves only the path binding and the response never
        // overwrites it.
        public TextConversation Conversation { get; set; }
    }
}
