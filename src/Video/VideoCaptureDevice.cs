/*
 * Represents a video capture device by name, id and flags. It is built either from managed values
 * or by reading a native device through the getters in video_capture_device_t, and equality
 * depends on Id alone.
 */
using RenveDex.Managers;
using RenveDex.Properties;
using System;
using System.Runtime.InteropServices;

namespace RenveDex.Video
{
    public class VideoCaptureDevice : IEquatable<VideoCaptureDevice>
    {
        public VideoCaptureDevice(string name, string id, video_client_capture_device_flag_t flags)
        {
            Name = name;
            Id = id;
            Flags = flags;

            LogManager.Instance.LogInfo(String.Format("Video capture device Name: {0} has flags {1}.", Name, Flags));
        }

        /// <summary>
        /// Each getter is called with device, and the returned pointers are read as ANSI strings; a
        /// null pointer yields a null Name or Id.
        /// </summary>
        public VideoCaptureDevice(video_capture_device_t deviceStruct, IntPtr device)
        {
            IntPtr namePtr = deviceStruct.Name(device);

            Name = Marshal.PtrToStringAnsi(namePtr);

            IntPtr idPtr = deviceStruct.Id(device);

            Id = Marshal.PtrToStringAnsi(idPtr);

            Flags = deviceStruct.Flags(device);

            LogManager.Instance.LogInfo(String.Format("Video capture device Name: {0} has flags {1}.", Name, Flags));
        }

        public video_client_capture_device_flag_t Flags
        {
            get;
            private set;
        }

        public String Name { get; private set; }
        public String Id { get; private set; }

        public String DisplayName
        {
            get
            {
                // A built-in device named Cam shows as Cam followed by the localized resource
                // text; other devices show Name unchanged.
                return IsBuiltInDevice ? Name + Resources.VideoCaptureDevice_DisplayName___Built_in_ : Name;
            }
        }

        public bool IsBuiltInDevice
        {
            get
            {
                return ((Flags & video_client_capture_device_flag_t.VIDEO_CLIENT_CAPTURE_DEVICE_BUILT_IN) != 0);
            }
        }

        public bool Equals(VideoCaptureDevice other)
        {
            // Name and Flags are ignored, so entries with the same Id are equal; two devices with
            // null Ids also compare equal.
            return other != null && Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a VideoCaptureDevice becomes null through as and compares
            // unequal.
            return this.Equals(obj as VideoCaptureDevice);
        }
    }
}
