/*
 * Event carrying the meeting of an outgoing call.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
	public class OutgoingCallEvent : EvmevoBaseEvent
	{
	    #region Public Properties

	    public Meeting Meeting { get; set; }

	    #endregion Public Properties
	}
}
