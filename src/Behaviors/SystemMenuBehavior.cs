/*
 * Adds a network diagnostics entry and a separator to the top of a window's system menu once the
 * window has loaded. It also hooks the window procedure so that choosing that entry sends a
 * NetworkDiagnosticEvent through the event manager. Setup waits for Loaded because the window
 * handle it needs exists only by then.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using RenveDex.Models;
using RenveDex.Managers;
using RenveDex.Managers.Reachability;
using RenveDex.ViewModels;
using System.Windows.Shell;
using System.Windows.Interop;
using RenveDex.Events;

namespace RenveDex.Behaviors
{
    public class SystemMenuBehavior : Behavior<Window>
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
 
        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InsertMenu(IntPtr hmenu, int position, int flags, int item_id, [MarshalAs(UnmanagedType.LPTStr)] string item_text);

        /// <summary>
        /// The command id given to InsertMenu and compared with the WM_SYSCOMMAND wParam in
        /// WndProc.
        /// </summary>
        private int SYSTEM_NETWORKDIAGNOSTICS_ID = 1;
        private const int WM_SYSCOMMAND = 0x112;
        private const int MF_SEPARATOR = 0x800;
        private const int MF_STRING = 0;

        protected override void OnAttached()
        {
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            base.OnAttached();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(AssociatedObject).Handle;
            HwndSource source = HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);
            IntPtr hMenu = GetSystemMenu(handle, false);
            // Position 0 places the entry first in the menu, and the separator at position 1 sits
            // directly below it.
            InsertMenu(hMenu, 0, MF_STRING, SYSTEM_NETWORKDIAGNOSTICS_ID, Properties.Resources.SystemMenuBehavior_AssociatedObject_Loaded_Network_Diagnostics);
            InsertMenu(hMenu, 1, MF_SEPARATOR, 0, string.Empty);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,ref bool handled)
        {
            if (msg == WM_SYSCOMMAND && (int)wParam == SYSTEM_NETWORKDIAGNOSTICS_ID)
            {
                Managers.EventManager.Instance.Send(new NetworkDiagnosticEvent());
            }
            // Returns zero and leaves handled false, so the message still goes on to normal
            // processing.
            return IntPtr.Zero;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            base.OnDetaching();
        }

    }
}
