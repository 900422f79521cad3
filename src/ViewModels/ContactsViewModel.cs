/*
 * Backs a contact picker window. The constructor fills Contacts first from the locally cached
 * list, then replaces it with a fresh repository load, which also updates presence and re-caches
 * the result. Every change to FilterText reapplies Contact.FilterByName to the collection, and
 * both loads reapply the current filter. Selecting a contact by command or with Enter closes the
 * window and leaves the choice in SelectedProfile, while closing without a choice clears it.
 * Keyboard navigation relies on the ListBox handed in through LoadedCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;

using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Helpers;
using System.Windows.Threading;

namespace RenveDex.ViewModels {
    public class ContactsViewModel : BaseViewModel {
        private ObservableCollection<Contact> _contacts = new ObservableCollection<Contact>();
        private string _title = string.Empty;
        private string _filterText = string.Empty;
        private bool _needShowGroupMessage = false;
        /// <summary>
        /// Set only by LoadedCommand. OnKeyDown dereferences it, so key handling needs that Loaded
        /// binding to have run first.
        /// </summary>
        private ListBox Control;
        private bool _isNotBusy = true;

        public ObservableCollection<Contact> Contacts {
            get { return _contacts; }
        }

        public string Title {
            get { return _title; }            
            private set { SetValueAndRaiseEvent(ref _title, value, () => Title); }
        }

        public bool NeedShowGroupMessage {
            get { return _needShowGroupMessage; }
            private set { SetValueAndRaiseEvent(ref _needShowGroupMessage, value, () => NeedShowGroupMessage); }
        }

        public Profile SelectedProfile { get; private set; }

        public string FilterText {
            get { return _filterText; }
            set {
                SetValueAndRaiseEvent(ref _filterText, value, () => FilterText);
                Contact.FilterByName(Contacts, value);
            }
        }

        public bool IsNotBusy {
            get { return _isNotBusy; }
            set { SetValueAndRaiseEvent(ref _isNotBusy, value, () => IsNotBusy); }
        }

        /// <summary>
        /// IsNotBusy starts false and is set back to true by whichever load completes on the UI
        /// thread.
        /// </summary>
        internal ContactsViewModel(string title = "", bool needShowGroupMessage = false, bool onlyRegisteredContacts = false) {
            Title = title;
            NeedShowGroupMessage = needShowGroupMessage;
            IsNotBusy = false;
            LoadContacts(onlyRegisteredContacts);
        }

        private void LoadContacts(bool onlyRegisteredContacts) {
            Contacts.Clear();

            List<Contact> localContacts = UserManager.Instance.GetUserContacts();

            // Cached contacts are shown right away, sorted by full name and optionally limited to
            // registered profiles. With an empty cache, IsNotBusy stays false until the remote
            // load finishes.
            if (localContacts != null && localContacts.Count > 0) {
                UIRunner.Instance.Invoke(() => {
                    foreach (Contact contact in localContacts.OrderBy(x => x.Profile.FullName)) {
                        if (!onlyRegisteredContacts || contact.Profile.IsRegistered)
                            Contacts.Add(contact);
                    }
                    Contact.FilterByName(Contacts, _filterText);

                    IsNotBusy = true;
                });
            }

            // Presence updates and the cache save run in the load callback itself; only the
            // collection rebuild is posted to the UI thread. Unlike the cached pass, this pass
            // excludes the current user's own profile.
            EvmevoRepository<Contact>.Instance.Load(null, null, (contacts) => {
                foreach (Contact contact in contacts) {
                    PresenceManager.Instance.UpdateProfilePresence(contact.Profile);
                }

                UserManager.Instance.SaveUserContacts(contacts);

                UIRunner.Instance.BeginInvoke(() => {
                    IsNotBusy = false;
                    Contacts.Clear();

                    foreach (Contact contact in contacts.Where(x => !x.Profile.IsCurrentUser).OrderBy(x => x.Profile.FullName)) {
                        if (!onlyRegisteredContacts || contact.Profile.IsRegistered)
                            Contacts.Add(contact);
                    }
                    Contact.FilterByName(Contacts, _filterText);

                    IsNotBusy = true;
                });
            }, (err) => {
                LogManager.Instance.LogError("Error loading contacts...." + err.Message);
                IsNotBusy = true;
                err.ShowGeneralError(true);
            }, true);
        }

        public ICommand LoadedCommand {
            get {
                // Captures the ListBox from the view's Loaded event so that OnKeyDown can read its
                // selection and items.
                return new DelegateCommandWithParam<ListBox>((ctrl) => {
                    Control = ctrl;
                });
            }
        }


        public ICommand CloseContactWindowCommand {
            get {
                return new DelegateCommand(CloseContactWindow);
            }
        }

        public ICommand SelectContactCommand {
            get {
                return new DelegateCommandWithParam<Contact>(SelectContact);
            }
        }

        public ICommand CreateGroupMessageCommand {
            get {
                return new DelegateCommand(CreateGroupMessage);
            }
        }

        public ICommand KeyDownCommand {
            get {
                return new DelegateCommandWithParam<System.Windows.Input.KeyEventArgs>(OnKeyDown);
            }
        }

        private void CloseContactWindow() {
            // Clearing SelectedProfile marks the window as closed without a choice.
            SelectedProfile = null;
            WindowManager.Instance.CloseWindow(typeof(ContactsViewModel));
        }

        private void CreateGroupMessage() {
            CloseContactWindow();
            EventManager.Instance.Send(new Events.CreateGroupMessageEvent());
        }

        private void SelectContact(Contact selectedContact) {
            // A null contact is ignored and the window stays open.
            if (selectedContact != null) {
                WindowManager.Instance.CloseWindow(typeof(ContactsViewModel));
                SelectedProfile = selectedContact.Profile;
            }
        }

        private void OnKeyDown(System.Windows.Input.KeyEventArgs args) {
            switch (args.Key) {
                case System.Windows.Input.Key.Enter:
                // Uses SelectedIndex as an index into Contacts, relying on the list box items
                // being in the same order. The key is marked handled even when no row is selected.
                if (Control.SelectedIndex >= 0)
                    SelectContact(Contacts[Control.SelectedIndex]);
                args.Handled = true;
                break;

            case System.Windows.Input.Key.Up:
                // Walks back from the selection to the nearest visible contact. For example, with
                // index 3 selected and item 2 hidden, Take(3).Reverse() yields items 2, 1, 0, so
                // item 1 is chosen. At the top, or with no selection, nothing changes.
                var i = Control.SelectedIndex;
                var itemAbove = Control.Items.Cast<Contact>().Take(i).Reverse().FirstOrDefault(x => x.IsVisible);
                if (itemAbove != null) {
                    Control.SelectedItem = itemAbove;
                    Control.ScrollIntoView(itemAbove);
                }

                break;

            case System.Windows.Input.Key.Down:
                var j = Control.SelectedIndex;
                // Moves to the next visible contact after the selection. With no selection (-1),
                // Skip(0) starts from the first item.
                var itemBelow = Control.Items.Cast<Contact>().Skip(j + 1).FirstOrDefault(x => x.IsVisible);
                if (itemBelow != null) {
                    Control.SelectedItem = itemBelow;
                    Control.ScrollIntoView(itemBelow);
                }

                break;
            }
        }
    }
}
