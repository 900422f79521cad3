using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using RestSharp;

namespace RenveDex.Models
{
    /// <summary>
    /// Stores information about a particular client.
    /// </summary>
    [ResourceInfo("/clients")]
    public class Client : EvmevoModel
    {
        /// <summary>
        /// Gets or sets the IsMobile.
        /// </summary>
        [DeserializeFrom("mobile?")]
        public bool IsMobile { get; set; }

        /// <summary>
        /// Gets or sets the Connections.
        /// </summary>
        [DeserializeFrom("connections")]
        public int Connections { get; set; }
    }
}
