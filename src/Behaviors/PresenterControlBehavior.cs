/*
 * Keeps a window as a tool window pinned to the top edge of the screen. It can be dragged
 * sideways, but its Top is forced to 0 while dragging and again when the left button is released.
 * OnDetaching removes the three handlers that OnAttached adds.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Interop;

namespace RenveDex.Behaviors
{
    public class PresenterControlBehavior : Behavior<Window>
    {
        [DllImport("user32.dll")]
        public static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x00000080;

        protected override void OnAttached()
        {
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;

            base.OnAttached();
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Done on Loaded, when the window's HWND exists. The extended style is set to exactly
            // WS_EX_TOOLWINDOW, which keeps the window off the taskbar and out of Alt+Tab.
            SetWindowLong(new WindowInteropHelper(this.AssociatedObject).Handle, GWL_EXSTYLE, WS_EX_TOOLWINDOW);
        }

        void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the Preview event, so the reset to Top 0 still runs when a child element
            // handles the button release.
            AssociatedObject.Top = 0;
        }

        void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // while dragging, keep the window at the top of the screen
                AssociatedObject.Top = 0;
                AssociatedObject.DragMove();
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;

            base.OnDetaching();
        }
    }
}
