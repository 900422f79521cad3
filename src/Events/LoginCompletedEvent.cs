/*
 * Message sent after login, flagging a new sign-up and listing invited profiles.
 */
using System;
using System.Collections.Generic;
using RenveDex.Models;
using RenveDex.Events;

namespace RenveDex.Events {
    public class LoginCompletedEvent : EvmevoBaseEvent {
        public Boolean IsNewlySignedUp { get; set; }
        public IList<Profile> PeopleInvited { get; set; }
    }
}
