/*
 * Read-only reachability settings from the server: a list of audio reachability entries plus the
 * audio websocket URL, and plain string lists for screen and push reachability.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/reachability_config ")]
    public class ReachabilityConfig : EvmevoModel
    {
        [DeserializeFrom("audio")]
        public List<AudioReachabilityConfig> AudioReachabilityConfig { get; set; }

        [DeserializeFrom("audio_ws_url")]
        public string AudioWebsocketUrl { get; set; }

        [DeserializeFrom("screen")]
        public List<string> ScreenReachability { get; set; }

        [DeserializeFrom("push")]
        public List<string> PushReachability { get; set; }
    }
}
