/*
 * Backs a dialog for changing the current user's personalized link (vanity name). The constructor
 * records the user's existing name as both VanityName and originalName. Saving sends a create
 * request through the repository only when the name was changed, and always closes the window. The
 * create callbacks then report the outcome in separate dialogs.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System.Drawing;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class UpdatePersonalizedLinkViewModel : BaseViewModel
    {
        private string _vanityName = string.Empty;
        public string VanityName
        {
            get { return _vanityName; }
            set { this.SetValueAndRaiseEvent(ref _vanityName, value, () => VanityName); }
        }

        private string INVALID_LINK_MESSAGE = Properties.Resources.PersonalizedLink_INVALID_LINK_MESSAGE;

        private string originalName = string.Empty;

        private string _title = string.Empty;
        public string Title
        {
            get { return _title; }
            set { this.SetValueAndRaiseEvent(ref _title, value, () => Title); }
        }

        private string _promptText = string.Empty;
        public string PromptText
        {
            get { return _promptText; }
            set { this.SetValueAndRaiseEvent(ref _promptText, value, () => PromptText); }
        }

        /// <summary>
        /// Read fresh from UserManager on each access rather than cached.
        /// </summary>
        public Profile CurrentUser
        {
            get { return UserManager.Instance.GetUser(); }
        }

        private bool _isNewlyAdded;
        /// <summary>
        /// When true, a successful save shows no dialog.
        /// </summary>
        public bool IsNewlyAdded
        {
            get { return _isNewlyAdded; }
            set { this.SetValueAndRaiseEvent(ref _isNewlyAdded, value, () => IsNewlyAdded); }
        }
        public UpdatePersonalizedLinkViewModel(string title, string prompt, bool isNewlyAdded = false)
        {
            Title = title;
            PromptText = prompt;
            IsNewlyAdded = isNewlyAdded;

            // With no signed-in user both names start empty, so any non-blank entry counts as a
            // change.
            Profile u = UserManager.Instance.GetUser();
            VanityName = (u == null) ? string.Empty : u.VanityName;
            // Snapshot used by SavePersonalizedLink to skip a request when the name was not
            // edited.
            originalName = VanityName;
        }

        public ICommand CloseWindowCommand
        {
            get { return new DelegateCommand(CloseWindow); }
        }

        public ICommand SaveCommand
        {
            get { return new DelegateCommand(SavePersonalizedLink, CanExecuteSave); }
        }

        private bool CanExecuteSave()
        {
            // Blocks names that are empty or whitespace only; the server's length and syntax rules
            // are reported through the error callback instead.
            return !string.IsNullOrWhiteSpace(VanityName);
        }

        private void CloseWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(UpdatePersonalizedLinkViewModel));
        }

        private void SavePersonalizedLink()
        {
            // Example: a name loaded as "abc" and saved unchanged sends no request and only closes
            // the window.
            if (originalName != this.VanityName)
            {
                VanityName vanityName = new VanityName()
                {
                    Name = this.VanityName,
                };
                EvmevoRepository<VanityName>.Instance.Create(
                    vanityName,
                    (VanityName ok) =>
                    {
                        // A successful change shows an information dialog only for a link that was
                        // not newly added.
                        if (!IsNewlyAdded)
                        {
                            DialogHelper.Instance.ShowDialogEx(
                                            owner: null,
                                            title: Properties.Resources.PersonalizedLink_ChangedErr,
                                            message: string.Empty,
                                            details: Properties.Resources.PersonalizedLink_ChangeErrString,
                                            buttons: new string[] { "OK" },
                                            icon: SystemIcons.Information,
                                            alwayShowAtTop: null,
                                            dialogInstance: null);
                        }
                    },
                    (IEvmevoRepositoryError err) =>
                    {
                        // The error tests run in order and the first match picks the dialog.
                        // Too-short and invalid-syntax errors show the same title and
                        // INVALID_LINK_MESSAGE. Anything unmatched falls through to
                        // ShowGeneralError.
                        if (err.IsPaywallDisabledError())
                        {
                            PaywallSettingHelper.ShowPaywallSettingDisabledDialog(Properties.Resources.PersonalizedLink_EvmevoProRequired);
                        }
                        else if (Models.VanityName.IsVanityNameConferenceBridgeDisabledError(err))
                        {
                            DialogHelper.Instance.ShowDialogEx(
                                owner: null,
                                title: Properties.Resources.EditMembersViewModel_OnRemoveMembers_Error,
                                message: Properties.Resources.PersonalizedLink_ErrConfBridge,
                                details: null,
                                buttons: new string[] { Properties.Resources.RoomViewModel_DoSend_OK },
                                icon: SystemIcons.Exclamation,
                                alwayShowAtTop: null,
                                dialogInstance: null);
                        }
                        else if (Models.VanityName.IsVanityNameTooShortError(err))
                        {
                            DialogHelper.Instance.ShowDialogEx(
                                owner: null,
                                title: Properties.Resources.PersonalizedLink_Invalid_Title,
                                message: INVALID_LINK_MESSAGE,
                                details: null,
                                buttons: new string[] { Properties.Resources.RoomViewModel_DoSend_OK },
                                icon: SystemIcons.Exclamation,
                                alwayShowAtTop: null,
                                dialogInstance: null);
                        }
                        else if (Models.VanityName.IsVanityNameInvalidSyntaxError(err))
                        {
                            DialogHelper.Instance.ShowDialogEx(
                                owner: null,
                                title: Properties.Resources.PersonalizedLink_Invalid_Title,
                                message: INVALID_LINK_MESSAGE,
                                details: null,
                                buttons: new string[] { Properties.Resources.RoomViewModel_DoSend_OK },
                                icon: SystemIcons.Exclamation,
                                alwayShowAtTop: null,
                                dialogInstance: null);
                        }
                        else if (Models.VanityName.IsVanityNameTakenEror(err))
                        {
                            // The message embeds the VanityName property as it is when the
                            // callback runs.
                            DialogHelper.Instance.ShowDialogEx(
                                owner: null,
                                title: Properties.Resources.PersonalizedLink_ErrNotAvailable,
                                message: string.Format(Properties.Resources.PersonalizedLink_ErrNotAvailableString, VanityName),
                                details: null,
                                buttons: new string[] { Properties.Resources.RoomViewModel_DoSend_OK },
                                icon: SystemIcons.Exclamation,
                                alwayShowAtTop: null,
                                dialogInstance: null);
                        }
                        else
                        {
                            err.ShowGeneralError();
                        }
                    });
            }
            // Runs right after Create is called, whether or not the name changed, and does not
            // wait for Create's outcome. Any result dialog therefore appears on its own.
            CloseWindow();
        }
    }
}
