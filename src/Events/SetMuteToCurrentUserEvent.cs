/*
 * Event carrying whether the current user is muted.
 */
namespace RenveDex.Events
{
	public class SetMuteToCurrentUserEvent : EvmevoBaseEvent
	{
		#region Public Properties

		public bool IsCurrentUserMuted { get; set; }

		#endregion Public Properties
	}
}
