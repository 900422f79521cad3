/*
 * Event carrying the chat room that was created.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
   public class RoomCreatedEvent : EvmevoBaseEvent
	{
		#region Public Properties

		public ChatRoom Room { get; set; }

		#endregion Public Properties
	}
}
