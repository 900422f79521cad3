/*
 * Wraps a native media library for video calls. The constructor fetches the library's function
 * table, copies parameter, observer and renderer structures into unmanaged memory, and passes them
 * with a logging callback to the native Create, which yields the peer handle that later instance
 * calls use. Start, Stop, Update, Destroy and the ServiceType setter only queue their native calls
 * on one static dispatcher thread and log results through CheckResult. SetPause,
 * SetCurrentVideoCaptureDevice and the ServiceType getter call native code directly. Static
 * helpers list or read capture devices through a freshly fetched function table and need no peer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using System.Threading;
using RenveDex.Managers;
using RenveDex.Events;
using RenveDex.Helpers;
using System.Text.RegularExpressions;

namespace RenveDex.Video
{
    public class VideoClient : IVideoClient
    {
        private const bool VIDEO_CLIENT_DEBUG = true;

        /// <summary>
        /// Numbered from 1 upward.
        /// </summary>
        public enum ConnectionEvent
        {
            RECONNECT_START = 1,
            RECONNECT_OK,
            RECONNECT_FAILED,
            RECONNECT_CANCELLED,
            CONNECTION_FAILURE
        };

        /// <summary>
        /// These values arrive from native code as integers through the ServiceState callback, so
        /// UNKNOWN is -1, INIT is 0 and each later member counts up by one; the order has to stay
        /// aligned with the native library.
        /// </summary>
        public enum video_client_service_state_t
        {
            VIDEO_CLIENT_STATE_UNKNOWN = -1,
            VIDEO_CLIENT_STATE_INIT = 0,
            VIDEO_CLIENT_STATE_FAILED,
            VIDEO_CLIENT_STATE_STARTING,
            VIDEO_CLIENT_STATE_CONNECTING,
            VIDEO_CLIENT_STATE_CONNECTED,
            VIDEO_CLIENT_STATE_STOPPING,
            VIDEO_CLIENT_STATE_STOPPED
        };

        /// <summary>
        /// OK is 0 and every later code equals its position in this list, so VIDEO_CLIENT_ERR is 2
        /// and so on; inserting or reordering a member would misread every status returned from
        /// native calls after that point.
        /// </summary>
        public enum video_client_status_t
        {
            VIDEO_CLIENT_OK	= 0,
            VIDEO_CLIENT_SERVICE_STOPPED,
            VIDEO_CLIENT_ERR,
            VIDEO_CLIENT_ERR_NO_MEM,
            VIDEO_CLIENT_ERR_BUSY,
            VIDEO_CLIENT_ERR_PEERCONN_FACTORY_CREATE_FAILED,
            VIDEO_CLIENT_ERR_PEERCONN_CREATE_FAILED,
            VIDEO_CLIENT_ERR_INVALID_SERVICE,
            VIDEO_CLIENT_ERR_VIDEO_CAPTURER_CREATE_FAILED,
            VIDEO_CLIENT_ERR_UNKNOWN_SERVICE_ID,
            VIDEO_CLIENT_ERR_INVALID_PARAMETER,
            VIDEO_CLIENT_ERR_NOT_STARTED,
            VIDEO_CLIENT_ERR_SEND_JOIN_FAILED,
            VIDEO_CLIENT_ERR_SIGNALER_OPEN_FAILED,
            VIDEO_CLIENT_ERR_PEERCONN,
            VIDEO_CLIENT_ERR_SUBSCRIBE,
            VIDEO_CLIENT_ERR_JOIN_ACK,
            VIDEO_CLIENT_ERR_SUBSCRIBE_ACK,
            VIDEO_CLIENT_ERR_CREATE_OFFER,
            VIDEO_CLIENT_ERR_CONTROL_STATUS,
            VIDEO_CLIENT_ERR_CONTROL_SEND,
            VIDEO_CLIENT_ERR_CONTROL_CONNECTION,
            VIDEO_CLIENT_ERR_CONTROL_TIMEOUT,
            VIDEO_CLIENT_ERR_INVALID_ARG,
            VIDEO_CLIENT_ERR_DEPRECATED,
            VIDEO_CLIENT_ERR_THREAD_CREATE_FAILED,
            VIDEO_CLIENT_ERR_THREAD_JOIN_FAILED,
            VIDEO_CLIENT_ERR_QUEUE_CREATE_FAILED,
            VIDEO_CLIENT_ERR_QUEUE_TERM_FAILED,
            VIDEO_CLIENT_ERR_QUEUE_PUSH_FAILED,
            VIDEO_CLIENT_ERR_POOL_CREATE_FAILED,
            VIDEO_CLIENT_ERR_UNKNOWN_EVENT,
            VIDEO_CLIENT_ERR_INVALID_STATE,
            VIDEO_CLIENT_ERR_SESSION_DESCRIPTION_FAILED,
            VIDEO_CLIENT_ERR_SET_LOCAL_DESCRIPTION_FAILED,
            VIDEO_CLIENT_ERR_SET_REMOTE_DESCRIPTION_FAILED,
            VIDEO_CLIENT_ERR_ADD_STREAM,
            VIDEO_CLIENT_ERR_SEND_SUBSCRIBE_FAILED,
            VIDEO_CLIENT_ERR_BAD_SPD_ANSWER,
            VIDEO_CLIENT_ERR_SIGNALER_CLOSE_FAILED,
            VIDEO_CLIENT_ERR_SUBSCRIPTION_INDEX,
            VIDEO_CLIENT_ERR_MAX_RETRY_PERIOD_EXCEEDED,
            VIDEO_CLIENT_ERR_SEND_LEAVE_FAILED,
            VIDEO_CLIENT_ERR_LEAVE_ACK,
            VIDEO_CLIENT_ERR_STOP_WAIT,
            VIDEO_CLIENT_ERR_ICE_FAILED,
            VIDEO_CLIENT_ERR_CREATE_LOCAL_MEDIA_STREAM,
            VIDEO_CLIENT_ERR_QUEUE_POP_FAILED,
            VIDEO_CLIENT_ERR_QUEUE_EOF,
            VIDEO_CLIENT_ERR_SEND_STATS_FAILED,
            VIDEO_CLIENT_ERR_SEND_PAUSE_FAILED,
            VIDEO_CLIENT_ERR_INVALID_VIDEO_ID_FOR_TRACK,
            VIDEO_CLIENT_ERR_NOT_IN_CONNECTED_STATE,
            VIDEO_CLIENT_ERR_EVENT_PUT_TO_PENDING_QUEUE,
            VIDEO_CLIENT_ERR_MEDIA_CONTEXT,
            VIDEO_CLIENT_ERR_CREATE_DEVICE_MANAGER_FAIL,
            VIDEO_CLIENT_ERR_GET_VIDEO_CAPTURE_DEVICES,
            VIDEO_CLIENT_ERR_NO_CURRENT_CAPTURE_DEVICE,
            VIDEO_CLIENT_ERR_CREATE_GLOBAL_OBJECT_FAIL,
            VIDEO_CLIENT_ERR_GET_RENDERER_LOCK_FAIL,
            VIDEO_CLIENT_ERR_AV_SYNC_NO_SYNCHUB_OBJECT,
            VIDEO_CLIENT_ERR_AV_SYNC_PROCESS,
            VIDEO_CLIENT_ERR_SEND_CLIENT_INFO_FAILED,
            VIDEO_CLIENT_ERR_INVALID_RESOLUTION,
            VIDEO_CLIENT_ERR_PROXY_AUTHENTICATION_FAILED
        };

        /// <summary>
        /// Starts at 1, so TRACE is 1 and FATAL is 6 when the native logger reports a level.
        /// </summary>
        public enum video_client_loglevel_t
        {
            VIDEO_CLIENT_LOG_LEVEL_TRACE = 1,
            VIDEO_CLIENT_LOG_LEVEL_DEBUG,
            VIDEO_CLIENT_LOG_LEVEL_INFO,
            VIDEO_CLIENT_LOG_LEVEL_WARNING,
            VIDEO_CLIENT_LOG_LEVEL_ERROR,
            VIDEO_CLIENT_LOG_LEVEL_FATAL
        };

        public enum video_client_test_pattern_id_t
        {
            VIDEO_CLIENT_TEST_PATTERN_NONE = 0,
            VIDEO_CLIENT_STUB_GENERATOR_SOLID_COLOR
        };

        /// <summary>
        /// Each delegate type fixes the Cdecl signature of one native entry point; PtrToStructure
        /// on video_client_interface_t turns the native function pointers into instances of these
        /// types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientGetCaptureDevices(ref IntPtr devices);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientGetCurrentCaptureDevice(ref IntPtr device);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientSetCaptureDevicesEventCallback(IntPtr cb, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientSetCurrentCaptureDeviceId(IntPtr peer, string capture_device_id);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientWriteCaptureFrame(IntPtr peer, IntPtr data, UIntPtr len, int w, int h, UInt32 fourcc, IntPtr timestamp);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_service_type_t VideoClientGetServiceType(IntPtr peer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientSetServiceType(IntPtr peer, video_client_service_type_t service_type);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientSetLocalPause(IntPtr peer, Int32 pause);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 VideoClientGetLocalPause(IntPtr peer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientSetRemotePause(IntPtr peer, UInt32 video_id, Int32 pause);
        /// <summary>
        /// Create returns a plain Int32 rather than a status, so the constructor compares it with
        /// the integer value of VIDEO_CLIENT_OK.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 VideoClientCreate(ref IntPtr peerOut, IntPtr parameters, IntPtr observer, IntPtr renderer, IntPtr logger, IntPtr ctx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientStart(IntPtr peer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientStop(IntPtr peer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientUpdate(IntPtr peer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientIsActive(IntPtr peer);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoClientDestroy(IntPtr peer);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate video_client_status_t VideoClientCaptureDeviceEvents(video_client_capture_device_event_t type, IntPtr device, IntPtr user_data);

        /// <summary>
        /// StructureToPtr writes these fields in declaration order, so this order and these types
        /// define the unmanaged layout; the four strings are copied out as ANSI char pointers.
        /// </summary>
        public struct video_client_parameters_t
        {
            public video_client_service_type_t service_type;
            public Int32 call_id;
            public Int32 locale;
            [MarshalAs(UnmanagedType.LPStr)]
            public string control_url;
            [MarshalAs(UnmanagedType.LPStr)]
            public string auth_token;
            [MarshalAs(UnmanagedType.LPStr)]
            public string ice_server_conf;
            [MarshalAs(UnmanagedType.LPStr)]
            public string turn_server_conf;
            public video_client_test_pattern_id_t test_pattern;
            public IntPtr test_ctx;
            public Int32 flags;
            public ProxyHelper.proxy_params proxy;
        }

        /// <summary>
        /// Width, height and hd_mode reach the renderer as pointers, not values, alongside the raw
        /// frame data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoClientRendererRender(IntPtr peer, IntPtr track_definition, IntPtr image_data, UInt32 len, IntPtr width, IntPtr height, IntPtr hd_mode);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoClientRendererRenderYUV(IntPtr peer, IntPtr track_definition, IntPtr width, IntPtr height, IntPtr hd_mode, Int32 chroma_size, IntPtr image_y, Int32 image_stride_y, IntPtr image_u, Int32 image_stride_u, IntPtr image_v, Int32 image_stride_v);

        /// <summary>
        /// Delegate fields marshal as native function pointers, and a null delegate field marshals
        /// as a null pointer.
        /// </summary>
        public struct video_client_renderer_t
        {
            public VideoClientRendererRender Render;
            public VideoClientRendererRenderYUV RenderYUV;
            public IntPtr ctx;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoClientObserverServiceState(IntPtr peer, video_client_service_state_t state, video_client_status_t status, Int32 control_status);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoClientObserverCameraSendAvailable(IntPtr peer, Int32 is_available);

        public struct video_client_observer_t
        {
            public VideoClientObserverServiceState ServiceState;
            public VideoClientObserverCameraSendAvailable CameraSendAvailable;
            public IntPtr ctx;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VideoClientLoggingLog(video_client_loglevel_t level, string message, IntPtr ctx);

        /// <summary>
        /// PtrToStructure fills this by position from the native table, so the field order must
        /// match the library's function table exactly.
        /// </summary>
        public struct video_client_interface_t
        {
            public VideoClientCreate Create;
            public VideoClientStart Start;
            public VideoClientStop Stop;
            public VideoClientUpdate Update;
            public VideoClientSetServiceType SetServiceType;
            public VideoClientGetServiceType GetServiceType;
            public VideoClientSetLocalPause SetLocalPause;
            public VideoClientGetLocalPause GetLocalPause;
            public VideoClientSetRemotePause SetRemotePause;
            public VideoClientSetCaptureDevicesEventCallback SetCaptureDevicesEventCallback;

            public VideoClientGetCaptureDevices GetCaptureDevices;
            public VideoClientGetCurrentCaptureDevice GetCurrentCaptureDevice;
            public VideoClientSetCurrentCaptureDeviceId SetCurrentCaptureDeviceId;
            public VideoClientWriteCaptureFrame WriteCaptureFrame;
            public VideoClientIsActive IsActive;
            public VideoClientDestroy Destroy;
        }

        /// <summary>
        /// Both entry points are library-wide: the interface getter needs no peer, which lets the
        /// static device helpers call it.
        /// </summary>
        [DllImport("MediaClient.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern video_client_status_t video_client_get_interface(ref IntPtr p_video_interface);
        
        [DllImport("MediaClient.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern video_client_status_t video_client_initialize();

        /// <summary>
        /// Copy of the native function table taken in the constructor; every instance call goes
        /// through it.
        /// </summary>
        video_client_interface_t vinterface;
        /// <summary>
        /// First receives the interface table pointer from video_client_get_interface; Create then
        /// overwrites it with the native peer handle, and Destroy resets it to IntPtr.Zero on the
        /// dispatcher thread.
        /// </summary>
        IntPtr peer;
        video_client_service_state_t videoStreamState;
        /// <summary>
        /// The callback delegates live in static fields so they stay reachable while native code
        /// holds function pointers made from them; each constructor overwrites them, so all
        /// instances share the latest set.
        /// </summary>
        private static VideoClientRendererRender rendererDelegate = null;
        video_client_parameters_t vparam;
        video_client_observer_t vobserver;
        private static VideoClientLoggingLog loggingDelegate = null;
        private static VideoClientObserverServiceState observerDelegate = null;
        private static VideoClientObserverCameraSendAvailable cameraSendAvailableDelegate = null;
        private static VideoClientCaptureDeviceEvents captureDeviceEventsDelegate = null;
        /// <summary>
        /// One static dispatcher thread serves every instance, so queued Start, Stop, Update,
        /// Destroy and ServiceType changes from all clients run one at a time on it.
        /// </summary>
        static EvmevoDispatcherThread dispatcherThread = new EvmevoDispatcherThread("VideoClientDispatcherThread", ThreadPriority.Normal);

        object audioClientStateLock = new object();

        /// <summary>
        /// Tracks whether Start has been queued without a matching Stop; it is read and written
        /// only under lockStartCalled.
        /// </summary>
        bool startCalled;
        object lockStartCalled = new object();
        private static Thread dt;
        Action<ConnectionEvent> connectionCallback;

        /// <summary>
        /// The steps run in a fixed order. The function table is read before any of its delegates
        /// are called, and the observer, renderer and logger pointers exist before Create. The
        /// capture-device callback is registered only after Create has set the peer. A failure in
        /// the interface fetch, in Create, or a zero callback pointer throws ApplicationException.
        /// </summary>
        public VideoClient(string authToken, int callId, string control_url, string stun_server_url,
                           video_client_service_type_t video_client_service_type,
                           VideoClientRendererRender rendererDel,
                           VideoClientObserverServiceState observerDel,
                           VideoClientObserverCameraSendAvailable cameraSendAvailableDel,
                           VideoClientLoggingLog loggingDel,
                           VideoClientCaptureDeviceEvents captureDeviceEventsDel)
        {
            VideoClient.rendererDelegate = rendererDel;
            VideoClient.observerDelegate = observerDel;
            VideoClient.cameraSendAvailableDelegate = cameraSendAvailableDel;
            VideoClient.loggingDelegate = loggingDel;
            VideoClient.captureDeviceEventsDelegate = captureDeviceEventsDel;

            video_client_status_t status = video_client_get_interface(ref this.peer);
            if (status != video_client_status_t.VIDEO_CLIENT_OK)
                throw new ApplicationException("There was an error initializing/creating a video client.");

            this.vinterface = (video_client_interface_t)Marshal.PtrToStructure(this.peer, typeof(video_client_interface_t));
            IntPtr observerPtr = this.GetObserver();
            IntPtr rendererPtr = this.GetRenderer();
            IntPtr loggingPtr = this.GetLoggingCallback();

            LogManager.Instance.LogInfo(string.Format("VideoClient setting  observerCallback IntPtr = {0}, rendererCallback IntPtr = {1}, loggingCallback IntPtr = {2}", observerPtr.ToString(), rendererPtr.ToString(), loggingPtr.ToString()));

            // GetParameters allocates the parameter block that goes straight into Create, which
            // writes the new peer handle through ref this.peer.
            if (this.vinterface.Create(ref this.peer, this.GetParameters(authToken, callId, control_url, stun_server_url, video_client_service_type), observerPtr, rendererPtr, loggingPtr, System.IntPtr.Zero) != (int)video_client_status_t.VIDEO_CLIENT_OK)
                throw new ApplicationException("There was an error initializing/creating a video client.");

            var captureCali = GetCaptureDevicesEventCallback();
            if (captureCali == IntPtr.Zero)
                throw new ApplicationException("Capture Device Callback can not be null or IntPtr.Zero");

            // Registered with a zero user-data pointer, so the callback gets no per-instance
            // context.
            this.vinterface.SetCaptureDevicesEventCallback(captureCali, System.IntPtr.Zero);
        }

        /// <summary>
        /// Converts the static capture-event delegate into a native function pointer.
        /// </summary>
        IntPtr GetCaptureDevicesEventCallback()
        {
            return Marshal.GetFunctionPointerForDelegate(captureDeviceEventsDelegate);
        }

        /// <summary>
        /// The getter calls native code at once on the caller's thread, but the setter only queues
        /// the change, so a read right after a write can still return the old service type.
        /// </summary>
        public video_client_service_type_t ServiceType
        {
            get
            {
                return this.vinterface.GetServiceType(this.peer);
            }
            set
            {
                var dt = dispatcherThread.Dispatcher;
                dt.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    // Runs later on the dispatcher thread; a failure is only logged by CheckResult
                    // and never reaches the setter's caller.
                    CheckResult(this.vinterface.SetServiceType(this.peer, value), "SetServiceType");
                }));
            }
        }

        /// <summary>
        /// Goes straight to native code on the caller's thread rather than through the dispatcher,
        /// so it is not ordered with queued Start or Stop calls.
        /// </summary>
        public void SetPause(uint video_id, int pause)
        {
            this.vinterface.SetRemotePause(this.peer, video_id, pause);
        }

        /// <summary>
        /// Fills the parameter struct, copies it into newly allocated unmanaged memory and returns
        /// that pointer for Create. The stun_server_url argument becomes ice_server_conf; locale
        /// and flags are zero, there is no test pattern, and the TURN configuration is an empty
        /// string.
        /// </summary>
        IntPtr GetParameters(string authToken, int callId, string control_url, string stun_server_url, video_client_service_type_t video_client_service_type)
        {
            video_client_parameters_t parameters = new video_client_parameters_t();
            parameters.auth_token = authToken;
            parameters.call_id = callId;
            parameters.service_type = video_client_service_type;
            parameters.control_url = control_url;
            parameters.ice_server_conf = stun_server_url;
            parameters.locale = 0;
            parameters.test_pattern = video_client_test_pattern_id_t.VIDEO_CLIENT_TEST_PATTERN_NONE;
            parameters.turn_server_conf = string.Empty;
            parameters.flags = 0;
            parameters.proxy = ProxyHelper.GetProxyInfo();
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(video_client_parameters_t));
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            // fDeleteOld is false because the memory was just allocated and holds no earlier
            // structure to release.
            System.Runtime.InteropServices.Marshal.StructureToPtr(parameters, ptr, false);
            return ptr;
        }

        IntPtr GetObserver()
        {
            // The observer is kept in vobserver and also copied to unmanaged memory; ctx is zero,
            // so callbacks identify the client only through the peer argument.
            this.vobserver = new video_client_observer_t();
            this.vobserver.ServiceState = observerDelegate;
            this.vobserver.CameraSendAvailable = cameraSendAvailableDelegate;
            this.vobserver.ctx = System.IntPtr.Zero;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(video_client_observer_t));
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.StructureToPtr(this.vobserver, ptr, false);
            return ptr;
        }

        IntPtr GetRenderer()
        {
            // Only Render is filled; RenderYUV stays null and reaches native code as a null
            // function pointer.
            video_client_renderer_t vrenderer = new video_client_renderer_t();
            vrenderer.Render = VideoClient.rendererDelegate;
            vrenderer.ctx = System.IntPtr.Zero;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(video_client_renderer_t));
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.StructureToPtr(vrenderer, ptr, false);
            return ptr;
        }

        IntPtr GetLoggingCallback()
        {
            return System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(loggingDelegate);
        }

        /// <summary>
        /// Logs the outcome of a native call. A proxy authentication failure also sends a
        /// LeaveCallEvent and then a ProxyAuthErrorEvent, in that order. The method is static so
        /// the queued lambdas can call it.
        /// </summary>
        private static void CheckResult(video_client_status_t result, string description)
        {
            if (result != video_client_status_t.VIDEO_CLIENT_OK)
            {
                LogManager.Instance.LogError("VideoClient: " + description + " FAILED with error " + result.ToString());
                if (result == video_client_status_t.VIDEO_CLIENT_ERR_PROXY_AUTHENTICATION_FAILED)
                {
                    LeaveCallEvent leaveCallEvent = new LeaveCallEvent();
                    EventManager.Instance.Send<LeaveCallEvent>(leaveCallEvent);
                    ProxyAuthErrorEvent proxyAuthErrorEvent = new ProxyAuthErrorEvent();
                    EventManager.Instance.Send<ProxyAuthErrorEvent>(proxyAuthErrorEvent);
                }
            }
            else
            {
                LogManager.Instance.LogInfo("VideoClient: " + description + " OK");
            }
        }

        /// <summary>
        /// A second Start without a Stop in between only logs an error with the current stack trace
        /// and queues nothing.
        /// </summary>
        public void Start()
        {
            lock (this.lockStartCalled)
            {
                if (this.startCalled)
                {
                    LogManager.Instance.LogError(string.Format("VideoClient.Start has been called twice.  Call stack: {0}", Environment.StackTrace));
                }
                else
                {
                    this.startCalled = true;
                    System.Windows.Threading.Dispatcher dt = VideoClient.dispatcherThread.Dispatcher;
                    var action = new Action(() =>
                    {
                        CheckResult(this.vinterface.Start(this.peer), "Start");
                    });
                    // Send is the dispatcher's highest priority, so the native Start runs ahead of
                    // Normal-priority work already waiting.
                    dt.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, action);
                }
            }
        }

        /// <summary>
        /// Without a prior Start this returns without touching native code.
        /// </summary>
        public void Stop()
        {
            lock (this.lockStartCalled)
            {
                if (!this.startCalled)
                {
                    this.startCalled = false;
                    return;
                }
                // The flag is cleared under the lock before the native Stop is queued, so a new
                // Start is accepted immediately.
                this.startCalled = false;
            }

            dispatcherThread.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                CheckResult(this.vinterface.Stop(this.peer), "Stop");
            }));
        }

        /// <summary>
        /// Not gated on startCalled: an Update is queued whether or not Start has run.
        /// </summary>
        public void Update()
        {
            dispatcherThread.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                CheckResult(this.vinterface.Update(this.peer), "Update");
            }));
        }

        /// <summary>
        /// Queued at Normal priority, so it runs after Normal-priority items queued before it, such
        /// as a pending Stop.
        /// </summary>
        public void Destroy()
        {
            dispatcherThread.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // After the first Destroy has run, peer is zero, so a repeated Destroy skips the
                // native call.
                if (this.peer != IntPtr.Zero)
                {
                    this.vinterface.Destroy(this.peer);
                    LogManager.Instance.LogInfo("Video Client: Destroy OK");
                }
                this.peer = IntPtr.Zero;
            }));
        }
        /// <summary>
        /// Calls the library-wide initializer, independent of any instance.
        /// </summary>
        public static void Init()
        {
            video_client_initialize();
        }
        /// <summary>
        /// Disposes the dispatcher thread that every instance shares, so it affects all clients at
        /// once.
        /// </summary>
        public static void Terminate()
        {
            dispatcherThread.Dispose();        
        }

        /// <summary>
        /// Fetches and copies a fresh function table on each call and needs no peer; a non-OK
        /// status throws ApplicationException.
        /// </summary>
        private static video_client_interface_t getVInterface()
        {
            IntPtr iface = IntPtr.Zero;
            video_client_status_t result = video_client_get_interface(ref iface);
            if (result != video_client_status_t.VIDEO_CLIENT_OK)
            {
                throw new ApplicationException("There was an error conststructing video client interface.");
            }

            video_client_interface_t vclient_interface = (video_client_interface_t)Marshal.PtrToStructure(iface, typeof(video_client_interface_t));
            return vclient_interface;
        }

        /// <summary>
        /// Returns an empty list when the native call fails. On success the list struct gives a
        /// count and a pointer to an array of device pointers. Each VideoCaptureDevice keeps its
        /// raw device pointer, and the list's Destroy is called on devicesPtr after the walk.
        /// </summary>
        public static List<VideoCaptureDevice> GetVideoCaptureDevices()
        {
            video_client_interface_t vclient_intrerface = getVInterface();

            List<VideoCaptureDevice> retVal = new List<VideoCaptureDevice>();
            IntPtr devicesPtr = new IntPtr();

            video_client_status_t result = vclient_intrerface.GetCaptureDevices(ref devicesPtr);
            if (result == video_client_status_t.VIDEO_CLIENT_OK)
            {
                video_capture_device_list_t videoDevices = (video_capture_device_list_t)Marshal.PtrToStructure(devicesPtr, typeof(video_capture_device_list_t));

                IntPtr intptr = videoDevices.devices;
                for (int i = 0; i < videoDevices.count; i++)
                {
                    // Reads the device pointer stored in the current array slot.
                    IntPtr devicePtr = (IntPtr)Marshal.PtrToStructure(intptr, typeof(IntPtr));

                    video_capture_device_t captureDevice = (video_capture_device_t)Marshal.PtrToStructure(devicePtr, typeof(video_capture_device_t));

                    retVal.Add(new VideoCaptureDevice(captureDevice, devicePtr));

                    // Steps by one pointer size: with three devices in a 64-bit process the slots
                    // are read at offsets 0, 8 and 16.
                    intptr = IntPtr.Add(intptr, Marshal.SizeOf(typeof(IntPtr)));
                }
                videoDevices.Destroy(devicesPtr);
            }

            return retVal;
        }

        /// <summary>
        /// Returns null both when no device is current and on any other failure; only the second
        /// case is logged.
        /// </summary>
        public static VideoCaptureDevice GetCurrentVideoCaptureDevice()
        {
            video_client_interface_t vclient_intrerface = getVInterface();
            IntPtr currDevicePtr = new IntPtr();

            video_client_status_t result = vclient_intrerface.GetCurrentCaptureDevice(ref currDevicePtr);
            if (result == video_client_status_t.VIDEO_CLIENT_ERR_NO_CURRENT_CAPTURE_DEVICE)
            {
                return null;
            }

            if (result != video_client_status_t.VIDEO_CLIENT_OK)
            {
                LogManager.Instance.LogError(string.Format("Could not get video device"));
                return null;
            }

            video_capture_device_t captureDevice = (video_capture_device_t)Marshal.PtrToStructure(currDevicePtr, typeof(video_capture_device_t));
            return new VideoCaptureDevice(captureDevice, currDevicePtr);
        }

        /// <summary>
        /// Runs synchronously on the caller's thread against this instance's peer; any non-OK
        /// status is logged and reported as false.
        /// </summary>
        public bool SetCurrentVideoCaptureDevice(string deviceId)
        {
            video_client_status_t result = this.vinterface.SetCurrentCaptureDeviceId(this.peer, deviceId);
            if (result != video_client_status_t.VIDEO_CLIENT_OK)
            {
                LogManager.Instance.LogError(string.Format("Could not set video device"));
                return false;
            }
            return true;
        }
    }
}
