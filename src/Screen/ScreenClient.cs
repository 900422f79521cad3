/*
 * Wraps a native screen-sharing client library. The constructor creates a native peer and reads
 * its table of function pointers, and every later operation calls through that table. Each public
 * operation is queued with BeginInvoke on one static dispatcher thread shared by all instances.
 * Calls therefore return at once and run one after another in the order queued. Their native
 * result goes only to the log through CheckResult. Managed delegates are handed to native code as
 * raw function pointers, and the peer handle stays in use until a queued Destroy clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;

namespace RenveDex.Screen
{
    public class ScreenClient : IScreenClient
    {
        [DllImport(@"ScreenClient.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void screen_client_worker_initialize();

        [DllImport(@"ScreenClient.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void screen_client_worker_terminate();
        
        [DllImport(@"ScreenClient.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int screen_client_worker_init_with_logger(
            ref IntPtr peer, uint profileId, IntPtr displayName, String url, String token, uint fps, IntPtr callback, IntPtr ctx, IntPtr parameters, IntPtr proxy, IntPtr log_callback, IntPtr log_callback_ctx);

        /// <summary>
        /// The constructor does not call this; it only forwards to the native worker setup.
        /// </summary>
        public static void Init()
        {
            screen_client_worker_initialize();
        }

        /// <summary>
        /// Disposes the shared dispatcher thread that every instance queues its work on, so it
        /// affects all instances at once.
        /// </summary>
        public static void Terminate()
        {
            DispatcherThread.Dispose();
        }

        /// <summary>
        /// Static, so all instances share one thread and their queued calls run one at a time in a
        /// single combined order.
        /// </summary>
        public static EvmevoDispatcherThread DispatcherThread = new EvmevoDispatcherThread("ScreenClientDispatcherThread", ThreadPriority.Normal);

        private bool IsDisposed { get; set; }

        private const bool SCREEN_CLIENT_DEBUG = true;

        /// <summary>
        /// A copy of the native function table, read from peer at construction; each wrapper method
        /// calls one of its members with peer as the first argument.
        /// </summary>
        private screen_client_interface_t sinterface;
        private IntPtr peer;

        [DllImport("User32.dll")]
        private static extern bool EnumThreadWindows(int dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        private delegate Boolean EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// Collects the visible non-child windows of every thread in the given process. The
        /// callback returns true so EnumThreadWindows goes on through each window of each thread.
        /// Process.GetProcessById throws if no process has that id.
        /// </summary>
        static IEnumerable<IntPtr> EnumerateProcessWindowHandles(int processId)
        {
            List<IntPtr> handles = new List<IntPtr>();

            foreach (ProcessThread thread in Process.GetProcessById(processId).Threads)
                EnumThreadWindows(thread.Id,
                    (hWnd, lParam) => { if (IsWindowVisible(hWnd)) handles.Add(hWnd); return true; }, IntPtr.Zero);

            return handles;
        }

        /// <summary>
        /// Unlike the other methods, this runs synchronously on the caller's thread. The callback
        /// and logging delegates become raw function pointers, and
        /// Marshal.GetFunctionPointerForDelegate does not keep a delegate alive, so the caller must
        /// keep both referenced while native code may call them. callbackCtx is passed as the
        /// context for both callbacks.
        /// </summary>
        public ScreenClient(uint currentUserProfileId, string currentUserProfileDisplayName, string url, string token, uint fps,
            ScreenClientCallback screenClientCallback, ScreenClientLogCallback loggingDel, IntPtr callbackCtx)
        {
            int result;
            // Converted to a native UTF-8 buffer because the native signature takes a pointer
            // here, while url and token go through default string marshalling.
            IntPtr displayName = NativeHelper.NativeUtf8FromString(currentUserProfileDisplayName);
            IntPtr proxy = ProxyHelper.GetProxyInfoPtr();

            result = screen_client_worker_init_with_logger(ref peer , currentUserProfileId, displayName, url, token, fps, Marshal.GetFunctionPointerForDelegate(screenClientCallback), callbackCtx, IntPtr.Zero, proxy, Marshal.GetFunctionPointerForDelegate(loggingDel), callbackCtx);

            // Freed right after the call returns and before the result check, so the buffer is
            // released even when the constructor throws.
            Marshal.FreeHGlobal(displayName);
            
            // A non-zero return means creation failed; throwing here prevents an instance from
            // existing without a function table.
            if (result != 0)
            {
                throw new ApplicationException("There was an error initializing/creating a screen client.");
            }

            // peer points at the native interface struct; marshalling it once gives later calls
            // its function pointers without reading native memory again.
            sinterface = (screen_client_interface_t)Marshal.PtrToStructure(peer, typeof(screen_client_interface_t));
        }

        /// <summary>
        /// Zero is success and any other value is logged as FAILED. Nothing is returned or thrown,
        /// so callers of the queued methods never see the outcome.
        /// </summary>
        private static void CheckResult(int result, string description)
        {
            if (result != 0)
                LogManager.Instance.LogError("ScreenClient: " + description + " FAILED");
            else
                LogManager.Instance.LogInfo("ScreenClient: " + description + " OK");
        }


        /// <summary>
        /// Queues the native start; like every wrapper below, it returns before the native call
        /// runs.
        /// </summary>
        public void Start()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.Start(peer);
                CheckResult(result, "Start");
            }));
        }

        /// <summary>
        /// The selection delegate is converted inside the queued action and passed with a zero
        /// context; the caller must keep it alive for as long as native code may invoke it.
        /// </summary>
        public void SelectDefault(SelectionCallback selectionCallback)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.SelectDefault(peer, GetSelectionCallback(selectionCallback), IntPtr.Zero);

                CheckResult(result, "SelectDefault");
            }));
        }

        /// <summary>
        /// Used by all four Select methods; the returned pointer does not hold a reference to the
        /// delegate.
        /// </summary>
        private IntPtr GetSelectionCallback(SelectionCallback selectionCallback)
        {
            return Marshal.GetFunctionPointerForDelegate(selectionCallback);
        }

        public void SelectWindow(SelectionCallback selectionCallback)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.SelectWindow(peer, GetSelectionCallback(selectionCallback), IntPtr.Zero);

                CheckResult(result, "SelectWindow");
            }));
        }

        public void SelectDesktop(SelectionCallback selectionCallback)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.SelectDesktop(peer, GetSelectionCallback(selectionCallback), IntPtr.Zero);

                CheckResult(result, "SelectDesktop");
            }));
        }

        public void SelectVirtualDesktop(SelectionCallback selectionCallback)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.SelectVirtualDesktop(peer, GetSelectionCallback(selectionCallback), IntPtr.Zero);

                CheckResult(result, "SelectVirtualDesktop");
            }));
        }

        public void Share(IntPtr source)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.Share(peer, source);

                CheckResult(result, "Share");
            }));
        }

        public void Unshare()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.UnShare(peer);

                CheckResult(result, "UnShare");
            }));
        }

        public void View()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.View(peer);

                CheckResult(result, "View");
            }));
        }

        public void UnView()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.UnView(peer);

                CheckResult(result, "UnView");
            }));
        }

        public void Stop()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                // Only Stop and Destroy check peer. Destroy zeroes it on the same dispatcher
                // thread, so a Stop queued after Destroy reaches the else branch and is logged as
                // an error.
                if (peer != IntPtr.Zero)
                {
                    result = sinterface.Stop(peer);

                    CheckResult(result, "Stop");
                }
                else
                    LogManager.Instance.LogError("Trying to Stop screenclient when peer is IntPtr.Zero");
            }));
        }

        public void Destroy()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (peer != IntPtr.Zero)
                {
                    // The native destroy returns no result here, so success is logged without a
                    // check.
                    sinterface.Destroy(peer);
                    LogManager.Instance.LogInfo("Screen Client: Destroy OK");
                }

                // Zeroed whether or not the native destroy ran, so a repeated Destroy skips the
                // native call.
                peer = IntPtr.Zero;
            }));
        }

        public void RemoteControlCancelJoin()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.RemoteControlCancelJoin(peer);
                CheckResult(result, "RemoteControlCancelJoin");
            }));
        }

        public void RemoteControlLeave()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.RemoteControlLeave(peer);
                CheckResult(result, "RemoteControlLeave");
            }));
        }

        public void RemoteControlEnd()
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                result = sinterface.RemoteControlEnd(peer);
                CheckResult(result, "RemoteControlEnd");
            }));
        }

        public void RemoteControlJoin(RemoteControlJoinRequestCallback joinRequestCallback)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                int result;

                // The join request delegate gets a zero context and must stay alive while native
                // code may call it.
                result = sinterface.RemoteControlJoinRequest(peer, Marshal.GetFunctionPointerForDelegate(joinRequestCallback), IntPtr.Zero);
                CheckResult(result, "RemoteControlJoin");
            }));
        }

        /// <summary>
        /// Registers six delegates with a zero context in one native call, and no result is logged
        /// for it. Each delegate must be kept referenced by the caller while the native session can
        /// call it.
        /// </summary>
        public void RemoteControlSetCallbacks(RemoteControlHostDisplayDialog displayDialogCallback, RemoteControlBeginSession beginSessionCallback, RemoteControlAddParticipant addParticipantCallback, RemoteControlRemoveParticipant removeParticipantCallback, RemoteControlRenderParticipantEvent renderParticipantEventCallback, RemoteControlSessionEnded sessionEndedCallback)
        {
            DispatcherThread.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                sinterface.RemoteControlSetCallbacks(peer, 
                    Marshal.GetFunctionPointerForDelegate(displayDialogCallback),
                    Marshal.GetFunctionPointerForDelegate(beginSessionCallback), 
                    Marshal.GetFunctionPointerForDelegate(addParticipantCallback),
                    Marshal.GetFunctionPointerForDelegate(removeParticipantCallback),
                    Marshal.GetFunctionPointerForDelegate(renderParticipantEventCallback),
                    Marshal.GetFunctionPointerForDelegate(sessionEndedCallback),
                    IntPtr.Zero);
            }));
        }
    }
}
