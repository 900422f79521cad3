using System;
using System.Runtime.InteropServices;
using RenveDex.Managers;

namespace RenveDex.ApplicationServices
{
    /// <summary>
    /// Registers with Windows Error Reporting (kernel32 Application Recovery) so that it calls the
    /// application back when it crashes or stops responding.
    /// </summary>
    public static class ApplicationRestartRecoveryManager
    {
        /// <summary>
        /// Winapi matches the calling convention kernel32 uses for the recovery callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate uint InternalRecoveryCallback(IntPtr state);

        /// <summary>
        /// The static field keeps the delegate reachable, so the GC never collects it while
        /// kernel32 holds its function pointer.
        /// </summary>
        private static readonly InternalRecoveryCallback internalCallback = RecoveryCallback;

        [DllImport("kernel32.dll")]
        private static extern int RegisterApplicationRecoveryCallback(InternalRecoveryCallback callback, IntPtr param, uint pingInterval, uint flags);

        [DllImport("kernel32.dll", EntryPoint = "ApplicationRecoveryInProgress")]
        private static extern int NativeApplicationRecoveryInProgress([MarshalAs(UnmanagedType.Bool)] out bool canceled);

        [DllImport("kernel32.dll", EntryPoint = "ApplicationRecoveryFinished")]
        private static extern void NativeApplicationRecoveryFinished([MarshalAs(UnmanagedType.Bool)] bool success);

        public static void RegisterForApplicationRecovery(RecoverySettings settings)
        {
            // The GCHandle keeps RecoveryData alive and lets it travel as the IntPtr param. It is
            // freed only when registration fails, so after a successful registration it lives as
            // long as the process.
            var handle = GCHandle.Alloc(settings.RecoveryData);
            var result = RegisterApplicationRecoveryCallback(internalCallback, (IntPtr)handle, settings.PingInterval, 0);
            // Zero is S_OK, and any other value is a failing HRESULT.
            if (result != 0)
            {
                handle.Free();
                LogManager.Instance.LogError("Failed to register for application recovery: " + result);
            }
        }

        /// <summary>
        /// Tells Windows Error Reporting that the recovery is still going on.
        /// </summary>
        public static void ApplicationRecoveryInProgress()
        {
            bool canceled;
            // During recovery, call this within PingInterval milliseconds of the last call.
            NativeApplicationRecoveryInProgress(out canceled);
            if (canceled)
            {
                LogManager.Instance.LogWarning("The user canceled the application recovery.");
            }
        }

        public static void ApplicationRecoveryFinished(bool success)
        {
            NativeApplicationRecoveryFinished(success);
        }

        private static uint RecoveryCallback(IntPtr state)
        {
            // state is the IntPtr made from the GCHandle in RegisterForApplicationRecovery.
            var data = (RecoveryData)GCHandle.FromIntPtr(state).Target;
            return (uint)data.Invoke();
        }
    }
}
