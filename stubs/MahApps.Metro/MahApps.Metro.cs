// Stand-in for MahApps.Metro (MahApps.Metro.Controls), which no registry here serves.
// It holds only what RenveDex uses: the MetroWindow base class of its windows and the
// WindowButtonCommands control that EvmevoFullScreenWindowButtonCommands extends.
// As in MahApps, ShowTitleBar = false hides the window's title bar, and a maximized window with
// IgnoreTaskbarOnMaximize covers its whole screen, taskbar included; both are undone when turned back.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty ShowTitleBarProperty =
            DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(MetroWindow),
                new PropertyMetadata(true, (d, e) => ((MetroWindow)d).OnShowTitleBarChanged((bool)e.NewValue)));

        public static readonly DependencyProperty IgnoreTaskbarOnMaximizeProperty =
            DependencyProperty.Register("IgnoreTaskbarOnMaximize", typeof(bool), typeof(MetroWindow),
                new PropertyMetadata(false, (d, e) => ((MetroWindow)d).FitMaximized()));

        private WindowStyle titleBarStyle;

        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }

        public bool IgnoreTaskbarOnMaximize
        {
            get { return (bool)GetValue(IgnoreTaskbarOnMaximizeProperty); }
            set { SetValue(IgnoreTaskbarOnMaximizeProperty, value); }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            if (IgnoreTaskbarOnMaximize)
            {
                FitMaximized();
            }
        }

        private void OnShowTitleBarChanged(bool show)
        {
            if (!show)
            {
                titleBarStyle = WindowStyle;
            }
            WindowStyle = show ? titleBarStyle : WindowStyle.None;
        }

        // As MahApps does: a maximized window takes its screen's whole area with IgnoreTaskbarOnMaximize, else the working area.
        private void FitMaximized()
        {
            var handle = new WindowInteropHelper(this).Handle;
            if (WindowState != WindowState.Maximized || handle == IntPtr.Zero)
            {
                return;
            }
            var screen = Forms.Screen.FromHandle(handle);
            var area = IgnoreTaskbarOnMaximize ? screen.Bounds : screen.WorkingArea;
            SetWindowPos(handle, IntPtr.Zero, area.X, area.Y, area.Width, area.Height, SWP_NOZORDER | SWP_NOACTIVATE);
        }

        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
    }

    public class WindowButtonCommands : ContentControl
    {
    }
}
