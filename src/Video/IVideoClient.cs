/*
 * Controls a native video client: service type, per-track pause, capture device choice, and start,
 * stop and destroy.
 */
namespace RenveDex.Video
{
    public interface IVideoClient
    {
        video_client_service_type_t ServiceType { get; set; }

        void SetPause(uint video_id, int pause);

        bool SetCurrentVideoCaptureDevice(string deviceId);

        void Start();

        void Stop();

        void Destroy();
    }
}
