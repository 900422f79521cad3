/*
 * Message in a text conversation, posted under the conversation given by TextConversation.Id.
 * StateForCurrentUser reads the current user's receipt. MarkState posts a TextMessageAction for
 * this message through the repository and logs the result.
 */
using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/text_conversations/{text_conversation_id}/text_messages",
        RemoteType = "text_message",
        URLParameterBindings = new[] { "text_conversation_id", "TextConversation.Id" })]
    public class TextMessage : AbstractMessage
    {
        [DeserializeFrom("text_conversation")]
        public TextConversation TextConversation { get; set; }

        [DeserializeFrom("client_uuid"), SerializeTo("client_uuid")]
        public string ClientUuid { get; set; }

        [DeserializeFrom("noisy?")]
        public bool IsNoisy { get; set; }

        [DeserializeFrom("receipts")]
        public List<TextMessageReceipt> Receipts { get; set; }

        public MessageState StateForCurrentUser
        {
            get
            {
                var user = UserManager.Instance.GetUser();
                // No user, no receipts, or no receipt with the user's Id each give
                // MessageState.Unknown.
                var receipt = (Receipts == null || user == null) ? null : Receipts.FirstOrDefault(r => r.ProfileId == user.Id);
                return receipt == null ? MessageState.Unknown : receipt.State;
            }
        }

        public void MarkState(TextMessageAction.MessageAction action)
        {
            // Each call posts a new TextMessageAction built from this message and the action. On
            // success it only logs.
            EvmevoRepository<TextMessageAction>.Instance.Create(new TextMessageAction(this, action), x =>
            {
                LogManager.Instance.LogInfo(string.Format("Marked text message {0} as {1}", Id, action));
            }, err =>
            {
                LogManager.Instance.LogError(string.Format("Error marking text message {0} as {1}...{2}", Id, action, err.Message));
                // Passes false as the user-action flag, unlike the other model calls here, which
                // pass true.
                err.ShowGeneralError(false);
            }, true);
        }
    }
}
