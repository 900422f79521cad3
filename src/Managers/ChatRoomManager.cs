/*
 * Keeps one view model per chat room, creating it on first request and disposing it when the room
 * is deleted. It also stores which rooms are open as a semicolon-separated id list in the
 * ActiveRooms setting. The view-model list is shared state, guarded by locking the list itself.
 * Room loading goes through the generic repository, and its results are logged before being passed
 * on.
 */
using System.Collections.Generic;
using System.Linq;
using RenveDex.Events;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;

namespace RenveDex.Managers
{
    public class ChatRoomManager : IChatRoomManager
    {
        private readonly List<RoomViewModel> viewModels;

        private static IChatRoomManager _instance;
        private static readonly object _lock = new object();

        public ChatRoomManager()
        {
            viewModels = new List<RoomViewModel>();
        }

        public static IChatRoomManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ChatRoomManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public static void SetMock(IChatRoomManager manager)
        {
            _instance = manager;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        public RoomViewModel GetViewModelForRoom(ChatRoom room)
        {
            lock (viewModels)
            {
                // Matches by Equals or by Id, so a different ChatRoom instance for the same room
                // reuses the existing view model instead of creating a second one.
                RoomViewModel model = viewModels.FirstOrDefault(viewModel => viewModel.ChatRoom.Equals(room) || viewModel.ChatRoom.Id == room.Id );

                if (model == null)
                {
                    model = new RoomViewModel(room);
                    viewModels.Add(model);
                    
                }

                return model;
            }
        }

        public void DeleteRoom(RoomViewModel viewModel)
        {
            lock (viewModels)
            {
                // The model is disposed and its tab-close event sent while the lock is held, so a
                // concurrent lookup waits until it is gone from the list.
                viewModel.Dispose();
                EventManager.Instance.Send(new CloseTabEvent(viewModel));
                viewModels.Remove(viewModel);
            }
        }

        public void LoadAllRooms(System.Action<IList<ChatRoom>> ok, System.Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<ChatRoom>.Instance.Load(
                null,
                null,
                (chatRooms) =>
                        {
                            LogManager.Instance.LogInfo("ChatRoomManager: Number of chat rooms loaded: " + chatRooms.Count);
                            ok(chatRooms);
                        },
                error,
                true);
        }

        public void SaveActiveRooms(List<long> activeRoomList)
        {
            // Example: ids 5 and 9 are stored as "5;9"; an empty list stores an empty string.
            ConfigManager.AppSettings.ActiveRooms = string.Join(";", activeRoomList);
            ConfigManager.Save();
        }

        public List<long> GetActiveRooms()
        {
            var strActiveRooms = ConfigManager.AppSettings.ActiveRooms;
            if (!string.IsNullOrEmpty(strActiveRooms))
            {
                var roomIds = strActiveRooms.Split(new[]{';'});
                // Throws if any part is not a number, for example an empty part from a doubled
                // semicolon.
                return roomIds.Select(x => long.Parse(x)).ToList();
            }

            return new List<long>();
        }

        /// <summary>
        /// Clear active rooms
        /// </summary>
        public void ResetActiveRooms()
        {
            ConfigManager.AppSettings.ActiveRooms = string.Empty;
            ConfigManager.Save();
        }

        public void AddActiveRoom(ChatRoom room)
        {
            // Opening and closing tabs is delegated to the tab actions, which are run with a null
            // argument.
            new ChatRoomOpenTabAction(room).Do(null);
        }

        public void DeleteActiveRoom(ChatRoom room)
        {
            new ChatRoomCloseTabAction(room).Do(null);
        }

        public void Cleanup()
        {
            lock (viewModels)
            {
                // Models are unsubscribed but not disposed here, unlike DeleteRoom, and no
                // tab-close events are sent.
                foreach (var roomModel in viewModels)
                {
                    roomModel.Unsubscribe();
                }

                viewModels.Clear();
            }
        }

        public void LoadOpenChatRooms(System.Action<IList<OpenChatRoom>> ok, System.Action err)
        {
            EvmevoRepository<OpenChatRoom>.Instance.Load(
                null,
                null,
                ok,
                (err1) =>
                         {
                             LogManager.Instance.LogError("Error loading open chat rooms..." + err1.Message);
                             err();
                         },
                true);
        }
    }
}
