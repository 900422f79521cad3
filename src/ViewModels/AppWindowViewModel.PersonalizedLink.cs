/*
 * Handles the main window's personalized link and the opening of a text conversation. After a
 * profile update event, the user is re-read from UserManager and both link properties are raised
 * again. Deleting the link clears its fields on the local profile, raises the dependent properties
 * and shows an information dialog. Opening a conversation goes through TextConversationService,
 * and whichever copy arrives is assigned.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Dynamic;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows;
using RenveDex.Events;
using RenveDex.Extensions;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Properties;
using RenveDex.Services;
using Microsoft.Win32;

#endregion

namespace RenveDex.ViewModels
{
    public partial class AppWindowViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// CurrentUser is replaced before the notifications fire, so bindings read the updated
        /// profile's values.
        /// </summary>
        private void OnUpdateVanityUrlDone(ProfileUpdateEvent arg)
        {
            /* Make sure current user is updated */
            CurrentUser = UserManager.Instance.GetUser();
            /* Do a full refresh of both properties */
            RaisePropertyChanged(() => CurrentUserHasVanityUrl);
            RaisePropertyChanged(() => CurrentUserDisplayVanityUrl);
        }

        private void DeleteVanityUrl()
        {
            // Only the fields of the local profile are cleared; nothing in this method contacts
            // the server.
            CurrentUser.VanityUrl = null;
            CurrentUser.VanityName = null;
            RaisePropertyChanged(() => CurrentUser);
            RaisePropertyChanged(() => CurrentUserDisplayVanityUrl);
            RaisePropertyChanged(() => CurrentUserHasVanityUrl);
            // The dialog has a single OK button and no result callback, so it only informs the
            // user.
            DialogHelper.Instance.ShowDialogEx(
                this,
                Resources.AppWindowViewModel_DeletePersonalizedLinkCommand_Personalized_Link_Deleted,
                string.Empty,
                Resources
                    .AppWindowViewModel_DeletePersonalizedLinkCommand_If_you_scheduled_meetings_with_this_personalized_link__be_sure_to_update_those_meeting_invitations_so_they_no_longer_reference_this_personalized_link_,
                new[]
                {
                    Resources.AppWindowViewModel_ShowNoResultDialog_OK
                },
                SystemIcons.Information);
        }

        private void OpenConversationWithThread(ConversationViewModel value, Boolean isFavorite = false)
        {
            // Both callbacks do the same thing. A cached conversation is shown at once and then
            // replaced by the server copy, so AssignCurrentConversation can run twice for one
            // open.
            TextConversationService.GetInstance(CurrentUser).
                WithThreadGetById(value.Conversation.Thread.ThreadInfo.ThreadId,
                conversation =>
                {
                    value.Conversation = conversation;
                    AssignCurrentConversation(value, isFavorite);
                },
                conversation =>
                {
                    value.Conversation = conversation;
                    AssignCurrentConversation(value, isFavorite);
                });
        }
    }
}
