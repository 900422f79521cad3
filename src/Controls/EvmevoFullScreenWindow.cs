/*
 * A MahApps MetroWindow with a FullScreenMode switch. Turning it on maximizes the window over the
 * taskbar and hides the title bar. Turning it off restores Normal and shows the title bar only for
 * meeting windows. While full screen is on, a double-click anywhere turns it off; when
 * ShowFullScreenButton is true at load, Escape leaves full screen and F11 toggles it.
 */
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace RenveDex.Controls
{
    public class EvmevoFullScreenWindow : MetroWindow
    {
        public static readonly DependencyProperty IsMeetingWindowProperty = DependencyProperty.Register("IsMeetingWindow", typeof(bool), typeof(MetroWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowFullScreenButtonProperty = DependencyProperty.Register("ShowFullScreenButton", typeof(bool), typeof(EvmevoFullScreenWindow), new PropertyMetadata(false));
        /// <summary>
        /// No default is given, so FullScreenMode starts false, the default for bool.
        /// </summary>
        public static readonly DependencyProperty FullScreenModeProperty = DependencyProperty.Register("FullScreenMode", typeof(bool), typeof(EvmevoFullScreenWindow), new PropertyMetadata((d, e) => ((EvmevoFullScreenWindow)d).OnFullScreenPropertyChangedCallback((bool)e.NewValue, (bool)e.OldValue)));

        private bool ignoreShowTitleBarChange;

        public bool IsMeetingWindow
        {
            get { return (bool)GetValue(IsMeetingWindowProperty); }
            set { SetValue(IsMeetingWindowProperty, value); }
        }

        public bool ShowFullScreenButton
        {
            get { return (bool)GetValue(ShowFullScreenButtonProperty); }
            set { SetValue(ShowFullScreenButtonProperty, value); }
        }

        public bool FullScreenMode
        {
            get { return (bool)GetValue(FullScreenModeProperty); }
            set { SetValue(FullScreenModeProperty, value); }
        }

        private void OnFullScreenPropertyChangedCallback(bool newValue, bool oldValue)
        {
            // The callback runs only on a real change, so entering adds the double-click handler
            // and leaving removes it in turn, and the handler is never attached twice.
            if (newValue != oldValue)
            {
                if (newValue)
                {
                    // IgnoreTaskbarOnMaximize is the MahApps setting that lets a maximized window
                    // cover the taskbar.
                    IgnoreTaskbarOnMaximize = true;
                    WindowState = WindowState.Maximized;
                    ShowTitleBar = false;
                    PreviewMouseDoubleClick += EvmevoFullScreenWindow_PreviewMouseDoubleClick;
                }
                else
                {
                    IgnoreTaskbarOnMaximize = false;
                    // Leaving full screen always restores Normal, even if the window was maximized
                    // before it entered full screen.
                    WindowState = WindowState.Normal;

                    //Only want to set ShowTitleBar for meeting windows...
                    if (this.IsMeetingWindow)
                    {
                        ShowTitleBar = true;
                    }
                    PreviewMouseDoubleClick -= EvmevoFullScreenWindow_PreviewMouseDoubleClick;
                }
            }
        }

        void EvmevoFullScreenWindow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.FullScreenMode)
            {
                //A double-click anywhere in the window leaves full screen mode.
                FullScreenMode = false;
                // Handled stops the double-click from also reaching a drag element whose
                // double-click handler would turn full screen straight back on.
                e.Handled = true;
            }
        }

        public EvmevoFullScreenWindow()
        {
            this.Loaded += EvmevoFullScreenWindow_Loaded;
        }

        /// <summary>
        /// Method to use for any events that should occur after the window is loaded.
        /// </summary>
        private void EvmevoFullScreenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ShowFullScreenButton is read once at load; changing it later does not add or remove
            // the key handler.
            if (ShowFullScreenButton)
            {
                KeyDown += EvmevoFullScreenWindow_KeyDown;
            }

            if (!ShowTitleBar)
            {
                ignoreShowTitleBarChange = true;
            }
        }

        /// <summary>
        /// Method to use for KeyDown events on the EvmevoFullWindow.
        /// </summary>
        private void EvmevoFullScreenWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape is left unhandled outside full screen, so other handlers still receive
                // it.
                if (this.FullScreenMode)
                {
                    this.FullScreenMode = false;
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F11)
            {
                this.FullScreenMode = !this.FullScreenMode;
                e.Handled = true;
            }
        }
    }
}
