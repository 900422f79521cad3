/*
 * Shows a chat room's members as a list of Contact rows and sends the admin, removal and invite
 * changes the user picks. The ChatRoom setter is the one place the list is built: it clears
 * Contacts on the UI thread and refills it from the room's subscribers and non-subscribers,
 * marking each row admin from the room's memberships. The constructor registers an update callback
 * on the room, so server-side room changes come back through that setter. Other callers, such as a
 * successful invite, also come back through it. Dispose must be called to unregister that
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Helpers;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
    /// <summary>
    /// Edit Members - View Model
    /// </summary>
    public class EditMembersViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Backing field for Title, which the constructor sets from the room name.
        /// </summary>
        private string _title = string.Empty;
        /// <summary>
        /// Read only through the ChatRoom property; the setter decides when it is replaced.
        /// </summary>
        private ChatRoom _chatRoom;
        /// <summary>
        /// Created once and never replaced, so views bound to Contacts keep the same collection
        /// while the setter clears and refills it.
        /// </summary>
        private ObservableCollection<Contact> _contacts = new ObservableCollection<Contact>();

        /// <summary>
        /// Handle returned by AddUpdateAction, kept only so Dispose can pass it to
        /// RemoveUpdateAction.
        /// </summary>
        private object handleRoomUpdateAction;

        /// <summary>
        /// Constructor
        /// </summary>
        internal EditMembersViewModel(ChatRoom chatRoom)
        {
            // _chatRoom is still null here, so the setter sees a different room and builds
            // Contacts from it before the callback is registered.
            ChatRoom = chatRoom;
            Title = chatRoom.Name;

            // On each room update the new room goes through the ChatRoom setter, which rebuilds
            // Contacts, and then the current user's admin status is checked again.
            handleRoomUpdateAction = ChatRoom.AddUpdateAction<ChatRoom>((room) =>
                {
                    LogManager.Instance.LogInfo("Juggernaut: updated room status");
                    ChatRoom = room;
                    Profile profile = UserManager.Instance.GetUser();
                    if (profile == null)
                    {
                        return;
                    }

                    // Update Admin status
                    Membership member = room.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == profile.Id);
                    // A user with no membership in the room, or one whose role is not Admin, loses
                    // admin status; nothing here ever sets it back to true.
                    if (member == null || member.Role != MembershipRole.Admin)
                    {
                        IsCurrentUserAdmin = false;
                    }
                    return;
                });
        }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetValueAndRaiseEvent(ref _title, value, () => Title);
            }
        }

        public ObservableCollection<Contact> Contacts
        {
            get { return _contacts; }
        }

        /// <summary>
        /// Each get builds a new command; this one and RemoveMembersCommand are enabled only while
        /// at least one contact has Flag set.
        /// </summary>
        public ICommand MakeAdministratorCommand
        {
            get { return new DelegateCommand(OnMakeAdministrator, CanExecute); }
        }

        public ICommand DeleteAdministratorCommand
        {
            // Takes the contact row as the command parameter and has no can-execute check; a null
            // parameter does nothing.
            get { return new DelegateCommandWithParam<Contact>(OnDeleteAdministrator); }
        }

        public ICommand RemoveMembersCommand
        {
            get { return new DelegateCommand(OnRemoveMembers, CanExecute); }
        }

        public ICommand AddMembersCommand
        {
            get { return new DelegateCommand(OnAddMembers); }
        }

        public ICommand SelectAllCommand
        {
            get { return new DelegateCommand(OnSelectAll); }
        }

        public ICommand DoneCommand
        {
            get
            {
                // The view passes its own window as the parameter, and that window is closed.
                return new DelegateCommandWithParam<System.Windows.Window>((win) =>
                    {
                        win.Close();
                    });
            }
        }

        public ChatRoom ChatRoom
        {
            get
            {
                return _chatRoom;
            }
            set
            {
               // A different room, or a newer copy of the same room, replaces the list; an equal
               // room that is not newer leaves it as is. Example: the first call from the
               // constructor compares against null and always rebuilds.
               if (!value.Equals(_chatRoom) || value.IsNewerThan(_chatRoom))
                {
                    // The swap and rebuild run through UIRunner because Contacts is bound to the
                    // view and update callbacks may arrive off the UI thread.
                    UIRunner.Instance.Invoke(() =>
                        {
                            _chatRoom = value;
                            Contacts.Clear();
                            if (_chatRoom.Subscribers != null)
                            {
                                // Subscribers are added first and then non-subscribers, so the
                                // list shows that order; a profile with no matching membership is
                                // shown as a non-admin.
                                foreach (Profile profile in _chatRoom.Subscribers)
                                {
                                    Membership member = ChatRoom.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == profile.Id);
                                    Contacts.Add(new Contact
                                        {
                                            Profile = profile,
                                            IsAdmin = (member != null && member.Role == MembershipRole.Admin)
                                        });
                                }
                            }

                            if (_chatRoom.NonSubscribers != null)
                            {
                                foreach (Profile profile in _chatRoom.NonSubscribers)
                                {
                                    Membership member = ChatRoom.ChatRoomMemberships.FirstOrDefault(x => x.MemberId == profile.Id);
                                    Contacts.Add(new Contact
                                        {
                                            Profile = profile,
                                            IsAdmin = (member != null && member.Role == MembershipRole.Admin)
                                        });
                                }
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Starts true and is only ever set to false, by the room update callback.
        /// </summary>
        private bool _isCurrentUserAdmin = true;

        public bool IsCurrentUserAdmin
        {
            get { return _isCurrentUserAdmin; }
            set
            {
                SetValueAndRaiseEvent(ref _isCurrentUserAdmin, value, () => IsCurrentUserAdmin);
            }
        }

        void OnMakeAdministrator()
        {
            // Sends one role update per flagged contact, with no callbacks; the list changes only
            // when a room update arrives.
            var toBeAdmin = Contacts.Where(x => x.Flag);
            foreach (var c in toBeAdmin)
            {
                MembershipAction membershipAction = new MembershipAction
                {
                    ChatRoom = ChatRoom,
                    Profile = c.Profile,
                    Role = MembershipRole.Admin
                };

                // Update the Role
                membershipAction.Update();
            }
        }

        void OnRemoveMembers()
        {
            // Sends one delete request per flagged contact; each request reports its own errors.
            var toBeDeleted = Contacts.Where(x => x.Flag);
            foreach (var user in toBeDeleted)
            {
                var action = new MembershipAction
                {
                    ChatRoom = ChatRoom,
                    Profile = user.Profile
                };

                // Delete the user
                action.Delete(null, (err) =>
                    {
                        // A 403 from the server is shown as the at-least-one-administrator
                        // message; any other error goes to the general error display.
                        if (err.Code == 403)
                        {
                            DialogHelper.Instance.ShowDialogEx(this, 
                                Resources.EditMembersViewModel_OnRemoveMembers_Error,
                                Resources.EditMembersViewModel_OnRemoveMembers_Rooms_must_have_at_least_one_administrator_,
                                null,
                                new[] { Resources.EditMembersViewModel_OnRemoveMembers_OK }, 
                                System.Drawing.SystemIcons.Error);
                            return;
                        }

                        err.ShowGeneralError();
                    });
            }
        }

        /// <summary>
        /// Delete Admin
        /// </summary>
        /// <param name="contact"></param>
        void OnDeleteAdministrator(Contact contact)
        {
            // Demotes one contact to Participant; a 403 is treated the same way as in
            // OnRemoveMembers.
            if (contact != null)
            {
                var action = new MembershipAction
                {
                    ChatRoom = ChatRoom,
                    Profile = contact.Profile,
                    Role = MembershipRole.Participant
                };

                // make them a participant again
                action.Update(null, (err) =>
                    {
                        if (err.Code == 403)
                        {
                            DialogHelper.Instance.ShowDialogEx(this, 
                                Resources.EditMembersViewModel_OnRemoveMembers_Error,
                                Resources.EditMembersViewModel_OnRemoveMembers_Rooms_must_have_at_least_one_administrator_,
                                null,
                                new[] { Resources.EditMembersViewModel_OnRemoveMembers_OK }, 
                                System.Drawing.SystemIcons.Error);
                            return;
                        }

                        err.ShowGeneralError();
                    });
            }
        }

        void OnAddMembers()
        {
            // The picker gets the room name and the profiles already in the room.
            var editMembersViewModel = new ContactSelectViewModel(DialogType.Room, ChatRoom.Name, Contacts.Select(x => x.Profile).ToList());
            WindowManager.Instance.ShowModalWindow(typeof(ContactSelectViewModel), true, editMembersViewModel, typeof(AppWindowViewModel));

            // SelectedProfiles is read right after ShowModalWindow returns; when it is null, no
            // invite is sent.
            if (editMembersViewModel.SelectedProfiles != null)
            {
                this.AddMembersToRoom(editMembersViewModel.SelectedProfiles.Select(x => x.Id.Value).ToList());
            }
        }

        void OnSelectAll()
        {
            // The current user's own row is left unflagged, so Select All never includes them in a
            // removal or admin change.
            var toBeSelected = Contacts.Where(x => !x.Profile.IsCurrentUser);
            foreach (var c in toBeSelected)
            {
                c.Flag = true;
            }
        }

        bool CanExecute()
        {
            // Backs the can-execute checks for the admin and remove commands.
            if (Contacts != null)
            {
                return Contacts.Any(x => x.Flag);
            }
            return false;
        }

        public void AddMembersToRoom(List<long> ProfileIds)
        {
            // Sends one InviteToRoom request for all the selected ids together, rather than one
            // request per profile.
            EvmevoRepository<InviteToRoom>.Instance.Create(
                new InviteToRoom
                {
                    ChatRoom = ChatRoom,
                    ProfileIds = ProfileIds
                },
                inviteToRoom =>
                    {
                        // The returned room goes through the setter, so Contacts is rebuilt with
                        // the new members.
                        ChatRoom = inviteToRoom.ChatRoom;
                        LogManager.Instance.LogInfo(string.Format("ChatRoom {0}: Add {1} members to room successfully.", ChatRoom.Name, ProfileIds.Count));
                    },
                err =>
                    {
                        LogManager.Instance.LogError(string.Format("Error Adding Members To Room {0}....", ChatRoom.Name));
                        err.ShowGeneralError();
                    });
        }

        public void Dispose()
        {
            // Clearing the handle makes a second Dispose do nothing.
            if (handleRoomUpdateAction != null)
            {
                this.ChatRoom.RemoveUpdateAction(handleRoomUpdateAction);
                handleRoomUpdateAction = null;
            }
        }
    }
}
