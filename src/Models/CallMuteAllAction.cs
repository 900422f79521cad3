/*
 * Models a call action request whose URL takes the call's id and the Action value; the constructor
 * that takes a call presets Action to mute_others.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using System;
using System.Timers;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{id}/{action}", URLParameterBindings = new[] { "id", "Call.Id", "action", "Action" })]
    public class CallMuteAllAction : EvmevoModel
    {
        public CallMuteAllAction() { }

        public CallMuteAllAction(Call call)
        {
            this.Call = call;
            this.Action = CallAction.mute_others;
        }

        public Call Call { get; set; }
        
        public CallAction Action { get; set; }
    }
}
