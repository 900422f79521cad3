/*
 * Creates a video client from an auth token, call id, control and STUN server URLs and a service
 * type. It wires in VideoClient delegates for rendering, service state, camera availability,
 * logging and capture device events.
 */
using RenveDex.Video;

namespace RenveDex.Managers
{
    public interface IVideoClientManager
    {
        IVideoClient CreateVideoClient(string authToken, int callId, string control_url, string stun_server_url, video_client_service_type_t video_client_service_type, VideoClient.VideoClientRendererRender rendererDel, VideoClient.VideoClientObserverServiceState observerDel, VideoClient.VideoClientObserverCameraSendAvailable cameraSendAvailableDel, VideoClient.VideoClientLoggingLog loggingDel, VideoClient.VideoClientCaptureDeviceEvents captureDeviceEventsDel);
    }
}
