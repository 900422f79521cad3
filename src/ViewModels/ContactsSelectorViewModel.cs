/*
 * Backs a contact picker window whose contacts are either loaded from the cached user contacts and
 * then refreshed from the repository, or built from a supplied profile list. The user flags
 * contacts through the select commands, and ConfirmCommand is enabled only while at least one
 * contact is flagged. Confirming stores the flagged profiles in SelectedProfiles and cancelling
 * sets it to null, so a caller reads SelectedProfiles after the window closes to learn the result.
 * When Title equals the group-call resource text, only registered profiles may be flagged.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class ContactsSelectorViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Read-only reference; the list is cleared and refilled in place, so bindings keep the
        /// same collection.
        /// </summary>
        private ObservableCollection<Contact> _contacts = new ObservableCollection<Contact>();
        private string _title = "";
        private bool _isNotBusy = true;
        private bool _isForAddPresenters = false;
        private string _confirmButtonContent = "";
        public List<Profile> SelectedProfiles { get; private set; }

        public ObservableCollection<Contact> Contacts
        {
            get { return _contacts; }
        }

        public string Title
        {
            get { return _title; }
            private set
            {
                SetValueAndRaiseEvent(ref _title, value, () => Title);
            }
        }

        public string PromptText { get; set; }

        public bool IsNotBusy
        {
            get { return _isNotBusy; }
            set
            {
                SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy);
            }
        }

        public bool IsForAddPresenters
        {
            get { return _isForAddPresenters; }
            set
            {
                SetValueAndRaiseEvent(ref _isForAddPresenters, value, () => IsForAddPresenters);
            }
        }

        public string ConfirmButtonContent
        {
            get { return _confirmButtonContent; }
            private set
            {
                SetValueAndRaiseEvent(ref _confirmButtonContent, value, () => ConfirmButtonContent);
            }
        }
        #endregion

        #region Commands
        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(CloseContactsSelectorWindow);
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                // The predicate scans Contacts on every evaluation, e.g. zero flagged contacts
                // gives false and one flagged contact gives true.
                return new DelegateCommand(OnConfirm, () =>
                {
                    return Contacts.Any(x => x.Flag);
                });
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                return new DelegateCommand(OnSelectAll);
            }
        }

        public ICommand UnselectAllCommand
        {
            get
            {
                return new DelegateCommand(OnUnselectAll);
            }
        }

        public ICommand SelectContactCommand
        {
            get
            {
                return new DelegateCommandWithParam<Contact>(OnSelectContact);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Starts busy and triggers the two-stage load; excepts removes matching profiles and
        /// onlyRegisteredContacts keeps only registered ones.
        /// </summary>
        internal ContactsSelectorViewModel(string title, string confirmButtonContent, List<Profile> excepts = null, bool onlyRegisteredContacts = false, string prompt = null)
        {
            Title = title;
            ConfirmButtonContent = confirmButtonContent;
            IsNotBusy = false;
            PromptText = prompt;

            LoadContacts(excepts, onlyRegisteredContacts);
        }

        /// <summary>
        /// Nothing is loaded here: each given profile becomes an unflagged Contact, so the view is
        /// not busy from the start.
        /// </summary>
        internal ContactsSelectorViewModel(string title, List<Profile> profiles, string confirmButtonContent, string prompt = null, bool isForAddPresenters = false)
        {
            Title = title;
            ConfirmButtonContent = confirmButtonContent;
            IsNotBusy = true;
            IsForAddPresenters = isForAddPresenters;
            PromptText = prompt;

            foreach (var profile in profiles)
            {
                Contact contact = new Contact()
                {
                    Profile = profile,
                            Flag = false
                        };
                Contacts.Add(contact);
            }
        }
        #endregion

        #region Private Methods
        private void LoadContacts(List<Profile> excepts, bool onlyRegisteredContacts)
        {
            // Stage one shows cached contacts synchronously on the UI thread; IsNotBusy becomes
            // true here only when the cache has entries, otherwise it waits for the repository
            // result.
            Contacts.Clear();
            IEnumerable<Contact> localContacts = UserManager.Instance.GetUserContacts();
            if (localContacts != null && localContacts.Count() > 0)
            {
                if (onlyRegisteredContacts)
                {
                    localContacts = localContacts.Where(x => x.Profile.IsRegistered);
                }

                if (excepts != null)
                {
                    // Contains relies on Profile equality, so a profile in excepts removes every
                    // contact whose Profile compares equal to it.
                    localContacts = localContacts.Where(x => !excepts.Contains(x.Profile));
                }

                UIRunner.Instance.Invoke(() =>
                {
                    foreach (var contact in localContacts)
                    {
                        Contacts.Add(contact);
                    }

                    IsNotBusy = true;
                });
            }

            // Stage two refreshes from the repository; on success it stores a copy in the user
            // cache, drops the current user and applies the same filters before replacing the
            // list.
            EvmevoRepository<Contact>.Instance.Load(null,null, contacts =>
            {
                LogManager.Instance.LogInfo(string.Format("ContactsSelectorViewModel: Loaded {0} contacts successfully", contacts.Count));
                UserManager.Instance.SaveUserContacts(CopyHelper.Copy(contacts));
                // tempContacts is a deferred LINQ query, so its filters run again on each
                // enumeration: once for the presence updates and once when the list is filled.
                var tempContacts = contacts.Where(x => !x.Profile.IsCurrentUser);
                if (onlyRegisteredContacts)
                {
                    tempContacts = tempContacts.Where(x => x.Profile.IsRegistered);
                }

                if (excepts != null)
                {
                    tempContacts = tempContacts.Where(x => !excepts.Contains(x.Profile));
                }

                foreach (var contact in tempContacts)
                {
                    PresenceManager.Instance.UpdateProfilePresence(contact.Profile);
                }

                // BeginInvoke queues the replacement without waiting; the clear-and-refill runs
                // while IsNotBusy is false and swaps the cached entries for the fresh ones.
                UIRunner.Instance.BeginInvoke(() =>
                {
                    IsNotBusy = false;
                    Contacts.Clear();
                    foreach (var contact in tempContacts)
                    {
                        Contacts.Add(contact);
                    }
                    IsNotBusy = true;
                });
            }, (err) =>
            {
                // On failure the cached entries stay in place; the error is logged, the busy state
                // is cleared and a general error is shown.
                LogManager.Instance.LogError("Error loading contacts...." + err.Message);
                IsNotBusy = true;
                            err.ShowGeneralError(false);
                        }, true);
        }

        private void CloseContactsSelectorWindow()
        {
            // Null marks a cancelled selection, as distinct from the list that OnConfirm fills.
            SelectedProfiles = null;
            WindowManager.Instance.CloseWindow(typeof(ContactsSelectorViewModel));
        }

        private void OnConfirm()
        {
            WindowManager.Instance.CloseWindow(typeof(ContactsSelectorViewModel));
            // Collects the profiles of flagged contacts only, in the order they appear in
            // Contacts.
            SelectedProfiles = Contacts.Where(x => x.Flag).Select(x => x.Profile).ToList();
        }

        private void OnSelectAll()
        {
            // Affects visible contacts only; in group-call mode unregistered ones are skipped,
            // e.g. three visible contacts with one unregistered end with two flagged.
            foreach (var contact in Contacts.Where(x => x.IsVisible))
            {
                if (contact.Profile.IsRegistered || !Title.Equals(Resources.ContactsSelectorViewModel_OnSelectAll_Group_Call))
                {
                    contact.Flag = true;
                }
            }
        }

        private void OnUnselectAll()
        {
            // Hidden contacts keep whatever flag they had.
            foreach (var contact in Contacts.Where(x => x.IsVisible))
            {
                contact.Flag = false;
            }
        }

        private void OnSelectContact(Contact contact)
        {
            // A null parameter, or an unregistered contact in group-call mode, leaves the flag
            // unchanged.
            if (contact != null)
            {
                if (contact.Profile.IsRegistered || !Title.Equals(Resources.ContactsSelectorViewModel_OnSelectAll_Group_Call))
                {
                    contact.Flag = !contact.Flag;
                }
            }
        }
        #endregion
    }
}
