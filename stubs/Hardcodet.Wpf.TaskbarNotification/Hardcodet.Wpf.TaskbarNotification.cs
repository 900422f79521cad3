// Stand-in for Hardcodet's WPF NotifyIcon (Hardcodet.Wpf.TaskbarNotification), which no registry
// here serves. TaskbarIcon shows the tray icon through Windows Forms' NotifyIcon: its icon and
// tooltip, the left-click and double-click commands, the WPF context menu on a right click, and
// custom balloons shown as popups above the tray, on the icon's own dispatcher as the library does
// (WindowManager raises them from push and REST threads). It holds only the members WindowManager uses.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        private readonly Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();
        private Icon icon;
        private string toolTipText;

        public TaskbarIcon()
        {
            notifyIcon.MouseClick += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Left) Execute(LeftClickCommand, LeftClickCommandParameter);
                else if (e.Button == Forms.MouseButtons.Right) ShowContextMenu();
            };
            notifyIcon.MouseDoubleClick += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Left) Execute(DoubleClickCommand, DoubleClickCommandParameter);
            };
        }

        public Icon Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                notifyIcon.Icon = value;
                notifyIcon.Visible = value != null && Visibility == Visibility.Visible;
            }
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                // NotifyIcon takes at most 63 characters.
                notifyIcon.Text = value != null && value.Length > 63 ? value.Substring(0, 63) : value;
            }
        }

        public ICommand LeftClickCommand { get; set; }
        public object LeftClickCommandParameter { get; set; }
        public ICommand DoubleClickCommand { get; set; }
        public object DoubleClickCommandParameter { get; set; }

        /// <summary>
        /// Each call opens another popup at the bottom-right corner of the work area, so several
        /// balloons can be open at once; Hardcodet's TaskbarIcon first closes the balloon it is
        /// showing and places the new one by the tray.
        /// </summary>
        public Popup ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            if (!Dispatcher.CheckAccess())
            {
                return Dispatcher.Invoke(() => ShowCustomBalloon(balloon, animation, timeout));
            }
            var area = SystemParameters.WorkArea;
            var popup = new Popup
            {
                Child = balloon,
                PopupAnimation = animation,
                AllowsTransparency = true,
                StaysOpen = true,
                Placement = PlacementMode.AbsolutePoint
            };
            balloon.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            popup.HorizontalOffset = area.Right - balloon.DesiredSize.Width;
            popup.VerticalOffset = area.Bottom - balloon.DesiredSize.Height;
            popup.IsOpen = true;
            if (timeout.HasValue)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout.Value) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    CloseBalloon(popup);
                };
                timer.Start();
            }
            return popup;
        }

        /// <summary>
        /// This stub's CloseBalloon takes the popup to close, whereas the library's CloseBalloon
        /// takes no argument and closes its current balloon.
        /// </summary>
        public void CloseBalloon(Popup popup)
        {
            if (popup == null) return;
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => CloseBalloon(popup));
                return;
            }
            popup.IsOpen = false;
            popup.Child = null;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
            {
                notifyIcon.Visible = icon != null && Visibility == Visibility.Visible;
            }
        }

        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }

        private void ShowContextMenu()
        {
            if (ContextMenu == null) return;
            ContextMenu.DataContext = DataContext;
            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
        }

        private static void Execute(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
