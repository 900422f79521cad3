/*
 * Shows suggested contacts copied from the constructor's list, with commands to invite one or drop
 * one from the suggestions. Each command works on the SuggestedContact passed as its parameter. It
 * sets that contact's Tips and IsBusy before the server call and again in the success or error
 * callback, so each row shows its own progress. A successful invite also sends a
 * ContactSelectedEvent for the invited profile on the UI thread.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.ViewModels
{
    public class SuggestedContactsViewModel
        : BaseViewModel
    {
        private bool _isBusy = false;
        /// <summary>
        /// Readonly and filled once in the constructor, so the collection behind Contacts is never
        /// replaced and bindings to it stay valid.
        /// </summary>
        public readonly ObservableCollection<SuggestedContact> _contacts = new ObservableCollection<SuggestedContact>();

        //Constructor
        public SuggestedContactsViewModel(IList<SuggestedContact> contacts)
        {
            // Copies each item in order, so later changes to the caller's list do not show up
            // here.
            foreach (var c in contacts)
            {
                _contacts.Add(c);
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isBusy, value, () => IsBusy);
            }
        }

        public ObservableCollection<SuggestedContact> Contacts
        {
            get
            {
                return _contacts;
            }
        }

        public ICommand CloseWindowCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    WindowManager.Instance.CloseWindow(typeof(SuggestedContactsViewModel));
                });
            }
        }

        public ICommand InviteToEvmevoCommand
        {
            get
            {
                return new DelegateCommandWithParam<SuggestedContact>((contact) =>
                {
                    // IsBusy takes three values in this flow: true while the request runs, false
                    // after success and null after failure.
                    contact.Tips = "Invitation sending...";
                    contact.IsBusy = true;

                    Invite invite = new Invite()
                    {
                        Profile = new Profile()
                        {
                            Email = contact.Email
                        }
                    };

                    // The success path uses the returned invite's Id for logging and its Profile
                    // for the event, not the contact passed in.
                    invite.Create((inv) =>
                    {
                        contact.Tips = "Invitation sent";
                        contact.IsBusy = false;
                        LogManager.Instance.LogInfo(string.Format("SuggestedContactsViewModel: Successfully invited person : {0}", inv.Id));

                        UIRunner.Instance.BeginInvoke(() =>
                        {
                            EventManager.Instance.Send(new Events.ContactSelectedEvent() { Receiver = inv.Profile });
                        });
                        
                    }, (err) =>
                    {
                        LogManager.Instance.LogError("Error inviting person..." + err.Message);
                        contact.Tips = "Failed, please retry";
                        contact.IsBusy = null;
                    });
                });
            }
        }

        public ICommand RemoveSuggestedContactCommand
        {
            get
            {
                return new DelegateCommandWithParam<SuggestedContact>((contact) =>
                {
                    contact.Tips = "Removing...";
                    contact.IsBusy = true;

                    // Rejection sends the contact's Id as Profile_Id. The contact stays in
                    // Contacts and is only marked Removed.
                    RejectedContactSuggestion suggestion = new RejectedContactSuggestion()
                    {
                        Profile_Id = contact.Id
                    };

                    EvmevoRepository<RejectedContactSuggestion>.Instance.Create(suggestion, (ok) =>
                    {
                        contact.Tips = "Removed";
                        contact.IsBusy = false;
                        LogManager.Instance.LogInfo(string.Format("SuggestedContactsViewModel: Successfully rejected suggested contact : {0}", contact.Id));
                    }, (err) =>
                    {
                        LogManager.Instance.LogError("Error rejecting suggested contact..." + err.Message);
                        contact.Tips = "Failed, please retry";
                        contact.IsBusy = null;
                    }, true);
                });
            }
        }
    }
}
