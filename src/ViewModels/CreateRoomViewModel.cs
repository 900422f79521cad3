/*
 * Backs the dialog for creating a chat room. RoomName is a bound property that raises change
 * notification, and CreateRoomCommand is enabled only while that name has non-whitespace text.
 * CreateRoom first checks the current user's messaging permission. It then builds a ChatRoom with
 * a fresh client GUID and passes it to the shared ChatRoom repository with a success callback and
 * a failure callback. It closes the window after that call, whatever the callbacks later report.
 * On success it logs the room and broadcasts a RoomCreatedEvent. On failure it shows either the
 * permission-disabled dialog or a general error.
 */
using System;
using RenveDex.Views;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Models;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using RenveDex.Events;
using RenveDex.Properties;

namespace RenveDex.ViewModels
{
	public class CreateRoomViewModel : BaseViewModel
	{
		private string _roomName;
		public string RoomName
		{
			get
			{
				return _roomName;
			}

			set
			{
				SetValueAndRaiseEvent(ref _roomName, value, () => RoomName);
			}
		}

		#region Constructor
		public CreateRoomViewModel()
		{
			CloseWindowCommand = new DelegateCommand(CloseWindow);
			CreateRoomCommand = new DelegateCommand(CreateRoom, CanExecuteCreateRoom);
		}
		#endregion

		#region Commands

		public ICommand CloseWindowCommand
		{
			get;
			private set;
		}

		public ICommand CreateRoomCommand
		{
			get;
			private set;
		}

		#endregion
		#region Command Handlers

		private void CloseWindow()
		{
			WindowManager.Instance.CloseWindow(typeof(CreateRoomViewModel));
		}
		
		public void CreateRoom()
		{
			Profile profile = UserManager.Instance.GetUser();
			// A null profile skips this check, so creation goes ahead when no user is loaded.
			if (profile != null && !profile.IsPermissionEnabled(PermissionEnum.Messaging))
			{
				RolePermissionHelper.ShowRolePermissionDisabledDialog(Properties.Resources.CreateRoomViewModel_CreateRoom_Your_administrator_has_disabled_use_of_chat_rooms_, null);
				return;
			}

			// This repeats the CanExecute test because CreateRoom is public and can be called
			// directly. A blank or whitespace-only name does nothing, and the window stays open.
			if (!string.IsNullOrWhiteSpace(RoomName))
			{
				Guid guid = Guid.NewGuid();

				//Set ClientUuid for local rooms
				ChatRoom room = new ChatRoom
				{
					ClientUuid = guid.ToString(),
					Name = RoomName
				};

				IEvmevoRepository<ChatRoom> db = EvmevoRepository<ChatRoom>.Instance;
				db.Create(room, (chatRoom) =>
				{

					LogManager.Instance.LogInfo(string.Format("CreateRoomViewModel: Created Room {0} : {1}", chatRoom.Id, chatRoom.Name));
					EventManager.Instance.Send(new RoomCreatedEvent() { Room = chatRoom });


				}, (err) =>
				{
					LogManager.Instance.LogError("Error creating room...." + err.Message);
					// The same permission dialog as the local check is shown when the server
					// refuses for role reasons.
					if (err.IsRolePermissionDisabled())
					{
						RolePermissionHelper.ShowRolePermissionDisabledDialog(Properties.Resources.CreateRoomViewModel_CreateRoom_Your_administrator_has_disabled_use_of_chat_rooms_, null);
					}
					else
					{
						err.ShowGeneralError(true);
					}
				});

				// The close sits inside the name check, so it only happens when a create request
				// was actually made.
				WindowManager.Instance.CloseWindow(typeof(CreateRoomViewModel));

			}
		}

		private bool CanExecuteCreateRoom()
		{
			return (!string.IsNullOrWhiteSpace(RoomName));
		}
		#endregion
	}
}
