/*
 * Event carrying the list of profiles a message is sent to.
 */
using System.Collections.Generic;
using RenveDex.Models;

namespace RenveDex.Events
{
    public class SendMessageEvent : EvmevoBaseEvent
    {
        #region Public Properties

        public List<Profile> Profiles { get; set; }

        #endregion Public Properties
    }
}
