/*
 * Lets the user pick a chat room from a list that the repository loads when the view model is
 * constructed. It also offers commands that move a list box selection up or down. Loading clears
 * the current list, and the success callback then replaces Rooms with a new collection. The
 * failure callback logs and shows a general error instead. Both callbacks set IsNotBusy to true,
 * which starts out false. Picking a room closes the picker and broadcasts a RoomSelectedEvent
 * carrying it. Creating a room closes the picker before opening the create-room window modally.
 */
using System.Collections.ObjectModel;
using System.Windows;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using System.Windows.Input;
using RenveDex.Models.Repositories;
using RenveDex.Models;
using System.Collections.Generic;
using System.Windows.Controls;
using EventManager = RenveDex.Managers.EventManager;

namespace RenveDex.ViewModels
{
    public class RoomsPickerViewModel : BaseViewModel
    {
        #region Locks

        /// <summary>
        /// Handed to SetValueAndRaiseEvent when Rooms is replaced; only that setter uses it.
        /// </summary>
        private object _roomsLock = new object();

        #endregion

        private ObservableCollection<ChatRoom> _rooms = new ObservableCollection<ChatRoom>();
        public ObservableCollection<ChatRoom> Rooms
        {
            get
            {
                return this._rooms;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this._rooms, value, () => this.Rooms, _roomsLock);
            }
        }

        /// <summary>
        /// Starts false and becomes true once LoadRooms finishes, on success or failure; nothing in
        /// this class sets it back to false.
        /// </summary>
        private bool _isNotBusy;
        public bool IsNotBusy
        {
            get
            {
                return this._isNotBusy;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this._isNotBusy, value, () => this.IsNotBusy);
            }
        }

        #region Constructor
        public RoomsPickerViewModel()
        {
            // These two commands are created once here, unlike the others below, which build a new
            // instance on every read.
            CloseRoomsPickerWindowCommand = new DelegateCommand(this.CloseRoomsPickerWindow);
            SelectRoomCommand = new DelegateCommandWithParam<ChatRoom>(SelectRoom);
            Init();
        }

        private void Init()
        {
            this.LoadRooms();
        }

        #endregion

        #region load data services

        /// <summary>
        /// Updates the rooms lists
        /// </summary>
        private void LoadRooms()
        {
            // The existing collection is cleared in place first; on success it is not refilled but
            // replaced with a new instance, which raises a change notification for Rooms.
            Rooms.Clear();
            EvmevoRepository<ChatRoom>.Instance.Load(null, null, delegate(IList<ChatRoom> rooms)
            {
                this.Rooms = new ObservableCollection<ChatRoom>(rooms);
                LogManager.Instance.LogInfo("Number of chat rooms loaded: " + rooms.Count);
                this.IsNotBusy = true;
            }, delegate(IEvmevoRepositoryError err)
            {
                LogManager.Instance.LogError("Error loading rooms...." + err.Message);
                // Set on the error path too, so IsNotBusy turns true whether the load succeeds or
                // fails.
                this.IsNotBusy = true;
                err.ShowGeneralError(true);
            }, true);
        }

        #endregion

        #region Commands

        public ICommand CloseRoomsPickerWindowCommand { get; private set; }
        public ICommand SelectRoomCommand { get; private set; }
        public ICommand CreateNewRoomCommand { 
            get
            {
                return new DelegateCommand(this.CreateNewRoom);
            }
        }

        public ICommand MoveUpCommand
        {
            get { 
                return new DelegateCommandWithParam<ListBox>(
                    (listBox) => 
                    {
                        // Stops at the first item; with no selection SelectedIndex is -1, so
                        // nothing happens.
                        if (listBox.SelectedIndex > 0)
                        {
                            listBox.SelectedIndex--;
                        }
                    }
                );
            }
        }

        public ICommand MoveDownCommand
        {
            get
            {
                return new DelegateCommandWithParam<ListBox>(
                    (listBox) =>
                    {
                        // Stops at the last item: with 3 items the index moves only from 0 or 1;
                        // on an empty list Count - 1 is -1 and a selection of -1 fails the test.
                        if (listBox.SelectedIndex < listBox.Items.Count - 1)
                        {
                            listBox.SelectedIndex++;
                        }
                    }
                );
            }
        }

        #endregion

        #region Command methods

        private void CloseRoomsPickerWindow()
        {
            WindowManager.Instance.CloseWindow(typeof(RoomsPickerViewModel));
        }

        private void CreateNewRoom()
        {
            // The picker is closed before the create-room window opens modally.
            this.CloseRoomsPickerWindow();
            WindowManager.Instance.ShowModalWindow(typeof(CreateRoomViewModel), true);
        }

        private void SelectRoom(ChatRoom selectedRoom)
        {
            // A null selection is ignored and the picker stays open.
            if(selectedRoom != null)
            {
                WindowManager.Instance.CloseWindow(typeof(RoomsPickerViewModel));
                EventManager.Instance.Send(new RoomSelectedEvent { Room = selectedRoom });
            }
        }

        #endregion

    }
}
