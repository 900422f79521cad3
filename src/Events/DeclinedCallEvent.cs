/*
 * Event carrying the meeting whose call was declined.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
	public class DeclinedCallEvent : EvmevoBaseEvent
	{
	    #region Public Properties

	    public Meeting Meeting { get; set; }

	    #endregion Public Properties
	}
}
