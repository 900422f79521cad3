/*
 * Internal event wrapping a single ProfilePresenceUpdate for its subscribers.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
	internal class ProfilePresenceEvent : EvmevoBaseEvent
	{
		#region Public Properties

		public ProfilePresenceUpdate ProfilePresenceUpdate { get; set; }

		#endregion Public Properties
	}
}
