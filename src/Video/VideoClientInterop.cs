/*
 * Mirrors native video-client types: enums with fixed numbers, a sequential track-info record, and
 * function-pointer tables for a capture device and for a device list. Each table carries its own
 * Destroy entry, which takes the native pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace RenveDex.Video
{
    public enum video_client_service_type_t
    {
        VIDEO_CLIENT_SERVICE_CAMERA_RECEIVE,
        VIDEO_CLIENT_SERVICE_CAMERA_DUPLEX
    }

    public enum video_client_pause_type_t
    {
        VIDEO_CLIENT_NO_PAUSE = 0,
        /// <summary>
        /// NOT_PAUSED is an alias of NO_PAUSE, and both are 0. PAUSED continues at 1, and
        /// REMOTE_PAUSED_BY_USER ends at 4.
        /// </summary>
        VIDEO_CLIENT_NOT_PAUSED = VIDEO_CLIENT_NO_PAUSE,
        VIDEO_CLIENT_PAUSED,
        VIDEO_CLIENT_LOCAL_PAUSED_BY_BAD_NETWORKING,
        VIDEO_CLIENT_REMOTE_PAUSED_BY_LOCAL_BAD_NETWORK,
        VIDEO_CLIENT_REMOTE_PAUSED_BY_USER
    }

    public enum video_client_capture_device_event_t
    {
        /// <summary>
        /// Starts at 1: NOT_AVAILABLE is 1 and AVAILABLE is 2.
        /// </summary>
        VIDEO_CLIENT_CAPTURE_DEVICE_EVENT_NOT_AVAILABLE = 1,
        VIDEO_CLIENT_CAPTURE_DEVICE_EVENT_AVAILABLE
    }

    /// <summary>
    /// The flags combine bitwise: a built-in, front-facing device is 3, and 0 means neither.
    /// </summary>
    [Flags]
    public enum video_client_capture_device_flag_t
    {
        VIDEO_CLIENT_CAPTURE_DEVICE_BUILT_IN = 1,
        VIDEO_CLIENT_CAPTURE_DEVICE_FRONT_FACING = 2
    }

    /// <summary>
    /// Two unsigned 32-bit ids and a signed display_id; pause_type marshals as an int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct video_client_track_info_t
    {
        public UInt32 video_id;
        public UInt32 profile_id;
        public Int32 display_id;
        public video_client_pause_type_t pause_type;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void VideoCaptureDestroy(IntPtr peer);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate video_client_capture_device_flag_t VideoCaptureDeviceFlags(IntPtr device);
    /// <summary>
    /// Id and Name return raw IntPtr values, so no string marshaling happens in these delegates.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr VideoCaptureDeviceId(IntPtr device);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr VideoCaptureDeviceName(IntPtr device);

    [StructLayout(LayoutKind.Sequential)]
    public struct video_capture_device_t
    {
        public VideoCaptureDestroy Destroy;
        public VideoCaptureDeviceFlags Flags;
        public VideoCaptureDeviceId Id;
        public VideoCaptureDeviceName Name;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct video_capture_device_list_t
    {
        /// <summary>
        /// devices and count are copied as raw values, so reading the entries means following the
        /// native pointer.
        /// </summary>
        public IntPtr devices;
        public Int32 count;
        public VideoCaptureDestroy Destroy;
    }
}
