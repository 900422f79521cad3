/*
 * Drives a contact picker whose title, button and group-message option depend on the DialogType
 * passed in. The constructor sets those display properties and stores the type. It then starts an
 * asynchronous contact load whose branch depends on that type. Loaded contacts are filtered and
 * their presence refreshed, then copied into AllContacts on the UI thread. The dialog ends in one
 * of three ways: submitting copies the selected contacts' profiles into SelectedProfiles, a
 * CloseContactViewEvent stores one profile in SelectedProfile, or the close command just closes.
 * Each way goes through CloseWindow.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class ContactSelectViewModel : BaseViewModel
    {
        private string TITLE_ROOM = Properties.Resources.ContactSelectViewModel_TITLE_ROOM;
        private string TITLE_CALL = Properties.Resources.ContactSelectViewModel_TITLE_CALL;
        private string TITLE_INVITE_OTHERS = Properties.Resources.ContactSelectViewModel__TITLE_INVITE_OTHERS;
        private string TITLE_MESSAGE = Properties.Resources.ContactSelectViewModel_TITLE_MESSAGE;
        private string BUTTON_CONTENT_ADD = Properties.Resources.ContactSelectViewModel_BUTTON_CONTENT_ADD;
        private string BUTTON_CONTENT_INVITE = Properties.Resources.ContactSelectViewMdoel_BUTTON_CONTENT_INVITE;

        /// <summary>
        /// Holds the contacts chosen in the view; it is read by CanExecute and OnSubmit.
        /// </summary>
        private ObservableCollection<Contact> selectedContacts = new ObservableCollection<Contact>();
        public ObservableCollection<Contact> SelectedContacts
        {
            get { return selectedContacts; }
            set { selectedContacts = value; }
        }

        /// <summary>
        /// Filled only by OnSubmit, so it stays empty when the dialog is closed any other way.
        /// </summary>
        public List<Profile> SelectedProfiles { get; private set; }

        /// <summary>
        /// Set only by the CloseContactViewEvent handler registered in the constructor.
        /// </summary>
        public Profile SelectedProfile { get; private set; }

        public ICommand CloseWindowCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    CloseWindow();
                });
            }
        }

        public ICommand CreateGroupMessageCommand
        {
            get { return new DelegateCommand(CreateGroupMessage); }
        }

        /// <summary>
        /// Closes the picker first and then broadcasts CreateGroupMessageEvent; it passes no
        /// contacts along.
        /// </summary>
        private void CreateGroupMessage()
        {
            CloseWindow();
            EventManager.Instance.Send(new CreateGroupMessageEvent());
        }

        private bool isLoadingData;
        public bool IsLoadingData
        {
            get { return isLoadingData; }
            set
            {
                this.SetValueAndRaiseEvent(ref isLoadingData, value, () => IsLoadingData, isLoadingData);
            }
        }

        private ObservableCollection<Contact> _allContacts = new ObservableCollection<Contact>();
        public ObservableCollection<Contact> AllContacts
        {
            get { return _allContacts; }
        }

        /// <summary>
        /// Call and Message leave ButtonContent empty and ButtonVisibile false, so no submit button
        /// shows for them. For Room with roomName "Lab", Title is TITLE_ROOM followed by "Lab".
        /// With the default empty roomName it is just TITLE_ROOM.
        /// </summary>
        public ContactSelectViewModel(DialogType type, string roomName = "", List<Profile> excepts = null)
        {
            switch (type)
            {
                case DialogType.Room:
                    Title = TITLE_ROOM + roomName;
                    ButtonContent = BUTTON_CONTENT_ADD;
                    ButtonVisibile = true;
                    NeedShowGroupMessage = false;
                    break;
                case DialogType.Call:
                    Title = TITLE_CALL;
                    NeedShowGroupMessage = false;
                    break;
                case DialogType.InviteOthers:
                    Title = TITLE_INVITE_OTHERS;
                    ButtonContent = BUTTON_CONTENT_INVITE;
                    ButtonVisibile = true;
                    NeedShowGroupMessage = false;
                    break;
                case DialogType.Message:
                    Title = TITLE_MESSAGE;
                    NeedShowGroupMessage = true;
                    break;
            }

            // Must be set before LoadContacts, which picks its repository from DialogType.
            this.DialogType = type;

            LoadContacts(excepts);
            SelectedProfiles = new List<Profile>();
            // Picking a single contact elsewhere raises this event: its profile becomes
            // SelectedProfile and the picker closes.
            EventManager.Instance.Register<CloseContactViewEvent>(this, arg =>
                                                                        {
                                                                            SelectedProfile = arg.contact.Profile;
                                                                            CloseWindow();
                                                                        });
        }

        /// <summary>
        /// IsLoadingData goes false either in the error callback or, on success, at the end of the
        /// UI-thread work in HandelResult. The final true argument to Load has no meaning shown
        /// here.
        /// </summary>
        private void LoadContacts(List<Profile> excepts)
        {
            IsLoadingData = true;
            AllContacts.Clear();
            if (this.DialogType == DialogType.Message)
            {
                // Message dialogs list every Contact. The other types load RegisteredContact
                // entries instead.
                EvmevoRepository<Contact>.Instance.Load(null, null,
                    (IList<Contact> contacts) =>
                    {
                        this.HandelResult(contacts, excepts);
                    },
                    (IEvmevoRepositoryError err) =>
                    {
                        LogManager.Instance.LogError("Error loading contacts...." + err.Message);
                        IsLoadingData = false;
                        err.ShowGeneralError();
                    }, true);
            }
            else
            {
                EvmevoRepository<RegisteredContact>.Instance.Load(null, null,
                    (IList<RegisteredContact> contacts) =>
                    {
                        this.HandelResult(contacts, excepts);
                    },
                    (IEvmevoRepositoryError err) =>
                    {
                        LogManager.Instance.LogError("Error loading contacts...." + err.Message);
                        IsLoadingData = false;
                        err.ShowGeneralError();
                    }, true);
            }

        }

        /// <summary>
        /// Generic so it can take either repository's result list; each item is converted with "as
        /// Contact".
        /// </summary>
        private void HandelResult<T>(IList<T> results, List<Profile> excepts)
        {
            List<Contact> contacts = new List<Contact>();
            foreach (T result in results)
            {
                contacts.Add(result as Contact);
            }

            LogManager.Instance.LogInfo(
                        string.Format("ContactSelectViewModel: Loaded {0} contacts successfully", contacts.Count));
            // The filter is a deferred LINQ query. It runs again on each enumeration, once in the
            // presence loop and once inside the UI-thread callback. The current user is always
            // removed.
            IEnumerable<Contact> tempContacts =
                    contacts.Where(x => x.Profile.IsCurrentUser == false);
            if (excepts != null)
            {
                // excepts is matched against each contact's Profile. A null list skips this
                // filter.
                tempContacts = tempContacts.Where(x => !excepts.Contains(x.Profile));
            }

            foreach (var tempContact in tempContacts)
            {
                PresenceManager.Instance.UpdateProfilePresence(tempContact.Profile);
            }

            // AllContacts is bound to the view, so it is cleared and refilled on the UI thread.
            // Clearing again here drops anything added since LoadContacts cleared it.
            // FinishToLoadManagedContactsEvent fires only after the list is complete.
            UIRunner.Instance.BeginInvoke(() =>
            {
                AllContacts.Clear();

                foreach (var tempContact in tempContacts)
                {
                    AllContacts.Add(tempContact);
                }

                EventManager.Instance.Send(new FinishToLoadManagedContactsEvent());
                IsLoadingData = false;
            });
        }

        public ICommand SubmitButtonCommand
        {
            get
            { return new DelegateCommand(OnSubmit, CanExecute); }
        }

        private bool CanExecute()
        {
            // Submit is enabled only while at least one contact is selected.
            return SelectedContacts.Count > 0;
        }

        private void OnSubmit()
        {
            // Cleared first so a repeated submit does not append profiles from an earlier one.
            SelectedProfiles.Clear();
            foreach (Contact contact in SelectedContacts)
            {
                SelectedProfiles.Add(contact.Profile);
            }
            CloseWindow();
        }

        private void CloseWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(ContactSelectViewModel));
        }

        private bool buttonVisibile;
        public bool ButtonVisibile
        {
            get { return buttonVisibile; }
            set { this.SetValueAndRaiseEvent(ref buttonVisibile, value, () => ButtonVisibile, buttonVisibile); }
        }

        private bool needShowGroupMessage;
        public bool NeedShowGroupMessage
        {
            get { return needShowGroupMessage; }
            set { this.SetValueAndRaiseEvent(ref needShowGroupMessage, value, () => NeedShowGroupMessage, needShowGroupMessage); }
        }

        private DialogType dialogType;
        public DialogType DialogType
        {
            get { return dialogType; }
            set { this.SetValueAndRaiseEvent(ref dialogType, value, () => DialogType, dialogType); }
        }

        private bool buttonEnabled;
        public bool ButtonEnabled
        {
            get { return buttonEnabled; }
            set { this.SetValueAndRaiseEvent(ref buttonEnabled, value, () => ButtonEnabled, buttonEnabled); }
        }

        private string buttonContent = string.Empty;
        public string ButtonContent
        {
            get { return buttonContent; }
            set { this.SetValueAndRaiseEvent(ref buttonContent, value, () => ButtonContent, buttonContent); }
        }

        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { this.SetValueAndRaiseEvent(ref title, value, () => Title, title); }
        }
    }
}
