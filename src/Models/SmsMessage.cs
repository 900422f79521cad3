/*
 * Outgoing SMS request in which To and BodyTo are serialized as "to" and "body_key". The class has
 * no access modifier, so it is internal to its assembly.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/sms_messages", RemoteType = "sms_message")]
    class SmsMessage : EvmevoModel
    {
        [SerializeTo("to")]
        public string To { get; set; }

        [SerializeTo("body_key")]
        public string BodyTo { get; set; }
    }
}
