/*
 * Holds an edited copy of a room's name and open setting and saves both with one settings request.
 * The edits live in NameToChange and PrivacyToChange, and the ChatRoom object itself is never
 * changed here. IsNotBusy is false while the request runs. The window closes only after a
 * successful save or on Cancel.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Properties;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    /// <summary>
    /// Edit Room - View Model
    /// </summary>
    public class EditRoomViewModel : BaseViewModel
    {
        public ChatRoom ChatRoom { get; set; }

        /// <summary>
        /// Room name that is being modified.
        /// </summary>
        public string NameToChange { get; set; }

        /// <summary>
        /// Privacy setting that is being modified.
        /// </summary>
        public bool PrivacyToChange { get; set; }

        /// <summary>
        /// Starts true and is false only between sending the save request and getting either
        /// callback.
        /// </summary>
        private bool _isNotBusy = true;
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
        internal EditRoomViewModel(ChatRoom chatRoom)
        {
            this.ChatRoom = chatRoom;

            // Initial values
            NameToChange = chatRoom.Name;
            // Seeded from the room so an unchanged Save sends the current values back.
            PrivacyToChange = chatRoom.IsOpen;
        }

        /// <summary>
        /// Save command
        /// </summary>
        /// <value>The save command.</value>
        public ICommand SaveCommand
        {
            get
            {
                return new DelegateCommand(
                    () =>
                        {
                            // The settings carry the room and both edited values together in a
                            // single request.
                            var settings = new ChatRoomSettings
                            {
                                ChatRoom = ChatRoom,
                                IsOpen = this.PrivacyToChange,
                                Name = this.NameToChange
                            };

                            // Cleared before the request goes out and set back in both the success
                            // and the error callback, so it never stays false after a reply.
                            IsNotBusy = false;

                            EvmevoRepository<ChatRoomSettings>.Instance.Put(
                                settings,
                                (ChatRoomSettings ok) =>
                                    {
                                        IsNotBusy = true;
                                        LogManager.Instance.LogInfo("EditRoomViewModel: Successfully updated room settings");
                                        // Close the window
                                        WindowManager.Instance.CloseWindow(typeof(EditRoomViewModel));
                                    },
                                (IEvmevoRepositoryError err) =>
                                    {
                                        IsNotBusy = true;
                                        LogManager.Instance.LogError("Error updating room settings..." + err.Message);
                                        err.ShowGeneralError();
                                    });
                        },
                    () => !string.IsNullOrWhiteSpace(this.NameToChange));
            }
        }

        /// <summary>
        /// Cancel command
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(
                    () =>
                    {
                        // Close the window
                        WindowManager.Instance.CloseWindow(typeof(EditRoomViewModel));
                    });
            }
        }
    }
}
