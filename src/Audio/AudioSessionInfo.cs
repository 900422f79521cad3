using System.Collections.Generic;

namespace RenveDex.Audio
{
    /// <summary>
    /// These are mutable fields carrying the settings for one call's audio session.
    /// </summary>
    public class AudioSessionInfo
    {
        public int callId;
        public string host;
        public int port;
        public string ws_url;
        public AudioClient.CodecMode micCodec;
        public AudioClient.CodecMode spkCodec;
        public bool micMute;
        public bool spkMute;
        public bool presenter;
        public string mic_device_id;
        public string spk_device_id;
        public List<string> features;
    }
}
