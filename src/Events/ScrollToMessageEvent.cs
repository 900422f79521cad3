/*
 * Event carrying the unique id string of the message to scroll to.
 */
using RenveDex.Models;

namespace RenveDex.Events
{
    public class ScrollToMessageEvent : EvmevoBaseEvent
    {
        #region Public Properties

        public string UniqueId { get; set; }

        #endregion Public Properties
    }
}
