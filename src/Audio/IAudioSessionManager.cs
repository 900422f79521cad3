/*
 * Declares the contract for running one audio session, plus the native interop types that contract
 * relies on. A caller starts a session with a set of callbacks, reads CurrentSession while it
 * runs, and ends it with StopSession. Audio cues and host reachability checks are separate calls.
 * The Cdecl delegates and structs mirror a native audio library's function pointers and records,
 * so their field order and the implicit enum numbering must stay in step with that library.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static RenveDex.Audio.AudioClient;

namespace RenveDex.Audio
{
    /// <summary>
    /// Starting and stopping a session report their outcome only through the ok and error delegates
    /// passed in, while ReachabilityForHost returns its result directly.
    /// </summary>
    public interface IAudioSessionManager
    {
        /// <summary>
        /// Volume and quality updates arrive as lists whose entries each carry a profile_id.
        /// Logging and device changes come through the two native delegate types. A failed start
        /// delivers both an audio_client_session_failure_code and a message string.
        /// </summary>
        void StartSession(long currentUserId, AudioSessionInfo info, Action<ConnectionEvent> connectionCallback, 
                        Action<IList<VolumeMessage>> volumeCallback, Action<IList<QualityMessage>> qualityCallback
                        , Action ok, Action<audio_client_session_failure_code, string> error, Set_devices_event_callback setDevicesCallback
                        , AudioClientLogCallback logCallback); 
        
        IAudioSession CurrentSession { get; }

        void StopSession(Action ok, Action<string> error);

        /// <summary>
        /// loop defaults to false, so a caller that wants a repeating cue must pass true and later
        /// end it with StopAudioCue.
        /// </summary>
        void PlayAudioCue(AudioCue id, bool loop = false);

        void StopAudioCue(AudioCue id);

        /// <summary>
        /// Checks host over the given XtlTransportMode and hands back the outcome as an
        /// AudioResult.
        /// </summary>
        AudioResult ReachabilityForHost(string host, XtlTransportMode mode);
    }

    /// <summary>
    /// Pairs a profile_id with its volume; lists of these are passed to the StartSession volume
    /// callback.
    /// </summary>
    public struct VolumeMessage
    {
        public uint profile_id;
        public Int32 volume;
    }

    /// <summary>
    /// Pairs a profile_id with its quality value; lists of these are passed to the StartSession
    /// quality callback.
    /// </summary>
    public struct QualityMessage
    {
        public uint profile_id;
        public Int32 quality;
    }

    /// <summary>
    /// Each Cdecl delegate here can be handed to native code as a function pointer. The managed
    /// delegate instance has to stay referenced for as long as native code may call it, or the
    /// garbage collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate Int32 Reachable(IntPtr reachability_peer);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void Destroy(IntPtr reachability_peer);

    /// <summary>
    /// level uses audio_client_loglevel_t numbering, so a native level of 3 arrives as
    /// AUDIO_CLIENT_LOG_LEVEL_INFO.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void AudioClientLogCallback(audio_client_loglevel_t level, string msg, IntPtr ctx);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DeviceDetroy(IntPtr device);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate Int32 DeviceFlags(IntPtr device);

    /// <summary>
    /// DeviceId and DeviceName return raw pointers, so callers must marshal whatever they point to
    /// themselves.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr DeviceId(IntPtr device);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate IntPtr DeviceName(IntPtr device);

    /// <summary>
    /// Native code passes an audio_client_event_t value, such as
    /// AUDIO_CLIENT_EVENT_DEVICE_AVAILABLE (2), together with the device pointer, and the handler
    /// answers with a status code.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate audio_client_status_t Set_devices_event_callback(
        IntPtr peer, audio_client_event_t type, IntPtr device, IntPtr user_data);

    /// <summary>
    /// Values count up from 0 in declaration order, so inserting or reordering entries would shift
    /// every later code. AUDIO_CLIENT_STATUS_OK is an alias of AUDIO_CLIENT_OK, which leaves
    /// AUDIO_CLIENT_ERR at 1 and AUDIO_CLIENT_ERR_NO_MEM at 2.
    /// </summary>
    public enum audio_client_status_t
    {
        AUDIO_CLIENT_OK,
        AUDIO_CLIENT_STATUS_OK = AUDIO_CLIENT_OK,
        AUDIO_CLIENT_ERR,
        AUDIO_CLIENT_ERR_NO_MEM,
        AUDIO_CLIENT_ERR_NULL_PTR,
        AUDIO_CLIENT_ERR_XAL_INIT,
        AUDIO_CLIENT_ERR_XAL_OPEN,
        AUDIO_CLIENT_ERR_XAL_START,
        AUDIO_CLIENT_ERR_XAL_DEVICES,
        AUDIO_CLIENT_ERR_XAL_STOP,
        AUDIO_CLIENT_ERR_XAL_SET_PARAM,
        AUDIO_CLIENT_ERR_SET_XAL_CALLBACK_FAILED,
        AUDIO_CLIENT_ERR_CODEC_INIT,
        AUDIO_CLIENT_ERR_RESAMPLER_INIT,
        AUDIO_CLIENT_ERR_SIGBUF_INIT,
        AUDIO_CLIENT_ERR_DEPRECATED,
        AUDIO_CLIENT_ERR_SESSION_ALREADY_STARTED,
        AUDIO_CLIENT_ERR_SESSION_ALREADY_STOPPING,
        AUDIO_CLIENT_ERR_SESSION_NOT_STARTED,
        AUDIO_CLIENT_ERR_MEDIA_STREAM_START,
        AUDIO_CLIENT_ERR_MEDIA_STREAM_STOP,
        AUDIO_CLIENT_ERR_UIBRIDGE_CREATE,
        AUDIO_CLIENT_ERR_UIBRIDGE_START,
        AUDIO_CLIENT_ERR_UIBRIDGE_STOP,
        AUDIO_CLIENT_ERR_UNIMPLEMENTED,
        AUDIO_CLIENT_ERR_MIC_STREAM,
        AUDIO_CLIENT_ERR_NO_MEDIA_STREAM,
        AUDIO_CLIENT_ERR_GET_DEVICES,
        AUDIO_CLIENT_ERR_SET_MIC_DEVICE,
        AUDIO_CLIENT_ERR_SET_SPK_DEVICE,
        AUDIO_CLIENT_ERR_BUFFER_TOO_SMALL,
        AUDIO_CLIENT_ERR_THREAD_CREATE_FAILED,
        AUDIO_CLIENT_ERR_THREAD_JOIN_FAILED,
        AUDIO_CLIENT_ERR_EVENT_INIT,
        AUDIO_CLIENT_ERR_QUEUE_CREATE_FAILED,
        AUDIO_CLIENT_ERR_QUEUE_EOF,
        AUDIO_CLIENT_ERR_QUEUE_POP_FAILED,
        AUDIO_CLIENT_ERR_UNKNOWN_EVENT,
        AUDIO_CLIENT_ERR_INVALID_PARAMETER,
        AUDIO_CLIENT_ERR_QUEUE_PUSH_FAILED,
        AUDIO_CLIENT_ERR_QUEUE_TERMINATE,
        AUDIO_CLIENT_ERR_COND_VAR_CREATE_FAILED,
        AUDIO_CLIENT_ERR_MUTEX_CREATE_FAILED,
        AUDIO_CLIENT_ERR_CALL_BEFORE_XAL_INIT,
        AUDIO_CLIENT_ERR_CALL_BEFORE_EVENT_MANAGER_INIT,
        AUDIO_CLIENT_ERR_MUTEX_DESTROY_FAILED,
        AUDIO_CLIENT_ERR_GATHER_ADDRESSES,
        AUDIO_CLIENT_ERR_NO_POLY_INFO,
        AUDIO_CLIENT_ERR_NO_EVENT_HANDLER,
        AUDIO_CLIENT_ERR_SEMAPHORE_CREATE_FAILED,
        AUDIO_CLIENT_ERR_SEMAPHORE_SIGNAL_FAILED,
        AUDIO_CLIENT_ERR_QUEUE_EMPTY,
        AUDIO_CLIENT_ERR_INTERNAL_STATE,
        AUDIO_CLIENT_ERR_SEMAPHORE_WAIT_FAILED,
        AUDIO_CLIENT_ERR_SYNC_FUNC_WRONG_NUM_PARAM,
        AUDIO_CLIENT_ERR_SYNC_FUNC_TOO_MANY_PARAMS,
        AUDIO_CLIENT_ERR_FAIL_SYNC_FUNC_BECAUSE_CLIENT_EXIT,
        AUDIO_CLIENT_ERR_SEMAPHORE_NOT_AVAILABLE,
        AUDIO_CLIENT_ERR_EVENT_MANAGER_THREAD_DOWN,
        AUDIO_CLIENT_ERR_FAIL_TO_GET_MUTEX,
        AUDIO_CLIENT_STATUS_NETWORK_IS_NOT_GOOD_ENOUGH_FOR_VOIP,
        AUDIO_CLIENT_ERR_SERVER_HUNGUP,
        AUDIO_CLIENT_ERR_JOINED_FROM_ANOTHER_DEVICE,
        AUDIO_CLIENT_ERR_INTERNAL_SERVER_ERROR,
        AUDIO_CLIENT_ERR_AUTH_REJECTED,
        AUDIO_CLIENT_ERR_CALL_AT_CAPACITY,
        AUDIO_CLIENT_ERR_SERVICE_UNAVAILABLE,
        AUDIO_CLIENT_ERR_FAILED_JOINING_POLY,
        AUDIO_CLIENT_ERR_START_AUDIO,
        AUDIO_CLIENT_ERR_SET_SPK_ROUTE,
        AUDIO_CLIENT_ERR_SHOULD_DISCONNECT_AUDIO,
        AUDIO_CLIENT_ERR_POLY_SERVER_CREATE,
        AUDIO_CLIENT_ERR_POLY_SERVER_START,
        AUDIO_CLIENT_ERR_PLAYOUT_DELAY_CREATE,
        AUDIO_CLIENT_ERR_LATCH_CREATE,
        AUDIO_CLIENT_ERR_XTL_TIMEOUT,
        AUDIO_CLIENT_ERR_CALL_ENDED,
        AUDIO_CLIENT_ERR_PROXY_AUTHENTICATION_FAILED
    }

    /// <summary>
    /// Numbered 0 to 4 in declaration order, with AUDIO_CLIENT_EVENT_DEVICE_UNKNOWN as 0.
    /// </summary>
    public enum audio_client_event_t
    {
        AUDIO_CLIENT_EVENT_DEVICE_UNKNOWN,
        AUDIO_CLIENT_EVENT_DEVICE_NOT_AVAILABLE,
        AUDIO_CLIENT_EVENT_DEVICE_AVAILABLE,
        AUDIO_CLIENT_EVENT_DEVICE_DEFAULT_CHANGE,
        AUDIO_CLIENT_DEVICE_END_EVENTS
    }

    /// <summary>
    /// Levels start at 1, so 0 is not a named level. AUDIO_CLIENT_LOGLEVEL_CRITICAL follows the
    /// FATAL alias and takes 7, the only value with no counterpart in the first group.
    /// </summary>
    public enum audio_client_loglevel_t
    {
        AUDIO_CLIENT_LOG_LEVEL_TRACE = 1,
        AUDIO_CLIENT_LOG_LEVEL_DEBUG,
        AUDIO_CLIENT_LOG_LEVEL_INFO,
        AUDIO_CLIENT_LOG_LEVEL_WARNING,
        AUDIO_CLIENT_LOG_LEVEL_ERROR,
        AUDIO_CLIENT_LOG_LEVEL_FATAL,
        // the same levels under the names Audio/Reachability.cs uses
        AUDIO_CLIENT_LOGLEVEL_VERBOSE = AUDIO_CLIENT_LOG_LEVEL_TRACE,
        AUDIO_CLIENT_LOGLEVEL_NOTICE = AUDIO_CLIENT_LOG_LEVEL_DEBUG,
        AUDIO_CLIENT_LOGLEVEL_INFO = AUDIO_CLIENT_LOG_LEVEL_INFO,
        AUDIO_CLIENT_LOGLEVEL_WARNING = AUDIO_CLIENT_LOG_LEVEL_WARNING,
        AUDIO_CLIENT_LOGLEVEL_ERROR = AUDIO_CLIENT_LOG_LEVEL_ERROR,
        AUDIO_CLIENT_LOGLEVEL_FATAL = AUDIO_CLIENT_LOG_LEVEL_FATAL,
        AUDIO_CLIENT_LOGLEVEL_CRITICAL
    }
    
    /// <summary>
    /// Numbered 0 to 4 in order, with AUDIO_CLIENT_TRANSPORT_UNKNOWN as 0, the value a
    /// default-initialized field holds.
    /// </summary>
    public enum audio_client_transport_mode_t
    {
        AUDIO_CLIENT_TRANSPORT_UNKNOWN,
        AUDIO_CLIENT_TRANSPORT_WEBSOCKET,
        AUDIO_CLIENT_TRANSPORT_UDP,
        AUDIO_CLIENT_TRANSPORT_DTLS,
        AUDIO_CLIENT_TRANSPORT_WEBSOCKET_SSL
    }
    
    /// <summary>
    /// devices points to native memory holding count device entries; the struct only carries the
    /// pointer, so reading the entries is left to callers.
    /// </summary>
    public struct xal_device_list_t
    {
        public IntPtr devices;
        public Int32 count;
    };
    
    /// <summary>
    /// The four marshaled function pointers must keep this order to match the native record's
    /// layout. Each of them takes the device pointer as its only argument.
    /// </summary>
    public struct xal_device_t
    {
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DeviceDetroy Destroy;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DeviceFlags Flags;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DeviceId Id;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DeviceName Name;
    };

    /// <summary>
    /// Bits combine, so a built-in input that is also the system default reads as 1 | 4 | 8 = 13.
    /// </summary>
    [Flags]
    public enum xal_flag_t
    {
        XAL_DEVICE_DIRECTION_IN = 1,
        XAL_DEVICE_DIRECTION_OUT = 2,
        XAL_DEVICE_SYSTEM_DEFAULT = 4,
        XAL_DEVICE_BUILT_IN = 8
    }

    /// <summary>
    /// Internal pair of the Reachable and Destroy callbacks, each receiving the reachability peer
    /// pointer; Reachable answers with an Int32.
    /// </summary>
    struct xtl_reachability_s
    {
        public Reachable reachable;
        public Destroy destroy;
    }
}
