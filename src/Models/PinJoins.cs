/*
 * PIN join resource: the Pin is sent out as "pin", and the Meeting it matches is read back.
 */
using RenveDex.Models.Serialization;
using RenveDex.Models.Attributes;

namespace RenveDex.Models
{
    [ResourceInfo("/pin_joins")]
    public class PinJoins : EvmevoModel
    {
        [SerializeTo("pin")]
        public string Pin { get; set; }

        [DeserializeFrom("meeting")]
        public Meeting Meeting { get; set; }
    }
}
