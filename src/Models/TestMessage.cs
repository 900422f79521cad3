/*
 * Model holding one string read from the response's message key.
 */
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;
namespace RenveDex.Models
{
    class TestMessage:EvmevoModel
    {
        [DeserializeFrom("message")]
        public string Message { get; set; }
    }
}
