/*
 * Event describing a joined meeting, with flags for answered, audio choice, click origin and
 * dial-in switch.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
	public class JoinedCallEvent : EvmevoBaseEvent
	{
        /// <summary>
        /// UseMyAudio and Clicked default to true, while Answered and IsFromSwitchToDialin stay
        /// false.
        /// </summary>
        public JoinedCallEvent()
        {
            UseMyAudio = true;
			Clicked      = true;
        }

	    #region Public Properties

	    public Meeting Meeting { get; set; }

	    public bool Answered { get; set; }

	    public bool UseMyAudio { get; set; }

	    public bool Clicked { get; set; }

	    public bool IsFromSwitchToDialin { get; set; }

	    #endregion Public Properties
	}
}
