/*
 * Checks whether an audio host can be reached. It creates a native reachability peer through
 * AudioClient.dll, calls its reachable function and then destroys it. The peer is built with proxy
 * settings from ProxyHelper and a managed log callback that routes native messages into LogManager
 * by severity. serviceName builds the "host[mode]" key that AudioResult parses back into a label.
 */
using System;
using RenveDex.Managers.Reachability;
using RenveDex.Helpers;
using System.Runtime.InteropServices;
using RenveDex.Models;
using RenveDex.Managers;
namespace RenveDex.Audio
{
    public class Reachability : IAudioReachability
    {
        #region native methods
        [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int xtl_reachability_create(
            ref IntPtr reachability_peer,
            AudioClient.XtlTransportMode mode,
            string host,
            IntPtr proxy,
            IntPtr log_callback,
            IntPtr log_callback_ctx);
        #endregion

        /// <summary>
        /// Held in a field so the delegate handed to native code as a function pointer is not
        /// garbage-collected while this instance lives.
        /// </summary>
        AudioClientLogCallback reachabilityLogCallback;

        public Reachability()
        {
            reachabilityLogCallback = new AudioClientLogCallback(RLogCallback);
        }

        public bool ReachabilityForHost(string host, AudioClient.XtlTransportMode mode)
        {
            IntPtr reachabilityPeerPtr = new IntPtr();
            var cCallback = Marshal.GetFunctionPointerForDelegate(reachabilityLogCallback);
            // A zero function pointer means no callback can be handed to native code, so the host
            // is reported unreachable without a native call.
            if (cCallback == System.IntPtr.Zero)
            {
                LogManager.Instance.LogError(String.Format("Reachability log callback was IntPtr.Zero"));
                return false;
            }
            if (AudioClientReachabilityCreate(ref reachabilityPeerPtr,
                mode,
                host,
                cCallback,
                System.IntPtr.Zero) != 0)
            {
                return false;
            }
            // The peer pointer is read as an xtl_reachability_s, whose function members are called
            // with the peer itself. A return of zero from reachable counts as reachable.
            var v = (xtl_reachability_s)Marshal.PtrToStructure(reachabilityPeerPtr, typeof(xtl_reachability_s));
            var result = v.reachable(reachabilityPeerPtr) == 0;
            // destroy runs once reachable has returned, whatever its result.
            v.destroy(reachabilityPeerPtr);
            return result;
        }

        private int AudioClientReachabilityCreate(ref IntPtr reachability_peer, AudioClient.XtlTransportMode mode, string host, IntPtr log_callback, IntPtr log_callback_ctx)
        {
            // Returns -1 without calling native code when no proxy info pointer is available.
            // ReachabilityForHost treats any non-zero return as unreachable.
            IntPtr proxyInfoPtr = ProxyHelper.GetProxyInfoPtr();
            if (proxyInfoPtr == System.IntPtr.Zero)
            {
                return -1;
            }
            var result = xtl_reachability_create(ref reachability_peer, mode, host, proxyInfoPtr, log_callback, log_callback_ctx);
            return result;
        }

        public static string serviceName(string host, int mode)
        {
            // Example: host "h:443" and mode 3 give "h:443[3]".
            return string.Format("{0}[{1}]", host, mode);
        }

        private void RLogCallback(audio_client_loglevel_t level, string msg, IntPtr ctx)
        {
            // Prefixes each native message with the current Win32 thread id.
            var modMsg = string.Format("Audio Reachability ({0})::{1}", NativeHelper.GetCurrentWin32ThreadId(), msg);
            switch (level)
            {
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_VERBOSE:
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_INFO:
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_NOTICE:
                    LogManager.Instance.LogInfo(modMsg);
                    break;
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_WARNING:
                    LogManager.Instance.LogWarning(modMsg);
                    break;
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_ERROR:
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_CRITICAL:
                case audio_client_loglevel_t.AUDIO_CLIENT_LOGLEVEL_FATAL:
                // Error, critical and fatal levels, and any level not listed, are logged as
                // errors.
                default:
                    LogManager.Instance.LogError(modMsg);
                    break;
            }
        }
    }
}
