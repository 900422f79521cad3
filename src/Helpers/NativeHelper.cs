/*
 * Windows interop for the application: P/Invoke declarations for flashing, showing and messaging
 * windows, window properties, token elevation and connection checks, plus helpers that build the
 * native structures and move UTF-8 strings across the managed/unmanaged boundary.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace RenveDex.Helpers
{
    /// <summary>
    /// The Windows API calls of the application (user32, kernel32, advapi32, wininet).
    /// </summary>
    public static class NativeHelper
    {
        /// <summary>
        /// Sequential layout matches the native FLASHWINFO field order; cbSize must hold the
        /// struct's byte size, which FlashMainWindow fills in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        public enum TokenElevationType
        {
            /// <summary>
            /// Values follow the native TOKEN_ELEVATION_TYPE numbering: Default is 1, Full 2,
            /// Limited 3.
            /// </summary>
            TokenElevationTypeDefault = 1,
            TokenElevationTypeFull,
            TokenElevationTypeLimited
        }

        public enum TokenInformationClass
        {
            /// <summary>
            /// 18 is the TokenElevationType member of the native TOKEN_INFORMATION_CLASS, passed as
            /// is to GetTokenInformation.
            /// </summary>
            TokenElevationType = 18
        }

        public const uint FLASHW_CAPTION = 1;
        public const uint FLASHW_TRAY = 2;
        /// <summary>
        /// FLASHW_ALL is CAPTION | TRAY (1 | 2 = 3); FLASHW_TIMERNOFG (12) keeps flashing until the
        /// window comes to the foreground.
        /// </summary>
        public const uint FLASHW_ALL = 3;
        public const uint FLASHW_TIMERNOFG = 12;

        /// <summary>
        /// ShowWindow command that restores a minimized or maximized window to its normal size and
        /// position.
        /// </summary>
        public const int SW_RESTORE = 9;

        /// <summary>
        /// Messages broadcast (HWND_BROADCAST) to the running instance by a second launch of the application.
        /// </summary>
        public static int WM_SHOWMAINWINDOW { get { return RegisterWindowMessage("WM_SHOWMAINWINDOW"); } }
        /// <summary>
        /// Each read calls RegisterWindowMessage again; the same string returns the same id in
        /// every process of the session, so sender and receiver agree without sharing a constant.
        /// </summary>
        public static int WM_QUIT_EVMEVO { get { return RegisterWindowMessage("WM_QUIT_EVMEVO"); } }
        public static int WM_QUIT_EVMEVO_FORCE { get { return RegisterWindowMessage("WM_QUIT_EVMEVO_FORCE"); } }
        public static int WM_SIGN_OUT { get { return RegisterWindowMessage("WM_SIGN_OUT"); } }

        private const string ShowWindowInCapturesProperty = "ShowWindowInCaptures";
        private const string IsValidShareWindowProperty = "IsValidShareWindow";

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetProp(IntPtr hWnd, string lpString, IntPtr hData);

        [DllImport("user32.dll")]
        public static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);

        [DllImport("kernel32.dll")]
        public static extern int SetErrorMode(int uMode);

        /// <summary>
        /// Renamed so the native thread id isn't mistaken for the managed thread id, which differs
        /// from it.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
        public static extern int GetCurrentWin32ThreadId();

        /// <summary>
        /// SetLastError lets a failure's code be read afterwards with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetTokenInformation(IntPtr tokenHandle, TokenInformationClass tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InternetCheckConnection(string lpszUrl, int dwFlags, int dwReserved);

        [DllImport("wininet.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InternetGetConnectedState(out uint lpdwFlags, int dwReserved);

        /// <summary>
        /// Flashes the main window's caption and taskbar button until it comes to the foreground.
        /// </summary>
        public static void FlashMainWindow()
        {
            var info = new FLASHWINFO();
            info.hwnd = Process.GetCurrentProcess().MainWindowHandle;
            info.cbSize = Convert.ToUInt32(Marshal.SizeOf(info));
            info.dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG;
            // With TIMERNOFG set, flashing stops when the window reaches the foreground; the
            // maximum count keeps it going until then.
            info.uCount = uint.MaxValue;
            FlashWindowEx(ref info);
        }

        /// <summary>
        /// Marks the window so that the screen client shows it in captures of the screen.
        /// </summary>
        public static void SetShowWindowInCapturesFlag(Window window)
        {
            // EnsureHandle creates the native window if it doesn't exist yet, so the property can
            // be set before the window is shown; the value 1 only marks presence.
            SetProp(new WindowInteropHelper(window).EnsureHandle(), ShowWindowInCapturesProperty, (IntPtr)1);
        }

        /// <summary>
        /// Marks the window as one of the application's windows that the screen client may share.
        /// </summary>
        public static void SetIsValidShareWindowFlag(Window window)
        {
            SetProp(new WindowInteropHelper(window).EnsureHandle(), IsValidShareWindowProperty, (IntPtr)1);
        }

        /// <summary>
        /// Allocates a null-terminated UTF-8 copy of the string; free it with Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr NativeUtf8FromString(string managedString)
        {
            var bytes = Encoding.UTF8.GetBytes(managedString ?? string.Empty);
            // One extra byte for the terminating zero: "é" is 2 UTF-8 bytes, so 3 are allocated;
            // null is treated as empty, giving a single zero byte.
            var buffer = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            Marshal.WriteByte(buffer, bytes.Length, 0);
            return buffer;
        }

        public static string StringFromNativeUtf8(IntPtr nativeUtf8)
        {
            // A null pointer gives null, not an empty string, unlike NativeUtf8FromString's
            // handling of null.
            if (nativeUtf8 == IntPtr.Zero)
            {
                return null;
            }
            var length = 0;
            // Counts bytes up to the first zero, so the pointer must point to a zero-terminated
            // string.
            while (Marshal.ReadByte(nativeUtf8, length) != 0)
            {
                length++;
            }
            var bytes = new byte[length];
            Marshal.Copy(nativeUtf8, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
