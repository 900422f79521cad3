/*
 * Backs the invite dialog. The constructor wires the commands and requests contact suggestions
 * once. On success it stores the list and sets IsSuggestedContactsEnabled. On failure it logs the
 * error and shows a general error. CreateInvite sends an Invite that carries only the typed email
 * and closes the dialog right after the call. The outcome is reported from the callbacks: a
 * self-invite error, a success message that depends on registration plus a ContactSelectedEvent,
 * or one of three error dialogs. OpenSuggestionsCommand closes the dialog and then shows either
 * the suggestions window or an information dialog.
 */
using RenveDex.Views;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Models;
using RenveDex.Managers;
using System.Drawing;
using System.Collections.Generic;

using RenveDex.Models.Repositories;
using RenveDex.Events;

namespace RenveDex.ViewModels
{
    public class InviteViewModel : BaseViewModel
    {
        #region Constructor

        public InviteViewModel()
        {
            CloseInviteWindowCommand = new DelegateCommand(CloseInviteWindow);
            // CanExecute uses IsNullOrEmpty, unlike the room dialog's whitespace test, so an
            // address made only of spaces still enables the command.
            CreateInviteCommand = new DelegateCommand(CreateInvite, CanExecute);

            
            IEvmevoRepository<ContactSuggestion> db = EvmevoRepository<ContactSuggestion>.Instance;

            db.Get(null, null, (ContactSuggestion ok) =>
            {
                // The list is stored before the flag is raised, so anything reacting to the
                // IsSuggestedContactsEnabled change already sees the suggestions. After an error
                // the flag stays false.
                _suggestedContacts = ok.Suggestions;
                IsSuggestedContactsEnabled = true;


            }, (err) => { 

                LogManager.Instance.LogError("Error loading suggested contacts..." + err.Message);
                err.ShowGeneralError(false);

            });

        }

        #endregion

        #region Can Execute

        bool CanExecute()
        {
            return !string.IsNullOrEmpty(_email);
        }

        #endregion

        #region Properties

        public string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                SetValueAndRaiseEvent(ref _email, value, () => Email);
            }
        }


        private List<SuggestedContact> _suggestedContacts;
        private bool _isSuggestedContactsEnabled;
        public bool IsSuggestedContactsEnabled
        {
            get 
            {
                return _isSuggestedContactsEnabled;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isSuggestedContactsEnabled, value, () => IsSuggestedContactsEnabled);
            }
        }
        #endregion
        #region Commands

        public ICommand CloseInviteWindowCommand
        {
            get;
            private set;
        }

        public ICommand CreateInviteCommand
        {
            get;
            private set;
        }

        public ICommand OpenSuggestionsCommand
        {
            get
            {
                // Each read of the property builds a new command. It has no CanExecute, so it is
                // always enabled whether or not suggestions have loaded.
                return new DelegateCommand(() =>
                {
                    // The invite window closes first, so the suggestions window or the dialog
                    // takes its place.
                    CloseInviteWindow();

                    // A null list means the request has not succeeded (it is still pending or it
                    // failed). That case and an empty list both show the information dialog
                    // instead of an empty window.
                    if (_suggestedContacts != null && _suggestedContacts.Count > 0)
                    {
                        WindowManager.Instance.ShowModalWindow(typeof(SuggestedContactsViewModel), true, new SuggestedContactsViewModel(_suggestedContacts));
                    }
                    else
                    {
                        DialogHelper.Instance.ShowDialogEx(null, 
                             "People You May Know",
                            "There are currently no people that we can suggest to invite.",
                             null,
                             new string[] {"OK"},
                             SystemIcons.Information);
                    }
                });
            }
        }

        #endregion

        #region Handlers


        private void CloseInviteWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(InviteViewModel));
        }

        private void CreateInvite()
        {
            Invite model = new Invite();
            model.Profile = new Profile();
            model.Profile.Email = Email;


            model.Create((Invite inv) =>
            {
                // The server still returns an Invite when the address is the user's own, so this
                // is handled here as an error rather than in the error callback.
                if (inv.Profile.IsCurrentUser)
                {
                    DialogHelper.Instance.ShowDialogEx(this,
                        "Add Contacts Error",
                        "It's not possible to add yourself to your Evmevo contacts.",
                        null,
                        new string[] { "OK" },
                        SystemIcons.Error);

                }
                else
                {

                    LogManager.Instance.LogInfo(string.Format("InviteViewModel: Successfully invited person : {0}", inv.Id));

                    string[] buttons = new string[] { "OK" };
                    string registeredMessage = string.Format("We've added {0} to your Evmevo contacts.", inv.Profile.Email);
                    string unregisteredMessage = string.Format("We've sent a request to {0}.\r\nOnce they have accepted, they will appear in your Evmevo contacts.", inv.Profile.Email);
                    // For example, an Invite whose profile IsRegistered gets the "added" text, and
                    // otherwise the "request sent" text naming the same email.
                    string message = inv.Profile.IsRegistered ? registeredMessage : unregisteredMessage;

                    DialogHelper.Instance.ShowDialogEx(this,
                        "Invite Successful",
                         message,
                         string.Empty,
                         buttons,
                         SystemIcons.Information,
                         (int ret) => { });

                    // The event is queued through UIRunner rather than sent inline. Its receiver
                    // is the profile returned by the server, not the locally built one.
                    UIRunner.Instance.BeginInvoke(() => EventManager.Instance.Send(new ContactSelectedEvent()
                    {
                        Receiver = inv.Profile
                    }));


                }


            }, (err) =>
            {
                LogManager.Instance.LogError("Error inviting person..." + err.Message);

                //invalid email provided: server will send back a response with a status of 422
                if(err.Code == 422)
                {
                    DialogHelper.Instance.ShowDialogEx(this,
                                "Invalid Email Address",
                               "Enter a valid email address.",
                                null,
                                new string[] { "OK" },
                                SystemIcons.Error);
                }
                else if (err.IsRolePermissionDisabled())
                {
                    RolePermissionHelper.ShowRolePermissionDisabledDialog("Your administrator has disabled the ability to add a contact.", null);
                }
                else
                {
                    err.ShowGeneralError(true);
                }
            
            });


            // The window closes as soon as Create returns, so its result dialogs are shown with
            // this view model as owner after the dialog has gone.
            CloseInviteWindow();
        }

        #endregion
    }
}
