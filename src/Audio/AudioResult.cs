/*
 * Reports whether an audio host was reachable. It turns the service key that
 * Reachability.serviceName stored as "host[mode]" back into a readable label. For transport modes
 * other than the two websocket modes, it rewrites the port shown in that label.
 */
using System;
using RenveDex.Managers.Reachability;
namespace RenveDex.Audio
{
    public class AudioResult : ReachabilityManager.Result
    {
        public AudioResult(string host, AudioClient.XtlTransportMode mode, bool success) :
            base(Reachability.serviceName(host, (int)mode), success)
        {
        }
        override public String DisplayService
        {
            get
            {
                // Splitting "host:4000[1]" on '[' gives "host:4000" and "1]". When there is no
                // bracket, only the host part is shown.
                var webSocketStuff = Service.Split('[');
                var hostNPort = webSocketStuff[0];
                if (webSocketStuff.Length > 1)
                {
                    var mode = (AudioClient.XtlTransportMode)Int32.Parse(webSocketStuff[1].Split(']')[0]);
                    if (mode != AudioClient.XtlTransportMode.XTL_TRANSPORT_WEBSOCKET && mode != AudioClient.XtlTransportMode.XTL_TRANSPORT_WEBSOCKET_SSL)
                    {
                        var hostParts = hostNPort.Split(':');
                        var port = Int32.Parse(hostParts[1]);
                        // Expects the host part in host:port form. The parsed port goes through
                        // AudioClientPortFromBasePort before it is shown.
                        port = AudioClient.EvmevoAudioClient.AudioClientPortFromBasePort((audio_client_transport_mode_t)mode, port);
                        hostNPort = hostParts[0] + ":" + port.ToString();
                    }
                }

                return string.Format("Connecting to audio host {0}", hostNPort);
            }
        
        }

        override protected String ErrorEffect { get { return "ReachabilityErrAudioEffect"; } }
        override protected String ErrorCause { get { return "ReachabilityErrAudioCause"; } }
    }
}
