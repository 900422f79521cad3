/*
 * Loads chat rooms asynchronously through ok and error callbacks and maps each ChatRoom to a
 * RoomViewModel. It tracks active rooms as a list of ids that can be saved, read, edited and
 * reset. Open chat rooms load separately through their own callbacks.
 */
using System;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.ViewModels;
using System.Collections.Generic;

namespace RenveDex.Managers
{
    public interface IChatRoomManager
    {
        RoomViewModel GetViewModelForRoom(ChatRoom room);
        void DeleteRoom(RoomViewModel viewModel);
        void LoadAllRooms(Action<IList<ChatRoom>> ok, Action<IEvmevoRepositoryError> error);
        void SaveActiveRooms(List<long> activeRoomList);
        List<long> GetActiveRooms();
        void AddActiveRoom(ChatRoom room);
        void DeleteActiveRoom(ChatRoom room);
        void LoadOpenChatRooms(Action<IList<OpenChatRoom>> ok, Action err);
        void ResetActiveRooms();
        void Cleanup();
    }
}
