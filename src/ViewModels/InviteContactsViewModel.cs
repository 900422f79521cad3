/*
 * Gives five email fields, sends an invite for each filled one, and waits for every reply before
 * reacting. A shared counter starts at the number of requests and is lowered in each callback. The
 * completion action does its work only once that counter reaches zero. If every invite succeeds, a
 * LoginCompletedEvent carries the invited profiles on. Otherwise the invited fields are cleared,
 * and the failed ones stay for correction. Skipping sends the same event with no invited people.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System.Drawing;
using RenveDex.Properties;
using RenveDex.Events;

namespace RenveDex.ViewModels
{
    /// <summary>
    /// Invite Contacts - View Model
    /// </summary>
    public class InviteContactsViewModel : BaseViewModel
    {
        private bool _isNotBusy = true;

        private List<EmailAddressItem> _emailAddresses = new List<EmailAddressItem>();
        /// <summary>
        /// Fixed number of input rows; the constructor creates them numbered 1 to 5.
        /// </summary>
        const int EMAIL_COUNT = 5;
        public List<EmailAddressItem> EmailAddresses { get { return _emailAddresses; } }

        /// <summary>
        /// Email address
        /// </summary>
        public class EmailAddressItem : NotificationObject
        {
            public int Number { get; set; }
            private string _emailAddress;
            public string EmailAddress 
            {
                get { return _emailAddress; }
                set
                {
                    // Raises PropertyChanged on every set, even when the value is unchanged, so
                    // clearing a field always updates the view.
                    _emailAddress = value;
                    this.RaisePropertyChanged(() => EmailAddress);
                }
            }
        }

        public bool IsNotBusy
        {
            get
            {
                return _isNotBusy;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public InviteContactsViewModel()
        {
            // Create the email addresses to invite
            EmailAddresses.Clear();
            for (int i = 0; i < EMAIL_COUNT; i++)
            {
                EmailAddresses.Add(new EmailAddressItem { Number = i + 1, EmailAddress = string.Empty });
            }
        }

        private void OnInviteContacts()
        {
            // Set back to true only inside the completion action, once every request has replied.
            this.IsNotBusy = false;

            var toBeInvited = new List<Invite>(EmailAddresses.Count);
            foreach (var emailAddress in EmailAddresses)
            {
                // Blank and whitespace-only fields are skipped, so the request count equals the
                // number of filled fields.
                if (!string.IsNullOrWhiteSpace(emailAddress.EmailAddress))
                {
                    toBeInvited.Add(new Invite
                    {
                        Profile = new Profile
                        {
                            Email = emailAddress.EmailAddress
                        }
                    });
                }
            }

            // invite them then
            int inviting = toBeInvited.Count;
            // A ConcurrentBag and Interlocked let callbacks that may arrive on different threads
            // record results without a lock.
            var invited = new ConcurrentBag<Profile>();

            var signUpComplete = new Action(() =>
            {
                // Runs after every reply but acts only on the last one. Example: three invites,
                // two succeed and one fails; the counter goes 3, 2, 1, 0, and at 0 two profiles
                // have been invited.
                if (inviting == 0)
                {
                    // Shown whenever at least one invite succeeded; the count gets a plural suffix
                    // unless it is exactly 1.
                    if (invited.Any())
                    {
                        DialogHelper.Instance.ShowDialogEx(null, 
                            Resources.InviteContactsViewModel_OnInviteContacts_Invitations_Sent,
                            string.Format(Resources.InviteContactsViewModel_OnInviteContacts_,
                                invited.Count,
                                 invited.Count != 1 ? Resources.InviteContactsViewModel_OnInviteContacts_s : ""),
                                 null,
                                 new[] { Resources.InviteContactsViewModel_OnInviteContacts_OK },
                                 SystemIcons.Information);
                    }

                    // In the example, 2 is not equal to 3, so the error branch runs instead of
                    // finishing the sign-up.
                    if (invited.Count == toBeInvited.Count)
                    {
                        // invited them all
                        EventManager.Instance.Send(new LoginCompletedEvent
                        {
                            IsNewlySignedUp = true,
                            PeopleInvited = invited.ToArray()
                        });
                    }
                    else
                    {
                        DialogHelper.Instance.ShowDialogEx(null,
                            Resources.InviteContactsViewModel_OnInviteContacts_Invalid_Email_Address,
                            Resources.InviteContactsViewModel_OnInviteContacts_Enter_a_valid_email_address_,
                            null,
                            new[] { Resources.InviteContactsViewModel_OnInviteContacts_OK },
                            SystemIcons.Error);

                        // clear the addresses that were invited
                        foreach (var item in EmailAddresses.Where(x => invited.Any(y => y.Email.Equals(x.EmailAddress, System.StringComparison.OrdinalIgnoreCase))))
                        {
                            item.EmailAddress = string.Empty;
                        }
                    }

                    this.IsNotBusy = true;
                }
            });

            foreach (var profile in toBeInvited)
            {
                EvmevoRepository<Invite>.Instance.Create(
                    profile,
                    ok =>
                    {
                        // Records the profile returned in the response, not the one built from the
                        // field.
                        invited.Add(ok.Profile);
                        Interlocked.Decrement(ref inviting);
                        signUpComplete();
                    },
                    err =>
                    {
                        // A failed invite lowers the counter but adds nothing to invited, which is
                        // how the completion action tells failures apart.
                        Interlocked.Decrement(ref inviting);
                        signUpComplete();
                    }, false);
            }
        }

        /// <summary>
        /// Invite contacts
        /// </summary>
        public ICommand InviteContacts
        {
            get
            {
                return new DelegateCommand(OnInviteContacts, CanExecuteInviteContacts);
            }
        }

        /// <summary>
        /// Skip Invitation
        /// </summary>
        public ICommand SkipInvite
        {
            get
            {
                return new DelegateCommand(OnSkipInvite);
            }
        }

        /// <summary>
        /// On Skip Invite
        /// </summary>
        private void OnSkipInvite()
        {
            // Finishes sign-up without the invited people that a full invite would attach.
            EventManager.Instance.Send(new LoginCompletedEvent
                {
                    IsNewlySignedUp = true
                });
        }

        /// <summary>
        /// Can Execute Invite Contacts
        /// </summary>
        /// <returns></returns>
        public bool CanExecuteInviteContacts()
        {
            // Enables Invite only when at least one field has non-whitespace text.
            return EmailAddresses.Any(emailItem => !string.IsNullOrWhiteSpace(emailItem.EmailAddress));
        }
    }
}
