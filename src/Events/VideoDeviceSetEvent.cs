using RenveDex.Video;

namespace RenveDex.Events
{
    /// <summary>
    /// Carries the video capture device that was set for use.
    /// </summary>
    public class VideoDeviceSetEvent : EvmevoBaseEvent
    {
        public VideoCaptureDevice VideoDevice { get; set; }
    }
}
