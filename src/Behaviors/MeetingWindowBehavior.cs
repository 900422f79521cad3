/*
 * Sizes, centres, drags and maximizes a meeting window, and widens it for one-to-one meetings when
 * two view flags are both true. OnAttached hooks visibility changes and the drag element's mouse
 * events, and registers for a start-view event that maximizes the window; OnDetaching undoes each
 * of these, with the event registration keyed on this instance. Each time the window becomes
 * visible, the RosterViewModel in its DataContext picks the default size, and the window is
 * centred in the work area. On a conference room computer it may also switch to full screen. The
 * two bool properties share one widening rule, checked from whichever of them changes.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace RenveDex.Behaviors
{
    public class MeetingWindowBehavior : Behavior<Window>
    {
        /// <summary>
        /// Backing field for DragElement, registered under the name "DragElement" rather than the
        /// field's name, so XAML and bindings use DragElement.
        /// </summary>
        public static readonly DependencyProperty CanDragElementProperty =
            DependencyProperty.Register("DragElement", typeof(ContentControl), typeof(MeetingWindowBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty MeetingPINDropDownProperty =
            DependencyProperty.Register("MeetingPINDropDown", typeof(FrameworkElement), typeof(MeetingWindowBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty IsAttendeesSidebarExpandedProperty =
            DependencyProperty.Register("IsAttendeesSidebarExpanded", typeof(bool), typeof(MeetingWindowBehavior), new PropertyMetadata(false, (d, e) => ((MeetingWindowBehavior)d).OnIsAttendeesSidebarExpandedChanged((bool)e.NewValue)));
        public static readonly DependencyProperty IsMeetingHomeVisibleProperty =
            DependencyProperty.Register("IsMeetingHomeVisible", typeof(bool), typeof(MeetingWindowBehavior), new PropertyMetadata(true, (d, e) => ((MeetingWindowBehavior)d).OnIsMeetingHomeVisible((bool)e.NewValue)));
        
        /// <summary>
        /// Size for multi-person or scheduled meetings; the one-to-one size below has the same
        /// height and is narrower.
        /// </summary>
        private const short DEFAULT_MULTI_WIDTH = 982; 
        private const short DEFAULT_MULTI_HEIGHT = 617;

        private const short DEFAULT_ONE_WIDTH = 662;
        private const short DEFAULT_ONE_HEIGHT = 617;


        protected override void OnAttached()
        {
            AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;

            // DragElement must already be set when the behavior attaches, since its events are
            // hooked here without a null check.
            DragElement.MouseLeftButtonDown += DragElement_MouseLeftButtonDown;
            DragElement.MouseDoubleClick += DragElement_MouseDoubleClick;

            base.OnAttached();

            // The maximize is queued through UIRunner.Instance.BeginInvoke instead of being set
            // inside the handler; UnregisterAll(this) in OnDetaching removes this registration.
            Managers.EventManager.Instance.Register<StartViewScreenEvent>(this, (arg) =>
            {
                UIRunner.Instance.BeginInvoke(() =>
                {
                    this.AssociatedObject.WindowState = WindowState.Maximized;
                });
            });
        }

        void DragElement_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //If the mouse clicked on the meeting pin drop down then we shouldn't maximize, because the user is interactive with the drop down which expects single clicks.
            //The double click will open the drop down then close it due to the double click - resulting in the drop down seemingly not appearing
            if (this.MeetingPINDropDown != null && this.MeetingPINDropDown.IsMouseOver)
            {
                e.Handled = true;
                return;
            }
            // Double-click toggles between Normal and Maximized; a minimized window is left as it
            // is.
            if (AssociatedObject.WindowState == WindowState.Normal)
            {
                AssociatedObject.WindowState = WindowState.Maximized;
            }
            else if (AssociatedObject.WindowState == WindowState.Maximized)
            {
                AssociatedObject.WindowState = WindowState.Normal;
            }
        }

        void DragElement_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so it is
            // only called while the button is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                AssociatedObject.DragMove();
            }
        }

        void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change to visible, so each showing replaces any size or position the
            // user gave the window before. Nothing happens when the DataContext is not a
            // RosterViewModel or has no current meeting.
            if (AssociatedObject != null && AssociatedObject.IsVisible)
            {
                RosterViewModel vm = AssociatedObject.DataContext as RosterViewModel;
                if (vm != null && vm.CurrentMeeting != null)
                {
                    if (vm.CurrentMeeting.IsMultipersonOrScheduled)
                    {
                        this.AssociatedObject.Width = DEFAULT_MULTI_WIDTH;
                        this.AssociatedObject.Height = DEFAULT_MULTI_HEIGHT;
                    }
                    else
                    {
                        this.AssociatedObject.Width = DEFAULT_ONE_WIDTH;
                        this.AssociatedObject.Height = DEFAULT_ONE_HEIGHT;
                    }

                    // Centres the window inside the work area, which leaves out the taskbar. For
                    // example, a work area at X 0 that is 1920 wide, with a 982-wide window, gives
                    // Left = 0 + (1920 - 982) / 2 = 469.
                    this.AssociatedObject.Left = SystemParameters.WorkArea.X + ((SystemParameters.WorkArea.Width - this.AssociatedObject.Width) / 2);
                    this.AssociatedObject.Top = SystemParameters.WorkArea.Y + ((SystemParameters.WorkArea.Height - this.AssociatedObject.Height) / 2);

                    // The switch to full screen happens only when the window is an
                    // EvmevoFullScreenWindow whose full screen button is shown.
                    bool isConferenceRoomComputer = ConfigManager.AppSettings.IsConferenceRoomComputer;

                    if (isConferenceRoomComputer)
                    {
                        Controls.EvmevoFullScreenWindow sideBar = AssociatedObject as Controls.EvmevoFullScreenWindow;

                        if (sideBar != null && sideBar.ShowFullScreenButton)
                        {
                            sideBar.FullScreenMode = true;
                        }
                    }
                }
            }
        }

        public ContentControl DragElement
        {
            get { return (ContentControl)GetValue(CanDragElementProperty); }
            set { SetValue(CanDragElementProperty, value); }
        }

        public FrameworkElement MeetingPINDropDown
        {
            get { return (FrameworkElement)GetValue(MeetingPINDropDownProperty); }
            set { SetValue(MeetingPINDropDownProperty, value); }
        }

        public bool IsAttendeesSidebarExpanded
        {
            get { return (bool)GetValue(IsAttendeesSidebarExpandedProperty); }
            set { SetValue(IsAttendeesSidebarExpandedProperty, value); }
        }
        public bool IsMeetingHomeVisible
        {
            get { return (bool)GetValue(IsMeetingHomeVisibleProperty); }
            set { SetValue(IsMeetingHomeVisibleProperty, value); }
        }

        /// <summary>
        /// Widens a one-to-one meeting window to the multi-person width when the sidebar is
        /// expanded while the home view is visible. OnIsMeetingHomeVisible runs the same test from
        /// the other side, so it does not matter which flag becomes true last. The width is only
        /// ever increased; it is not shrunk back when either flag turns false.
        /// </summary>
        private void OnIsAttendeesSidebarExpandedChanged(bool newValue)
        {
            if (AssociatedObject == null)
                return;

            RosterViewModel vm = AssociatedObject.DataContext as RosterViewModel;

            if (vm != null && vm.CurrentMeeting != null && !vm.CurrentMeeting.IsMultipersonOrScheduled)
            {
                // ActualWidth is compared so that a window the user already made wider is left
                // alone. For example, a window 662 wide becomes 982 once both flags are true.
                if (newValue && this.IsMeetingHomeVisible && AssociatedObject.ActualWidth < DEFAULT_MULTI_WIDTH)
                {
                    AssociatedObject.Width = DEFAULT_MULTI_WIDTH;
                }
            }
        }
        private void OnIsMeetingHomeVisible(bool newValue)
        {
            if (AssociatedObject == null)
                return;

            RosterViewModel vm = AssociatedObject.DataContext as RosterViewModel;

            if (vm != null && vm.CurrentMeeting != null && !vm.CurrentMeeting.IsMultipersonOrScheduled)
            {
                if (newValue && this.IsAttendeesSidebarExpanded && AssociatedObject.ActualWidth < DEFAULT_MULTI_WIDTH)
                {
                    AssociatedObject.Width = DEFAULT_MULTI_WIDTH;
                }
            }
        }

        protected override void OnDetaching()
        {
            // DragElement must still be set when detaching, or its handlers cannot be removed.
            AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;
            DragElement.MouseLeftButtonDown -= DragElement_MouseLeftButtonDown;
            DragElement.MouseDoubleClick -= DragElement_MouseDoubleClick;

            Managers.EventManager.Instance.UnregisterAll(this);

            base.OnDetaching();
        }
    }
}
