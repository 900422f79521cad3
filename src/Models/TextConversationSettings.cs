/*
 * Text conversation settings, holding the participant limit read from "participant_limit".
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class TextConversationSettings : EvmevoModel
    {
        [DeserializeFrom("participant_limit")]
        public int ParticipantLimit { get; set; }
    }
}
