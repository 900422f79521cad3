/*
 * Manages text conversations and their view models. Conversations load asynchronously through
 * callbacks, pushed TextMessage objects arrive through HandlePush, and each conversation or
 * receiving profile maps to a ConversationViewModel. Active conversations are kept as ids that can
 * be saved, read and reset, while recent and favorite lists load separately.
 * GetViewModelForProfileEx delivers its view model through a callback instead of returning it.
 */
using System;
using System.Collections.Generic;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;

namespace RenveDex.Managers
{
    public interface ITextConversationManager
    {
        List<ConversationViewModel> GetConversationViewModels();
        List<TextConversation> GetConversations();
        void HandlePush(TextMessage message);
        void LoadAllConversations(Action<IList<TextConversation>> ok, Action<IEvmevoRepositoryError> error);
        ConversationViewModel GetViewModelForConversation(TextConversation conv);
        ConversationViewModel GetViewModelForProfile(Profile receiver);
        void GetViewModelForProfileEx(Profile receiver, Action<ConversationViewModel> ok);
        void SaveActiveConversations(List<long> activeConversationList);
        List<long> GetActiveConversations();
        void ResetActiveConversations();
        /// <summary>
        /// Looks up a conversation by its full set of receivers, so the order of the profiles does
        /// not matter.
        /// </summary>
        TextConversation GetTextConversationForProfiles(HashSet<Profile> receivers);
        void AddTextConversation(TextConversation conversation);
        void CleanupConversationViewModels();
        void BackgroundsApp();
        bool AddAndRemoveOthers(ConversationViewModel conversationViewModel);
        void HideActiveConversation(TextConversation conv);
        void LoadOpenTextConversations(Action<IList<RecentTextConversation>> ok, Action err);
        void LoadFavoriteTextConversations(Action<IList<FavoriteTextConversation>> ok, Action err);
    }
}
