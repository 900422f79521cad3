/*
 * Message for a click on a notification popup, carrying its source.
 */
using System;

namespace RenveDex.Events {
    public class NotifyPopupClickEvent : EvmevoBaseEvent
    {
        private String source;

        public String Source
        {
            get { return source; }
            set { source = value; }
        }
    }
}
