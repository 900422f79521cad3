/*
 * Message carrying an incoming call's meeting and whether audio should play.
 */
using System;
using RenveDex.Models;
using RenveDex.Events;

namespace RenveDex.Events {
    public class IncomingCallEvent : EvmevoBaseEvent {
        public Boolean PlayAudio { get; set; }
        public Meeting Meeting { get; set; }
    }
}
