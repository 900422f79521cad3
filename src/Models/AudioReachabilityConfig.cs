using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    /// <summary>
    /// Audio reachability config.
    /// </summary>
    public class AudioReachabilityConfig : EvmevoModel
    {
        #region Host
        /// <summary>
        /// Gets or sets the Host.
        /// </summary>
        /// <value>The host.</value>
        [DeserializeFrom("hostinfo")]
        public string Host { get; set; }
        #endregion

        #region Mode
        /// <summary>
        /// Gets or sets the Mode.
        /// </summary>
        /// <value>The mode.</value>
        [DeserializeFrom("mode")]
        public int Mode { get; set; }
        #endregion
    }
}
