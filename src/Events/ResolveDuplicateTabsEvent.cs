/*
 * Event carrying the list of receiver profiles whose duplicate tabs are to be resolved.
 */
using System.Collections.Generic;
using RenveDex.Models;

namespace RenveDex.Events
{
    public class ResolveDuplicateTabsEvent : EvmevoBaseEvent
    {
        #region Public Properties

        public IList<Profile> Receivers { get; set; }

        #endregion Public Properties
    }
}
