/*
 * Keeps a Popup tied to its host window. When the window moves or resizes, the Popup's non-public
 * UpdatePosition method is called through reflection so an open popup follows it. When the window
 * is deactivated, the popup closes. The host is the window WindowManager has registered under
 * AppWindowViewModel, or else the popup's own window. The subscriptions are removed, and the
 * reference cleared, on detaching.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using RenveDex.Managers;
using RenveDex.ViewModels;

namespace RenveDex.Behaviors
{
    public class PopupBehavior : Behavior<Popup>
    {
        private Window window;
        /// <summary>
        /// Looked up once for the whole type. Invoking it relies on Popup having a parameterless
        /// instance method with this name.
        /// </summary>
        private static readonly MethodInfo updatePosition;
        static PopupBehavior()
        {
            updatePosition = typeof(Popup).GetMethod("UpdatePosition", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        protected override void OnAttached()
        {
            // If TryGetValue fails, it leaves window null, and the fallback assigns it again.
            if (WindowManager.Instance.ActiveWindows.TryGetValue(typeof(AppWindowViewModel), out window))
            {
                window.LocationChanged += new System.EventHandler(window_LocationChanged);
                // One handler serves both events, because a method taking EventArgs is compatible
                // with SizeChangedEventHandler through delegate parameter contravariance.
                window.SizeChanged += new SizeChangedEventHandler(window_LocationChanged);
                window.Deactivated += new System.EventHandler(window_Deactivated);
            }
            else
            {
                // This can be null if the popup is not yet in a window's tree; no events are
                // hooked in that case.
                window = Window.GetWindow(this.AssociatedObject);
                if (window != null)
                {
                    window.LocationChanged += window_LocationChanged;
                    window.SizeChanged += window_LocationChanged;
                    window.Deactivated += window_Deactivated;
                }
            }
            base.OnAttached();
        }

        void window_Deactivated(object sender, System.EventArgs e)
        {
            this.AssociatedObject.IsOpen = false;
        }

        void window_LocationChanged(object sender, System.EventArgs e)
        {
            if (this.AssociatedObject.IsOpen)
            {
                // A closed popup is skipped, so moving the window costs nothing while it is
                // hidden.
                updatePosition.Invoke(this.AssociatedObject, null);
            }
        }

        protected override void OnDetaching()
        {
            if (window != null)
            {
                window.Deactivated -= window_Deactivated;
                window.SizeChanged -= window_LocationChanged;
                window.LocationChanged -= window_LocationChanged;
                window = null;
            }
            base.OnDetaching();
        }
    }
}
