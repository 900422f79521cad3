/*
 * Event carrying the meeting to answer and a title string.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
	public class AnswerCallEvent : EvmevoBaseEvent
	{
	    #region Public Properties

	    public Meeting Meeting { get; set; }

	    public string Title { get; set; }

	    #endregion Public Properties
	}
}
