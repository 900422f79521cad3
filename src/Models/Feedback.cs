/*
 * Send-only feedback form posted to feedbacks: every property is serialized and none is read back.
 * It carries the user's comments, the call id and rating, the speaker and microphone codecs, and a
 * client log attachment.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;


namespace RenveDex.Models
{
    [ResourceInfo("/feedbacks", RemoteType = "feedback")]
    public class Feedback : EvmevoModel
    {
        [SerializeTo("email")]
        public string Email { get; set; }

        [SerializeTo("comments")]
        public string Comments { get; set; }

        [SerializeTo("spk_codec")]
        public string SpeakerCodec { get; set; }

        [SerializeTo("call_id")]
        public string CallId { get; set; }

        [SerializeTo("call_rating")]
        public string CallRating { get; set; }

        [SerializeTo("mic_codec")]
        public string MicCodec { get; set; }

        [SerializeTo("client_logs")]
        public Attachment ClientLogs { get; set;  }
    }
}
