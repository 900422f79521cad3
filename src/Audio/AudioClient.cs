/*
 * Wraps a native audio client library in a managed class. The constructor creates a native handle.
 * StartSession fills a static session struct and starts an asynchronous connection, and the result
 * arrives later through native callbacks. The state callback is queued to UIRunner and compared
 * with the last recorded state to decide whether to complete the pending start, raise a
 * ConnectionEvent, or do nothing. Volume and quality callbacks copy native struct arrays into
 * lists for the managed handlers. Native calls go through IEvmevoAudioClient, so a substitute can
 * replace the P/Invoke layer. Dispose destroys the handle and frees the feature strings allocated
 * for the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using RenveDex.Events;
using RenveDex.Managers;
using Newtonsoft.Json;
using RenveDex.Helpers;
using AudioDeviceUtil;

namespace RenveDex.Audio
{
    public class AudioClient : IAudioSession, IDisposable
    {
        /// <summary>
        /// Managed handler for connection events such as reconnect, failure and server hangup; it
        /// is invoked without a null check, so an instance that receives those state changes needs
        /// one supplied.
        /// </summary>
        private Action<ConnectionEvent> connectionCallback;
        private Action <IList<VolumeMessage>> volumeCallback;
        private Action<IList<QualityMessage>> qualityCallback;
        /// <summary>
        /// Target of every native call; the constructor never leaves it null because it falls back
        /// to EvmevoAudioClient.
        /// </summary>
        private IEvmevoAudioClient evmevoAudioClient;

        /// <summary>
        /// These delegate fields keep the managed callbacks reachable for as long as the instance
        /// lives; Marshal.GetFunctionPointerForDelegate does not keep a delegate alive, so native
        /// code calling a pointer to a collected delegate would fail.
        /// </summary>
        private AudioClientStateCallback audioClientStatecallbackDelegate;
        private VolumeCallback volumecallbackDelegate;
        private QualityCallback qualitycallbackDelegate;
        private Set_devices_event_callback setDevicesEventCallback;
        /// <summary>
        /// Last session description passed to StartSession, returned as is by GetSessionInfo.
        /// </summary>
        private AudioSessionInfo info;
        /// <summary>
        /// Native handle created by AudioClientCreate; IntPtr.Zero means it was never created or
        /// Dispose has destroyed it, and several methods check for that before calling native code.
        /// </summary>
        private IntPtr peer;

        /// <summary>
        /// Non-null while a start is in progress; StartSession uses it as the busy flag, and it is
        /// cleared once the connect attempt succeeds, fails or is cancelled.
        /// </summary>
        private Action pendingConnectOKCallback;
        private Action<audio_client_session_failure_code, string> pendingConnectErrorCallback;
        /// <summary>
        /// Set under stopLock so that a second StopSession call arriving while one is running
        /// returns at once.
        /// </summary>
        private bool stopping = false;
        /// <summary>
        /// Last state recorded by handleAudioClientStateChange; it starts at 0 (INIT) and each new
        /// state is compared with it to choose which event to raise.
        /// </summary>
        private audio_client_state callState;
        /// <summary>
        /// Static, so all AudioClient instances share one session struct and one feature array;
        /// StartSession on any instance overwrites it.
        /// </summary>
        private static audio_client_session session = new audio_client_session();

        /// <summary>
        /// The numeric values must match the native state codes, because AcAudioClientStateCallback
        /// casts the raw int straight to this enum; UNKNOWN is -1, INIT is 0 and the rest count up
        /// from 1.
        /// </summary>
        public enum audio_client_state
        {
            AUDIO_CLIENT_STATE_UNKNOWN = -1,
            AUDIO_CLIENT_STATE_INIT = 0,
            AUDIO_CLIENT_STATE_CONNECTING,          /**< @brief Performing one-shot connection to server */
            AUDIO_CLIENT_STATE_CONNECTED,           /**< @brief Connected */
            AUDIO_CLIENT_STATE_RECONNECTING,        /**< @brief Lost connection and attempting to reconnect */
            AUDIO_CLIENT_STATE_FAILED_TO_CONNECT,     /**< @brief One-shot connection failed */

            AUDIO_CLIENT_STATE_DISCONNECTING,       /**< @brief Closing connection to server */
            AUDIO_CLIENT_STATE_DISCONNECTED_NORMAL,   /**< @brief Closed connection in response to API call */
            AUDIO_CLIENT_STATE_DISCONNECTED_ABNORMAL, /**< @brief Closed connection due to error or server request */
            AUDIO_CLIENT_STATE_SERVER_HUNGUP,         /**< @brief Received hangup from server */
        }

        /// <summary>
        /// Codes passed to the error action of StartSession: BAD_STATE when a start is already
        /// pending, AUDIO_INIT_FAILED when native init or start returns non-zero, and
        /// NETWORK_FAILED when the connect attempt ends in failure.
        /// </summary>
        public enum audio_client_session_failure_code
        {
            AUDIO_INIT_FAILED = 1,
            NETWORK_FAILED = 2,
            BAD_STATE = 3,
        }

        /// <summary>
        /// Bit values: FULL_DUPLEX is 0x3, which is SPK (0x1) OR MIC (0x2).
        /// </summary>
        private enum XtlConnectionType : int
        {
            XTL_CONNECTION_TYPE_SPK = 0x1,        /**< @brief Constant indicating speaker data */
            XTL_CONNECTION_TYPE_MIC = 0x2,        /**< @brief Constant indicating microphone data */
            XTL_CONNECTION_TYPE_FULL_DUPLEX = 0x3 /**< @brief Constant indicating full duplex connection */
        };

        public enum XtlTransportMode : int
        {
            XTL_TRANSPORT_UNKNOWN = 0,       //!< XTL_TRANSPORT_UNKNOWN - An invalid value.
            XTL_TRANSPORT_WEBSOCKET,         //!< XTL_TRANSPORT_WEBSOCKET - Use Websockets to transport audio data.
            XTL_TRANSPORT_UDP,               //!< XTL_TRANSPORT_UDP - Use UDP datagrams to transport audio data.
            XTL_TRANSPORT_DTLS,              //!< XTL_TRANSPORT_DTLS - Use UDP datagrams encrypted with DTLS to transport audio data.
            XTL_TRANSPORT_WEBSOCKET_SSL      //!< XTL_TRANSPORT_WEBSOCKET_SSL - Use Websockets (wss://) to transport audio data.
        };

        public enum CodecMode
        {
            kCodecUnknown,          //!< An invalid value.

            kCodecMuLaw16KHz,       //!< 8-bit mu-law at 16KHz
            kCodecPCM16KHz16bit,    //!< 16-bit PCM at 16KHz
            kCodecPCM8KHz16bit,     //!< 16-bit PCM at 8KHz
            kCodecSpeexNarrowband,  //!< Speex at 8KHz
            kCodecSpeexWideband,    //!< Speex at 16KHz
            kCodecOpusLow,          //!< Opus at 8Hhz
            kCodecOpusMedium,       //!< Opus at 12KHz
            kCodecOpusHigh,          //!< Opus at 24KHz
            kCodecMuLaw8KHz,        //!< 8-bit mu-law at 8KHz
            kCodecG722,             //!<16-bit G.722 at 16KHz
        };

        /// <summary>
        /// Sequential layout, so the field order and types must stay exactly as the native struct
        /// expects; reordering or inserting a field shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct audio_client_session
        {

            /// <summary>
            /// Filled with a fixed value by setupSession.
            /// </summary>
            public int service;
            public int transport;

            /// <summary>
            /// LPStr strings are marshalled as ANSI char pointers when the struct is passed by ref
            /// to native code.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string host;

            public int port;

            [MarshalAs(UnmanagedType.LPStr)]
            public string session_token;
            [MarshalAs(UnmanagedType.LPStr)]
            public string ws_url;

            /// <summary>
            /// setupSession writes the current user id, narrowed to int, into locale.
            /// </summary>
            public int call_id;
            public int locale;
            public int mic_codec;
            public int spk_codec;

            public int mic_test_freq; /**< @brief Test frequency for mic audio (or zero) */
            public int spk_test_freq; /**< @brief Test frequency for speaker audio (or zero) */

            /// <summary>
            /// Function pointers obtained from the delegate fields of the owning AudioClient.
            /// </summary>
            public IntPtr state_callback;
            public IntPtr volume_callback;
            public IntPtr quality_callback;
            public IntPtr callback_ctx;

            /// <summary>
            /// Booleans are carried as bytes, 1 for true and 0 for false.
            /// </summary>
            public byte mic_mute;
            public byte spk_mute;
            public byte presenter;
            public int spk_route;

            /// <summary>
            /// Pointer to an array of num_features ANSI string pointers built by
            /// setupSessionFeatures, or IntPtr.Zero when there are none.
            /// </summary>
            public IntPtr features;
            public int num_features;

            [MarshalAs(UnmanagedType.LPStr)]
            public string mic_device_id;

            [MarshalAs(UnmanagedType.LPStr)]
            public string spk_device_id;

            public IntPtr audio_diagnostic_source;
            public Helpers.ProxyHelper.proxy_params proxy;
        };

        /// <summary>
        /// Set in a finally block by Dispose(bool), so once set, later Dispose calls do nothing.
        /// </summary>
        private bool IsDisposed { get; set; }

        /// <summary>
        /// Registers the device-event callback for a native handle; the constructor passes
        /// IntPtr.Zero as the callback when none was supplied.
        /// </summary>
        [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern audio_client_status_t audio_client_set_devices_event_callback(System.IntPtr peer, System.IntPtr cb, System.IntPtr user_data);

        /// <summary>
        /// Native signatures for the session callbacks; the third argument receives the callback
        /// context that setupSession sets to the native handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AudioClientStateCallback(int state, int status, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VolumeCallback(IntPtr volumes, int count, IntPtr userData);
        /// <summary>
        /// The int returned by the quality callback goes back to native code; AcQualityCallback
        /// always returns 0.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int QualityCallback(IntPtr qualities, int count, IntPtr userData);

        /// <summary>
        /// Creates a client with no managed handlers; StaticAudioClient uses this constructor when
        /// it creates an instance on demand.
        /// </summary>
        public AudioClient() : this(null, null, null, null, null) { }

        /// <summary>
        /// Passing null for nativeImpl makes the main constructor use the real P/Invoke
        /// implementation.
        /// </summary>
        public AudioClient(Action<ConnectionEvent> connectionCallback, Action<IList<VolumeMessage>> volumeCallback, Action<IList<QualityMessage>> qualityCallback, Set_devices_event_callback setDevicesEventCallback, AudioClientLogCallback logCallback) : this(connectionCallback, volumeCallback, qualityCallback, setDevicesEventCallback, logCallback, null)
        {}

        /// <summary>
        /// stopLock guards the stopping flag; audioClientStateLock makes state changes run one at a
        /// time, so callState is read and written as one step.
        /// </summary>
        private object stopLock = new object(), audioClientStateLock = new object();

        /// <summary>
        /// Order matters: the delegates are stored before the native handle is created, and the
        /// device-event callback is registered only after creation succeeds. On failure the
        /// constructor logs and returns early, leaving peer at IntPtr.Zero and the static instance
        /// unchanged.
        /// </summary>
        public AudioClient(Action<ConnectionEvent> connectionCallback, Action<IList<VolumeMessage>> volumeCallback, Action<IList<QualityMessage>> qualityCallback, Set_devices_event_callback setDevicesCallback, AudioClientLogCallback logCallback, IEvmevoAudioClient nativeImpl)
        {

            this.evmevoAudioClient = nativeImpl ?? new EvmevoAudioClient();

            this.connectionCallback = connectionCallback;
            this.volumeCallback = volumeCallback;
            this.qualityCallback = qualityCallback;

            this.audioClientStatecallbackDelegate = AcAudioClientStateCallback;
            this.volumecallbackDelegate = AcVolumeCallback;
            this.qualitycallbackDelegate = AcQualityCallback;
            this.setDevicesEventCallback = setDevicesCallback;

            // A new IntPtr() is IntPtr.Zero; native code writes the created handle into it through
            // the ref parameter.
            peer = new IntPtr();
            int result = evmevoAudioClient.AudioClientCreate(ref peer, logCallback);

            if (result != 0)
            {
                LogManager.Instance.LogError("Could not create audio client.");
                return;
            }

            audio_client_set_devices_event_callback(peer, GetSetDevicesCallback(), IntPtr.Zero);

            // Only a successfully created client becomes the shared instance, so the most recent
            // successful construction replaces any earlier one.
            audioClient = this;
        }

        /// <summary>
        /// Returns IntPtr.Zero when no device-event handler was given, so native code receives a
        /// null callback instead of a pointer to nothing.
        /// </summary>
        private IntPtr GetSetDevicesCallback()
        {
            if (setDevicesEventCallback == null)
            {
                return IntPtr.Zero;
            }

            return Marshal.GetFunctionPointerForDelegate(setDevicesEventCallback);
        }

        /// <summary>
        /// Starts an asynchronous connect and returns without waiting. Success is reported later by
        /// the state handler when CONNECTED follows CONNECTING, and failure either right here or
        /// when the handler sees FAILED_TO_CONNECT or DISCONNECTED_ABNORMAL after CONNECTING. While
        /// a start is pending, a second call gets BAD_STATE immediately and changes nothing.
        /// </summary>
        public void StartSession(long currentUserId, AudioSessionInfo sess, Action ok, Action<audio_client_session_failure_code, string> error)
        {
            if (this.pendingConnectOKCallback != null)
            {
                error(audio_client_session_failure_code.BAD_STATE, Properties.Resources.AudioClient_StartSession_Already_connecting_);
                return;
            }
            
            this.info = sess;
            this.pendingConnectOKCallback = ok;
            this.pendingConnectErrorCallback = error;
            
            // Native init runs on the shared struct first, and setupSession then overwrites the
            // fields it sets.
            int result = evmevoAudioClient.AudioClientSessionInit(ref session);
            if (result != 0)
            {
                // On failure the native handle is destroyed before the error action runs, and the
                // pending actions are cleared afterwards so a later StartSession is not rejected
                // as already connecting.
                Dispose();
                this.pendingConnectErrorCallback(audio_client_session_failure_code.AUDIO_INIT_FAILED, Properties.Resources.AudioClient_StartSession_Unable_to_init_audio_client_session);
                this.pendingConnectOKCallback = null;
                this.pendingConnectErrorCallback = null;
                return;
            }

            // Must run after init and before start, so native start sees the host, codecs,
            // callbacks and features written here.
            setupSession(sess, currentUserId);

            // Initiate async connection
            result = evmevoAudioClient.AudioClientStartSession(peer, ref session);
            if (result != 0)
            {
                Dispose();
                this.pendingConnectErrorCallback(audio_client_session_failure_code.AUDIO_INIT_FAILED, Properties.Resources.AudioClient_StartSession_Unable_to_start_audio_client_session);
                this.pendingConnectOKCallback = null;
                this.pendingConnectErrorCallback = null;
                return;
            }

            // Cue preloading is best effort: a zero handle or a non-zero result is only logged,
            // and the session already started is not rolled back.
            if (peer == IntPtr.Zero)
            {
                result = -1;
                LogManager.Instance.LogError("Peer was IntPtr.Zero in StartSession before AudioClientPreloadCues");
            }
            else
            {
                result = evmevoAudioClient.AudioClientPreloadCues(peer, IntPtr.Zero);
            }

            if (result != 0)
            {
                LogManager.Instance.LogError("Failed to preload cues");
            }
        }

        /// <summary>
        /// Copies the session description into the static struct. The callback pointers come from
        /// this instance's delegate fields, and the native handle is stored as callback context.
        /// The old feature array is freed before the new one is built, so repeated starts do not
        /// stack allocations.
        /// </summary>
        private void setupSession(AudioSessionInfo sess, long currrentUserId)
        {
            session.service = 3;
            session.transport = 3;
            
            session.host = sess.host;
            session.port = sess.port;
            session.call_id = sess.callId;
            session.locale = (int)currrentUserId;
            session.mic_codec = (int)sess.micCodec;
            session.spk_codec = (int)sess.spkCodec;
            session.state_callback = GetStateCallback();
            session.volume_callback = GetVolumeCallback();
            session.quality_callback = GetQualityCallback();
            session.mic_mute = (byte)(sess.micMute ? 1 : 0);
            session.spk_mute = (byte)(sess.spkMute ? 1 : 0);
            session.presenter = (byte)(sess.presenter ? 1 : 0);
            session.session_token = Managers.RestRequestManager.Instance.AuthToken;
            session.ws_url = sess.ws_url;
            session.mic_device_id = sess.mic_device_id;
            session.spk_device_id = sess.spk_device_id;
            session.callback_ctx = this.peer;
            session.proxy = ProxyHelper.GetProxyInfo();

            disposeSessionFeatures();
            setupSessionFeatures(sess);
        }

        /// <summary>
        /// Builds an unmanaged array of ANSI string pointers. For example, 3 features in a 64-bit
        /// process give a 24-byte array whose three 8-byte slots each point to a separately
        /// allocated copy of one string. Null or empty features leave features and num_features as
        /// disposeSessionFeatures left them, IntPtr.Zero and 0.
        /// </summary>
        private void setupSessionFeatures(AudioSessionInfo sess)
        {
            if (sess.features == null || sess.features.Count == 0)
            {
                return;
            }

            session.features = Marshal.AllocHGlobal(sess.features.Count * Marshal.SizeOf(typeof(IntPtr)));
            var pos = session.features;
            foreach (var f in sess.features)
            {
                // Writes the address returned by StringToHGlobalAnsi into the current slot;
                // fDeleteOld is false because the slot is freshly allocated memory with nothing to
                // release.
                Marshal.StructureToPtr(Marshal.StringToHGlobalAnsi(f), pos, false);
                pos = IntPtr.Add(pos, Marshal.SizeOf(typeof(IntPtr)));
            }
            session.num_features = sess.features.Count;
        }

        /// <summary>
        /// Frees each string the array points to, then the array itself, then resets the pointer
        /// and count, so a second call returns at the first check instead of freeing the same
        /// memory twice.
        /// </summary>
        private void disposeSessionFeatures()
        {
            if (session.features == IntPtr.Zero)
            {
                return;
            }

            var pos = session.features;
            for (int i = 0; i < session.num_features; i++)
            {
                IntPtr str = default(IntPtr);
                // Reads the string pointer stored in the current slot; zero slots are skipped.
                str = (IntPtr)Marshal.PtrToStructure(pos, typeof(IntPtr));
                if (str != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(str);
                }
                pos = IntPtr.Add(pos, Marshal.SizeOf(typeof(IntPtr)));
            }

            Marshal.FreeHGlobal(session.features);
            session.features = IntPtr.Zero;
            session.num_features = 0;
        }

        /// <summary>
        /// Each call returns a pointer for the delegate held in a field, so the pointer stays valid
        /// while the instance is alive.
        /// </summary>
        private IntPtr GetStateCallback()
        {
            return Marshal.GetFunctionPointerForDelegate(this.audioClientStatecallbackDelegate);
        }

        private IntPtr GetVolumeCallback()
        {
            return Marshal.GetFunctionPointerForDelegate(this.volumecallbackDelegate);
        }

        private IntPtr GetQualityCallback()
        {
            return Marshal.GetFunctionPointerForDelegate(this.qualitycallbackDelegate);
        }

        public AudioSessionInfo GetSessionInfo()
        {
            return this.info;
        }

        /// <summary>
        /// The stopping flag is set inside the lock, but native stop, Dispose and ok run outside
        /// it. A call made while another stop is in progress returns without invoking ok. After
        /// Dispose the native handle is IntPtr.Zero whether or not native stop succeeded.
        /// </summary>
        public void StopSession(Action ok, Action<string> error)
        {
            // fires connect ok Action as a way of resolveing the start call
            int retVal;

            lock (this.stopLock) {
                if (this.stopping) {
                    return;
                }

                this.stopping = true;
            }

            retVal = evmevoAudioClient.AudioClientStopSession(peer);
            if (retVal != 0)
            {
                // A failed native stop is only logged; the handle is still destroyed and ok still
                // runs.
                LogManager.Instance.LogWarning("audio_client_stop_session failed ret: " + retVal);
            }

            Dispose();
            ok.Invoke();
            this.stopping = false;
        }

        /// <summary>
        /// Maps each native state change to a managed event by looking at the previous state. For
        /// example, CONNECTING then CONNECTED runs the pending ok action, RECONNECTING then
        /// CONNECTED raises RECONNECT_OK, and CONNECTED then RECONNECTING raises RECONNECT_START.
        /// States with no case (INIT, CONNECTING, DISCONNECTING) are only recorded as the new
        /// callState.
        /// </summary>
        private void handleAudioClientStateChange(audio_client_state newState, audio_client_status_t status)
        {
            lock(this.audioClientStateLock)
            {
                // UNKNOWN is dropped before any event is raised and is not recorded, so the
                // previous state remains the basis for the next comparison.
                if (newState == audio_client_state.AUDIO_CLIENT_STATE_UNKNOWN)
                {
                    return;
                }

                // These two statuses raise their events whatever the new state is, before the
                // state-specific events below.
                if (status == audio_client_status_t.AUDIO_CLIENT_ERR_PROXY_AUTHENTICATION_FAILED)
                {
                    connectionCallback(ConnectionEvent.PROXY_AUTH_ERROR);
                }
                if (status == audio_client_status_t.AUDIO_CLIENT_ERR_START_AUDIO)
                {
                    connectionCallback(ConnectionEvent.START_AUDIO);
                }

                switch (newState)
                {
                    case audio_client_state.AUDIO_CLIENT_STATE_CONNECTED:
                        // The poor-network event is sent on any CONNECTED report with this status,
                        // whether the client was connecting, reconnecting or already connected.
                        if (status == audio_client_status_t.AUDIO_CLIENT_STATUS_NETWORK_IS_NOT_GOOD_ENOUGH_FOR_VOIP)
                        {
                            EventManager.Instance.Send(new NetworkIsPoorEvent());
                        }
                        // The ok action runs only if CONNECTING was recorded before CONNECTED;
                        // clearing both pending actions afterwards lets a later StartSession
                        // proceed.
                        if (this.callState == audio_client_state.AUDIO_CLIENT_STATE_CONNECTING)
                        {
                            this.pendingConnectOKCallback();
                            this.pendingConnectOKCallback = null;
                            this.pendingConnectErrorCallback = null;
                        }
                        else if (this.callState == audio_client_state.AUDIO_CLIENT_STATE_RECONNECTING)
                        {
                            this.connectionCallback(ConnectionEvent.RECONNECT_OK);
                        }
                        break;
                    case audio_client_state.AUDIO_CLIENT_STATE_DISCONNECTED_NORMAL:
                        // A normal disconnect during connecting drops the pending actions without
                        // calling either of them; from CONNECTED nothing is raised.
                        if (this.callState == audio_client_state.AUDIO_CLIENT_STATE_CONNECTING)
                        {
                            this.pendingConnectOKCallback = null;
                            this.pendingConnectErrorCallback = null;
                        }
                        else if (this.callState == audio_client_state.AUDIO_CLIENT_STATE_CONNECTED) { }
                        else if(this.callState == audio_client_state.AUDIO_CLIENT_STATE_RECONNECTING)
                        {
                            this.connectionCallback(ConnectionEvent.RECONNECT_CANCELLED);
                        }
                        break;
                    case audio_client_state.AUDIO_CLIENT_STATE_FAILED_TO_CONNECT:
                    case audio_client_state.AUDIO_CLIENT_STATE_DISCONNECTED_ABNORMAL:
                        if (this.callState == audio_client_state.AUDIO_CLIENT_STATE_CONNECTING)
                        {
                            // StopSession destroys the native handle before the error action runs;
                            // the state is still recorded afterwards, because this handler holds
                            // only audioClientStateLock, not stopLock.
                            this.StopSession(() => { }, (msg) => { });
                            this.pendingConnectErrorCallback(audio_client_session_failure_code.NETWORK_FAILED, "Failed to connect.");
                            this.pendingConnectOKCallback = null;
                            this.pendingConnectErrorCallback = null;
                        }
                        else if(this.callState == audio_client_state.AUDIO_CLIENT_STATE_RECONNECTING)
                        {
                            this.connectionCallback(ConnectionEvent.RECONNECT_FAILED);
                        }
                        else if(this.callState == audio_client_state.AUDIO_CLIENT_STATE_CONNECTED)
                        {
                            this.connectionCallback(ConnectionEvent.CONNECTION_FAILURE);
                        }
                        break;
                    case audio_client_state.AUDIO_CLIENT_STATE_RECONNECTING:
                        if (this.callState == audio_client_state.AUDIO_CLIENT_STATE_CONNECTED)
                        {
                            this.connectionCallback(ConnectionEvent.RECONNECT_START);
                        }
                        break;
                    case audio_client_state.AUDIO_CLIENT_STATE_SERVER_HUNGUP:
                        // The hangup event is chosen by status alone, not by the previous state;
                        // any status not listed gives the plain SERVER_HUNGUP event.
                        if (status == audio_client_status_t.AUDIO_CLIENT_ERR_CALL_AT_CAPACITY)
                        {
                            connectionCallback(ConnectionEvent.SERVER_HUNGUP_CALL_FULL);
                        }
                        else if (status == audio_client_status_t.AUDIO_CLIENT_ERR_JOINED_FROM_ANOTHER_DEVICE)
                        {
                            connectionCallback(ConnectionEvent.SERVER_HUNGUP_OTHER_DEVICE);
                        }
                        else if (status == audio_client_status_t.AUDIO_CLIENT_ERR_SHOULD_DISCONNECT_AUDIO)
                        {
                            connectionCallback(ConnectionEvent.SERVER_HUNGUP_DISCONNECT_AUDIO);
                        }
                        else
                        {
                            connectionCallback(ConnectionEvent.SERVER_HUNGUP);
                        }

                        break;
                }

                // Recorded last, so every comparison above uses the state from before this change.
                this.callState = newState;
            }
        }

        /// <summary>
        /// Called by native code. The conversion is captured in a closure given to
        /// UIRunner.Instance.BeginInvoke, so the state logic runs when that runner executes it
        /// rather than inside the native call. The third argument is not used.
        /// </summary>
        private void AcAudioClientStateCallback(int audioClientState, int status, IntPtr peer)
        {
            UIRunner.Instance.BeginInvoke(() => {
                handleAudioClientStateChange((audio_client_state)audioClientState, (audio_client_status_t)status);
            });
        }

        /// <summary>
        /// Runs directly on the thread native code calls from. It copies count consecutive
        /// VolumeMessage structs starting at volumesPtr, advancing by the marshalled size each
        /// time; with count 2 it reads at volumesPtr and volumesPtr plus one struct size. A count
        /// of 0 still passes an empty list to the handler.
        /// </summary>
        private void AcVolumeCallback(IntPtr volumesPtr, int count, IntPtr peer)
        {
            IList<VolumeMessage> volumeMessages = new List<VolumeMessage>(count);
            
            for (int i = 0; i < count; i++)
            {
                VolumeMessage intermediary = default(VolumeMessage);
                intermediary = (VolumeMessage)Marshal.PtrToStructure(volumesPtr, typeof(VolumeMessage));
                volumeMessages.Add(intermediary);
                volumesPtr = IntPtr.Add(volumesPtr, Marshal.SizeOf(intermediary));
            }

            volumeCallback(volumeMessages);
        }

        /// <summary>
        /// Same copying pattern as AcVolumeCallback but for QualityMessage; the list is handed to
        /// the managed handler and 0 is returned to native code.
        /// </summary>
        private int AcQualityCallback(IntPtr qualitiesPtr, int count, IntPtr peer)
        {
            IList<QualityMessage> qualityMessages = new List<QualityMessage>(count);

            for (int i = 0; i < count; i++)
            {
                QualityMessage intermediary = default(QualityMessage);
                intermediary = (QualityMessage)Marshal.PtrToStructure(qualitiesPtr, typeof(QualityMessage));
                qualityMessages.Add(intermediary);
                qualitiesPtr = IntPtr.Add(qualitiesPtr, Marshal.SizeOf(intermediary));
            }

            qualityCallback(qualityMessages);
            return 0;
        }

        /// <summary>
        /// Only the disposing path releases anything: it destroys the native handle, zeroes it and
        /// frees the session feature array. The finally block marks the object disposed even if a
        /// native call throws, so a later call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        if (peer != IntPtr.Zero)
                        {
                            evmevoAudioClient.AudioClientDestroy(peer);
                            peer = IntPtr.Zero;
                        }

                        disposeSessionFeatures();
                    }
                }
            }
            finally
            {
                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// SuppressFinalize tells the runtime no finalization is needed once resources are released
        /// here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Returns an empty array when native enumeration fails. Otherwise the list header holds a
        /// pointer to an array of device pointers; each device struct is copied into an AudioDevice
        /// along with its raw pointer. The native list is then destroyed when both the handle and
        /// the list pointer are non-zero, and otherwise only an error is logged.
        /// </summary>
        public AudioDevice[] GetAudioDevices()
        {
            var list = new List<AudioDevice>();
            IntPtr ofs;
            ofs = default(IntPtr);
            audio_client_status_t ret = evmevoAudioClient.AudioClientGetDevices(peer, ref ofs);
            if (ret != audio_client_status_t.AUDIO_CLIENT_STATUS_OK)
            {
                return list.ToArray();
            }

            xal_device_list_t devs = (xal_device_list_t)Marshal.PtrToStructure(ofs, typeof(xal_device_list_t));
            IntPtr pos = devs.devices;
            for (int i = 0; i < devs.count; i++)
            {
                // Each slot of the devices array holds a pointer, so it is read as an IntPtr first
                // and then dereferenced to the device struct.
                IntPtr d = (IntPtr)Marshal.PtrToStructure(pos, typeof(IntPtr));
                xal_device_t device = (xal_device_t)Marshal.PtrToStructure(d, typeof(xal_device_t));
                list.Add(new AudioDevice(device, d));
                pos = IntPtr.Add(pos, Marshal.SizeOf(typeof(IntPtr)));
            }

            if (peer == IntPtr.Zero || ofs == IntPtr.Zero)
            {
                if (peer == IntPtr.Zero)
                {
                    LogManager.Instance.LogError("Peer is IntPtrZero in GetAudioDevices when trying to destory device list.");    
                }
                else
                {
                    LogManager.Instance.LogError("devices is IntPtr.Zero in GetAudioDevices when trying to destory device list.");    
                }
            }
            else
            {
                evmevoAudioClient.AudioClientDestroyDeviceList(peer, ofs);
            }

            return list.ToArray(); 
        }

        /// <summary>
        /// Copies only the header of the native device list into a managed struct; its devices
        /// field still points into native memory.
        /// </summary>
        private xal_device_list_t GetDevices()
        {
            IntPtr ofs;
            ofs = default(IntPtr);
            evmevoAudioClient.AudioClientGetDevices(peer, ref ofs);
            xal_device_list_t devs = (xal_device_list_t)Marshal.PtrToStructure(ofs, typeof(xal_device_list_t));
            return devs;
        }

        static AudioClient audioClient;
        /// <summary>
        /// Created on first read when nothing has been stored, with no lock around the check. The
        /// constructor also stores each successfully created client here, so the value can change
        /// when another AudioClient is constructed.
        /// </summary>
        public static AudioClient StaticAudioClient
        {
            get
            {
                if (audioClient == null)
                {
                    audioClient = new AudioClient();
                }

                return audioClient;
            }
            set
            {
                audioClient = value;
            }
        }

        /// <summary>
        /// The caller supplies the buffer and its length; native code writes the device id into it,
        /// and a failure is only logged, leaving the buffer as the native call left it.
        /// </summary>
        public void GetMicDevice(StringBuilder buf, int len)
        {
            audio_client_status_t status = evmevoAudioClient.AudioClientGetMicDevice(peer, buf, len);
            if (status != audio_client_status_t.AUDIO_CLIENT_STATUS_OK)
            {
                LogManager.Instance.LogError(string.Format("Could not get mic device, error {0}", status));
            }
        }

        /// <summary>
        /// Empty strings become null, which marshals as a null pointer to native code. The native
        /// call is skipped, and an error logged, when the handle is IntPtr.Zero; a non-OK status is
        /// only logged.
        /// </summary>
        public void SetDevices(string inputDeviceId, string outputDeviceId)
        {
            inputDeviceId = string.IsNullOrEmpty(inputDeviceId) ? null : inputDeviceId;
            outputDeviceId = string.IsNullOrEmpty(outputDeviceId) ? null : outputDeviceId;

            LogManager.Instance.LogInfo(string.Format("AudioClientSetDevices setting input device id: {0}, output device id: {1}", inputDeviceId, outputDeviceId));
            if (peer != IntPtr.Zero)
            {
                audio_client_status_t status = evmevoAudioClient.AudioClientSetDevices(peer, inputDeviceId, outputDeviceId);
                if (status != audio_client_status_t.AUDIO_CLIENT_STATUS_OK)
                {
                    LogManager.Instance.LogError(string.Format("Could not set devices, error {0}", status));
                }
            }
            else
            {
                LogManager.Instance.LogError("Could not set devices, peer was null or IntPtr.Zero.");
            }
        }

        /// <summary>
        /// Same contract as GetMicDevice, for the speaker device.
        /// </summary>
        public void GetSpkDevice(StringBuilder buf, int len)
        {
            audio_client_status_t status = evmevoAudioClient.AudioClientGetSpkDevice(peer, buf, len);
            if (status != audio_client_status_t.AUDIO_CLIENT_STATUS_OK)
            {
                LogManager.Instance.LogError(string.Format("Could not get speaker device, error {0}", status));
            }
        }

        /// <summary>
        /// The getter asks native code for the current mic mute flag. The setter sends 1 or 0 only
        /// when a native handle exists, and logs both a non-zero result and a missing handle.
        /// </summary>
        public bool Muted
        {
            get { return evmevoAudioClient.AudioClientGetMicMute(peer); }
            set
            {
                if (peer != IntPtr.Zero)
                {
                    int ret = evmevoAudioClient.AudioClientSetMicMute(peer, value ? 1 : 0);
                    if (ret != 0)
                    {
                        LogManager.Instance.LogError(string.Format("Could not set audio client muted to {0}. Error code: {1}", value.ToString(), ret.ToString()));
                    }
                }
                else
                {
                    LogManager.Instance.LogError("Trying to AudioClient.SetMute when peer is IntPtr.Zero");
                }
            }
        }

        /// <summary>
        /// The retrigger argument is always passed as false here; loop is forwarded as given.
        /// </summary>
        public void PlayAudioCue(AudioCue cueId, bool loop = false)
        {
            if (this.evmevoAudioClient != null)
            {
                this.evmevoAudioClient.AudioClientPlayCue(peer, cueId, loop, false);
            }
        }

        public void StopAudioCue(AudioCue cueId)
        {
            if (this.evmevoAudioClient != null)
            {
                this.evmevoAudioClient.AudioClientStopCue(peer, cueId);
            }
        }

        /// <summary>
        /// Seam for the native calls: the main constructor accepts an implementation, and
        /// EvmevoAudioClient, which calls AudioClient.dll directly, is used when none is given.
        /// </summary>
        public interface IEvmevoAudioClient
        {
            int AudioClientSessionInit(ref audio_client_session sess);
            int AudioClientSessionDump(ref audio_client_session sess, IntPtr audio_client);
            int AudioClientCreate(ref IntPtr peer, AudioClientLogCallback logCallback);
            void AudioClientDestroy(IntPtr peer);
            int AudioClientStartSession(IntPtr peer, ref audio_client_session sess);
            int AudioClientStopSession(IntPtr peer);
            int AudioClientSetMicMute(IntPtr peer, int mute);
            bool AudioClientGetMicMute(IntPtr peer);
            int AudioClientPreloadCues(IntPtr peer, IntPtr user_data);
            int AudioClientPlayCue(IntPtr peer, AudioCue n, bool loop, bool retrigger);
            int AudioClientStopCue(IntPtr peer, AudioCue n);
            audio_client_status_t AudioClientGetDevices(System.IntPtr peer, ref System.IntPtr devices);
            void AudioClientDestroyDeviceList(System.IntPtr peer, System.IntPtr devices);
            audio_client_status_t AudioClientGetMicDevice(System.IntPtr peer, StringBuilder buf, int len);
            audio_client_status_t AudioClientSetDevices(IntPtr peer, string inputDeviceId, string outputDeviceId);
            audio_client_status_t AudioClientGetSpkDevice(System.IntPtr peer, StringBuilder buf, int len);
        }

        /// <summary>
        /// Thin P/Invoke wrapper around AudioClient.dll; each method forwards its arguments to the
        /// matching export and returns its result unchanged.
        /// </summary>
        public class EvmevoAudioClient: IEvmevoAudioClient
        {
            /// <summary>
            /// Kept in a field so the logging delegate stays reachable while native code holds the
            /// pointer made from it in AudioClientCreate.
            /// </summary>
            private AudioClientLogCallback loggingDelegate;

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_session_init(ref audio_client_session sess);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_session_dump(ref audio_client_session sess, System.IntPtr audio_client);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_create(ref IntPtr peer, IntPtr log_callback, IntPtr log_callback_ctx);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern void audio_client_destroy(IntPtr peer);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_start_session(IntPtr peer, ref audio_client_session sess);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_stop_session(IntPtr peer);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_port_from_base_port(audio_client_transport_mode_t transport, int base_port);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_set_mic_mute(IntPtr peer, int mute);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern bool audio_client_get_mic_mute(IntPtr peer);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern void audio_client_set_presenter(IntPtr peer, int presenter);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_preload_cues(IntPtr peer, IntPtr user_data);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_play_cue(IntPtr peer, AudioCue n, bool loop, bool retrigger);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern int audio_client_stop_cue(IntPtr peer, AudioCue n);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern audio_client_status_t audio_client_get_devices(System.IntPtr peer, ref System.IntPtr devices);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern void audio_client_destroy_device_list(System.IntPtr peer, System.IntPtr devices);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern audio_client_status_t audio_client_get_mic_device(System.IntPtr peer, StringBuilder buf, int len);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern audio_client_status_t audio_client_set_devices(IntPtr peer, string inputDeviceId, string outputDeviceId);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern audio_client_status_t audio_client_get_spk_device(System.IntPtr peer, StringBuilder buf, int len);

            [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
            static extern audio_client_status_t audio_client_set_devices_event_callback(System.IntPtr peer, audio_client_event_t type, System.IntPtr device, System.IntPtr user_data);


            /// <summary>
            /// Returns IntPtr.Zero when no logging delegate was given, so native code receives a
            /// null log callback.
            /// </summary>
            private IntPtr GetLoggingCallback()
            {
                if (this.loggingDelegate == null)
                {
                    return IntPtr.Zero;
                }

                return Marshal.GetFunctionPointerForDelegate(this.loggingDelegate);
            }


            public int AudioClientSessionInit(ref audio_client_session sess)
            {
                return audio_client_session_init(ref sess);
            }

            public int AudioClientSessionDump(ref audio_client_session sess, IntPtr audio_client)
            {
                return audio_client_session_dump(ref sess, audio_client);
            }

            /// <summary>
            /// The delegate must be stored before GetLoggingCallback runs, since that method reads
            /// the field; the log callback context is always IntPtr.Zero.
            /// </summary>
            public int AudioClientCreate(ref IntPtr peer, AudioClientLogCallback log_callback)
            {
                this.loggingDelegate = log_callback;
                return audio_client_create(ref peer, this.GetLoggingCallback(), IntPtr.Zero);
            }

            public void AudioClientDestroy(IntPtr peer)
            {
                audio_client_destroy(peer);
            }

            public int AudioClientStartSession(IntPtr peer, ref audio_client_session sess)
            {
                return audio_client_start_session(peer, ref sess);
            }

            public int AudioClientStopSession(IntPtr peer)
            {
                return audio_client_stop_session(peer);
            }

            /// <summary>
            /// Static and not part of the interface, so it is reachable only through this class,
            /// not through an injected implementation.
            /// </summary>
            public static int AudioClientPortFromBasePort(audio_client_transport_mode_t transport, int base_port)
            {
                return audio_client_port_from_base_port(transport, base_port);
            }

            public int AudioClientSetMicMute(IntPtr peer, int mute)
            {
                return audio_client_set_mic_mute(peer, mute);
            }

            public bool AudioClientGetMicMute(IntPtr peer)
            {
                return audio_client_get_mic_mute(peer);
            }

            /// <summary>
            /// Also outside the interface; AudioClient reaches the presenter setting only through
            /// the presenter byte in the session struct.
            /// </summary>
            public void AudioClientSetPresenter(IntPtr peer, int presenter)
            {
                audio_client_set_presenter(peer, presenter);
            }

            public int AudioClientPreloadCues(IntPtr peer, IntPtr user_data)
            {
                return audio_client_preload_cues(peer, user_data);
            }

            public int AudioClientPlayCue(IntPtr peer, AudioCue n, bool loop, bool retrigger)
            {
                return audio_client_play_cue(peer, n, loop, retrigger);
            }

            public int AudioClientStopCue(IntPtr peer, AudioCue n)
            {
                return audio_client_stop_cue(peer, n);
            }

            public audio_client_status_t AudioClientGetDevices(System.IntPtr peer, ref System.IntPtr devices)
            {
                return audio_client_get_devices(peer, ref devices);
            }

            public void AudioClientDestroyDeviceList(System.IntPtr peer, System.IntPtr devices)
            {
                audio_client_destroy_device_list(peer, devices);
            }

            public audio_client_status_t AudioClientGetMicDevice(System.IntPtr peer, StringBuilder buf, int len)
            {
                return audio_client_get_mic_device(peer, buf, len);
            }

            public audio_client_status_t AudioClientGetSpkDevice(System.IntPtr peer, StringBuilder buf, int len)
            {
                return audio_client_get_spk_device(peer, buf, len);
            }

            /// <summary>
            /// Null id strings pass through as null pointers; SetDevices turns empty strings into
            /// null before calling this.
            /// </summary>
            public audio_client_status_t AudioClientSetDevices(IntPtr peer, string inputDeviceId, string outputDeviceId)
            {
                return audio_client_set_devices(peer, inputDeviceId, outputDeviceId);
            }
        }
    }
}
