/*
 * Response holder whose Meetings list is read from the meetings key.
 */
using System.Collections.Generic;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class JoinableMeetings : EvmevoModel
    {
        [DeserializeFrom("meetings")]
        public List<Meeting> Meetings { get; set; }
    }
}
