/*
 * One recipient's receipt for a message, holding the recipient's profile id and the message state,
 * read from profile_id and state.
 */
using System;
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
namespace RenveDex.Models
{
    public class TextMessageReceipt:EvmevoModel
    {
        [DeserializeFrom("profile_id")]
        public Int64 ProfileId { get; set; }
        [DeserializeFrom("state")]
        public MessageState State { get; set; }
    }
}
