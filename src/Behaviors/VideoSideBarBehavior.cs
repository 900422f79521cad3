/*
 * Sizes a topmost video sidebar window to fit its video panel as the member count changes, and
 * handles dragging it and entering and leaving full screen. A MemberCount change stores the new
 * and old counts and calls ResetWindowSize. ResetWindowSize measures VideoPanel at the window's
 * width and picks a height and Top within the work area. SizeChanged then stops the window growing
 * taller than the panel needs, except in full screen. The saved counts and isMemberCountChanged
 * let the exit full screen button resize the window again. Visibility and deactivation re-assert
 * Topmost.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System;

namespace RenveDex.Behaviors
{
    public class VideoSideBarBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty MemberCountProperty =
            DependencyProperty.Register("MemberCount", typeof(int), typeof(VideoSideBarBehavior), new PropertyMetadata(0, (d, e) => ((VideoSideBarBehavior)d).MemberCountChanged((int)e.NewValue, (int)e.OldValue)));

        public static readonly DependencyProperty VideoPanelProperty =
            DependencyProperty.Register("VideoPanel", typeof(FrameworkElement), typeof(VideoSideBarBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty EnterFullScreenButtonProperty =
            DependencyProperty.Register("EnterFullScreenButton", typeof(Button), typeof(VideoSideBarBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty ExitFullScreenButtonProperty =
            DependencyProperty.Register("ExitFullScreenButton", typeof(Button), typeof(VideoSideBarBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Registered under the name "DragElement", matching the DragElement wrapper rather than
        /// the field name.
        /// </summary>
        public static readonly DependencyProperty CanDragElementProperty =
            DependencyProperty.Register("DragElement", typeof(ContentControl), typeof(VideoSideBarBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Added to the video panel's measured height to get the window height.
        /// </summary>
        private const double WINDOW_TITLE_HEIGHT = 28;
        private const double WINDOW_VIDEO_PANEL_HEIGHT = 152;

        /// <summary>
        /// Set on a count change whose old value is nonzero, and cleared only when the exit full
        /// screen button resizes the window.
        /// </summary>
        private bool isMemberCountChanged;

        /// <summary>
        /// Makes SizeChanged skip exactly one event after it sees the window in full screen.
        /// </summary>
        private bool shouldIgnoreSizeChange;

        /// <summary>
        /// A value of -1 means no count change has been seen yet; the exit button resizes only once
        /// both values are set.
        /// </summary>
        private int savedNewValue = -1;
        private int savedOldValue = -1;

        public int MemberCount
        {
            get { return (int)GetValue(MemberCountProperty); }
            set { SetValue(MemberCountProperty, value); }
        }

        public FrameworkElement VideoPanel
        {
            get { return (FrameworkElement)GetValue(VideoPanelProperty); }
            set { SetValue(VideoPanelProperty, value); }
        }

        public Button EnterFullScreenButton
        {
            get { return (Button)GetValue(EnterFullScreenButtonProperty); }
            set { SetValue(EnterFullScreenButtonProperty, value); }
        }

        public Button ExitFullScreenButton
        {
            get { return (Button)GetValue(ExitFullScreenButtonProperty); }
            set { SetValue(ExitFullScreenButtonProperty, value); }
        }

        public ContentControl DragElement
        {
            get { return (ContentControl)GetValue(CanDragElementProperty); }
            set { SetValue(CanDragElementProperty, value); }
        }

        private void MemberCountChanged(int newValue, int oldValue)
        {
            savedNewValue = newValue;
            savedOldValue = oldValue;

            if (oldValue != 0) // to avoid the "lacked resources on init", we do not handle the situation "oldValue is 0"
            {
                isMemberCountChanged = true; // we save "MemberCountChanged" state for possible using at ExitFullScreenMode
            }

            // The resize runs on every change, including a change from 0, whether or not the
            // window is in full screen.
            ResetWindowSize(newValue, oldValue);
        }

        private void ResetWindowSize(int newValue, int oldValue)
        {
            Rect area = SystemParameters.WorkArea;

            if (VideoPanel != null && AssociatedObject != null)
            {
                // window width is a constant value. the window's size is changeable and fully depends on total meeting persons
                double stableWindowWidth = AssociatedObject.IsLoaded ? AssociatedObject.ActualWidth : AssociatedObject.Width;

                // Measures at the current width (ActualWidth once loaded, otherwise Width) and at
                // the full work area height, so DesiredSize.Height is the panel's natural height
                // at that width.
                VideoPanel.Measure(new Size(stableWindowWidth, area.Height));
                // Three cases, shown with a work area 1040 high. With Top 100 and a 400 panel, 428
                // fits below Top and becomes the height. A 950 panel gives 978, which is too tall
                // below Top but fits the area, so Top moves up to 1040 - 978 = 62. An 1100 panel
                // gives 1128, so the window fills the area from Top 0.
                if (VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT < area.Height - AssociatedObject.Top)
                {
                    AssociatedObject.Height = VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT;

                    if (newValue == 2)
                    {
                        // With exactly two members and a panel measured at
                        // WINDOW_VIDEO_PANEL_HEIGHT, the fitted height is replaced by a fixed 332.
                        if (VideoPanel.DesiredSize.Height == WINDOW_VIDEO_PANEL_HEIGHT)
                        {
                            AssociatedObject.Height = 332;
                        }
                    }
                }
                else if (VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT >= area.Height - AssociatedObject.Top && VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT <= area.Height)
                {
                    AssociatedObject.Height = VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT;
                    AssociatedObject.Top = area.Height - AssociatedObject.Height;
                }
                else if (VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT > area.Height)
                {
                    AssociatedObject.Height = area.Height;
                    AssociatedObject.Top = 0;
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            
            AssociatedObject.Deactivated += AssociatedObject_Deactivated;
            AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;

            // DragElement, EnterFullScreenButton and ExitFullScreenButton must all be set before
            // attaching, because they are used here without a null check.
            DragElement.MouseLeftButtonDown +=DragElement_MouseLeftButtonDown;
            DragElement.MouseDoubleClick += DragElement_MouseDoubleClick;

            EnterFullScreenButton.Click += EnterFullScreenButton_Click;
            ExitFullScreenButton.Click += ExitFullScreenButton_Click;
        }

        private void ExitFullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            Controls.EvmevoFullScreenWindow evmevoFullScreenWindow = AssociatedObject as Controls.EvmevoFullScreenWindow;

            if (evmevoFullScreenWindow != null)
            {
                evmevoFullScreenWindow.FullScreenMode = false;
            }

            // For example, a drop from 3 members to 1 stores 1 and 3 and sets the flag, and this
            // call fits the window to one member after leaving full screen.
            if (savedNewValue != -1 && savedOldValue != -1 && isMemberCountChanged)
            {
                //We exited full screen, so now we resize the window accordingly.
                // ex: when I go into full screen mode, everyone but me hangs up.
                ResetWindowSize(savedNewValue, savedOldValue);

                // The flag is set by any qualifying count change, in or out of full screen, so
                // clearing it here stops a later exit from resizing again with the same counts.
                isMemberCountChanged = false;
            }
        }

        private void EnterFullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            Controls.EvmevoFullScreenWindow evmevoFullScreenWindow = AssociatedObject as Controls.EvmevoFullScreenWindow;

            if (evmevoFullScreenWindow != null)
            {
                evmevoFullScreenWindow.FullScreenMode = true;
            }
        }

        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!shouldIgnoreSizeChange)
            {
                Controls.EvmevoFullScreenWindow evmevoFullScreenWindow = AssociatedObject as Controls.EvmevoFullScreenWindow;

                // The first SizeChanged seen in full screen only arms the flag. The next
                // SizeChanged, whatever causes it, is skipped and just clears the flag. As a
                // result, no clamping happens while full screen is on.
                if (evmevoFullScreenWindow != null && evmevoFullScreenWindow.FullScreenMode)
                {
                    shouldIgnoreSizeChange = true;
                    return;
                }

                //Don't allow the window to be larger...
                if (AssociatedObject.Height > VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT)
                {
                    // Uses DesiredSize from the last Measure in ResetWindowSize. Setting Height
                    // raises SizeChanged again, which then passes because the height now equals
                    // the limit.
                    AssociatedObject.Height = VideoPanel.DesiredSize.Height + WINDOW_TITLE_HEIGHT;
                }
            }
            else
            {
                shouldIgnoreSizeChange = false;
            }
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Deactivated -= AssociatedObject_Deactivated;
            AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;

            DragElement.MouseLeftButtonDown -= DragElement_MouseLeftButtonDown;
            DragElement.MouseDoubleClick -= DragElement_MouseDoubleClick;

            EnterFullScreenButton.Click -= EnterFullScreenButton_Click;
            ExitFullScreenButton.Click -= ExitFullScreenButton_Click;
        }

        void AssociatedObject_Deactivated(object sender, EventArgs e)
        {
            // A topmost window will stay topmost even if it is deactivated.
            // This causes the sidebar to cover the meeting screen after SFBCallClosed or VideoCallClosed events occur.

            Controls.EvmevoFullScreenWindow evmevoFullScreenWindow = AssociatedObject as Controls.EvmevoFullScreenWindow;

            // Setting Topmost to true when it already is true changes nothing, so it is cleared
            // first; the false-to-true change pushes the window back above others. In full screen
            // nothing is done.
            if (evmevoFullScreenWindow != null && !evmevoFullScreenWindow.FullScreenMode)
            {
                AssociatedObject.Topmost = false;
                AssociatedObject.Topmost = true;
            }
        }

        void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                //Crappy hack to fix Windowing bugs. If the user has more than1 application window open, 
                //starting/redocking a meeting causes this window to be lower in the z-order
                //than other app windows. Explicitly resetting TopMost fixes this.
                AssociatedObject.Topmost = false;
                AssociatedObject.Topmost = true;
            }
        }

        void DragElement_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            Controls.EvmevoFullScreenWindow baseEvmevoFullWindow = AssociatedObject as Controls.EvmevoFullScreenWindow;
            
            // In full screen the press is marked handled and no drag starts, so a full screen
            // window cannot be moved.
            if(!baseEvmevoFullWindow.FullScreenMode && e.LeftButton == MouseButtonState.Pressed)
            {
                AssociatedObject.DragMove();
            }
            else
            {
                e.Handled = true;
            }
        }

        void DragElement_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Controls.EvmevoFullScreenWindow evmevoFullScreenWindow = AssociatedObject as Controls.EvmevoFullScreenWindow;

            // Only enters full screen; leaving by double-click is done by the window's own
            // PreviewMouseDoubleClick handler, which is attached only while full screen is on.
            // When the button is hidden, the double-click is left unhandled.
            if (evmevoFullScreenWindow != null && evmevoFullScreenWindow.ShowFullScreenButton)
            {
                evmevoFullScreenWindow.FullScreenMode = true;
                e.Handled = true;
            }
        }
    }
}
