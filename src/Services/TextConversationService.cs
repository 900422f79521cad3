/*
 * Finds a user's conversation in two steps. A locally cached match, if there is one, goes to
 * loaded at once. The server copy is then always requested; it is stored in
 * TextConversationManager and passed to refreshed. A caller can therefore receive one conversation
 * twice, or only through refreshed when nothing is cached.
 */
using System;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.Services
{
    /// <summary>
    /// Finds a user's text conversation by its thread id: at once among the loaded conversations, then from the server.
    /// </summary>
    public class TextConversationService
    {
        private readonly Profile user;

        private TextConversationService(Profile user)
        {
            this.user = user;
        }

        /// <summary>
        /// Each call builds a new instance; its only state is the profile, which is used in the
        /// error message.
        /// </summary>
        public static TextConversationService GetInstance(Profile user)
        {
            return new TextConversationService(user);
        }

        public void WithThreadGetById(long? threadId, Action<TextConversation> loaded, Action<TextConversation> refreshed)
        {
            var conversation = TextConversationManager.Instance.GetConversations().FirstOrDefault(c => c.Id == threadId);
            if (conversation != null)
            {
                // There is no return after loaded, so the server request runs even on a cache hit.
                loaded(conversation);
            }

            EvmevoRepository<TextConversation>.Instance.LoadById(new TextConversation { Id = threadId }, serverConversation =>
            {
                // The manager is updated before refreshed runs, so the callback already sees the
                // stored server copy. On failure refreshed is not called, and the log records the
                // thread id, profile id and message.
                TextConversationManager.Instance.AddTextConversation(serverConversation);
                refreshed(serverConversation);
            }, err => LogManager.Instance.LogError(string.Format("Failed to load conversation {0} of profile {1}: {2}", threadId, user.Id, err.Message)));
        }
    }
}
