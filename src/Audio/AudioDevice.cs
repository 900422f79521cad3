/*
 * Holds an audio device's name, id and flag bits, built either from managed values or by reading a
 * native device through a xal_device_t's accessors, and logs each construction. The flag bits are
 * tested for direction, system default and built-in, and equality uses only id and flags.
 */
using System;
using System.Runtime.InteropServices;
using RenveDex.Managers;

namespace RenveDex.Audio
{
    public class AudioDevice : IEquatable<AudioDevice>
    {
        public enum deviceType
        {
            /// <summary>
            /// Each value combines a direction bit with the system-default bit, so a device built
            /// from it reports both its direction property and IsSystemDefaultDevice as true.
            /// </summary>
            AUDIO_INPUT = (int)(xal_flag_t.XAL_DEVICE_DIRECTION_IN | xal_flag_t.XAL_DEVICE_SYSTEM_DEFAULT),
            AUDIO_OUTPUT = (int)(xal_flag_t.XAL_DEVICE_DIRECTION_OUT | xal_flag_t.XAL_DEVICE_SYSTEM_DEFAULT)
        }

        int flags;
        string name;
        string id;

        public AudioDevice(string name, string id, int flags)
        {
            this.name = name;
            this.id = id;
            this.flags = flags;
            
            LogManager.Instance.LogInfo(String.Format("Audio device Name:{0} has flags {1}.", name, flags));
        }

        public AudioDevice(string name, string id, deviceType type) : this(name, id, (int)type) { }

        /// <summary>
        /// Name and id are read as ANSI strings from pointers that deviceStruct returns for the
        /// given native device handle.
        /// </summary>
        public AudioDevice(xal_device_t deviceStruct, IntPtr device)
        {
            IntPtr ptrName = deviceStruct.Name(device);
            name = Marshal.PtrToStringAnsi(ptrName);
            IntPtr ptrId = deviceStruct.Id(device);
            id = Marshal.PtrToStringAnsi(ptrId);
            flags = deviceStruct.Flags(device);

            LogManager.Instance.LogInfo(String.Format("Audio device Name:{0} has flags {1}.", name, flags));
        }

        public xal_flag_t Flags { get { return (xal_flag_t) flags; }}
        public string Name { get { return name; } }
        public string Id { get { return id; } }
        /// <summary>
        /// Each Is* property tests one bit, so several can be true at once.
        /// </summary>
        public bool IsInputDevice { get { return (Flags & xal_flag_t.XAL_DEVICE_DIRECTION_IN) != 0; } } 
        public bool IsOutputDevice { get { return (Flags & xal_flag_t.XAL_DEVICE_DIRECTION_OUT) != 0; } } 
        public bool IsSystemDefaultDevice { get { return (Flags & xal_flag_t.XAL_DEVICE_SYSTEM_DEFAULT) != 0; } } 
        public bool IsBuiltInDevice { get { return (Flags & xal_flag_t.XAL_DEVICE_BUILT_IN) != 0; } }
        
        /// <summary>
        /// Name is ignored: devices with equal Id and Flags are equal even if their names differ,
        /// and a null argument gives false.
        /// </summary>
        public bool Equals(AudioDevice other)
        {
            return ( other != null && Id == other.Id && Flags == other.Flags );
        }

        public override bool Equals(object obj)
        {
            // Objects that are not an AudioDevice become null here and so compare unequal.
            return Equals(obj as AudioDevice);
        }
    }
}
