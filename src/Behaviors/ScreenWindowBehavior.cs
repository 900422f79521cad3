using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;
using RenveDex.ViewModels;

namespace RenveDex.Behaviors
{
    /// <summary>
    /// Passes the window's closing and resizing to a ScreenClientViewModel data context. With any
    /// other data context both events are ignored. Closing is never cancelled here.
    /// </summary>
    public class ScreenWindowBehavior : Behavior<Window>
    {
        public enum ScreenWindowBehaviorEvent
        {
            EventWindowClosing,
            EventWindowResized
        }

        protected override void OnAttached()
        {
            AssociatedObject.Closing += AssociatedObject_Closing;
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
            base.OnAttached();
        }

        void AssociatedObject_Closing(object sender, CancelEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as ScreenClientViewModel;
            if (viewModel != null)
            {
                viewModel.handleWindowEvent(ScreenWindowBehaviorEvent.EventWindowClosing, null);
            }
        }

        void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as ScreenClientViewModel;
            if (viewModel != null)
            {
                // The new size goes as {width, height}; closing passes null.
                viewModel.handleWindowEvent(ScreenWindowBehaviorEvent.EventWindowResized, new double[] { e.NewSize.Width, e.NewSize.Height });
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Closing -= AssociatedObject_Closing;
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
            base.OnDetaching();
        }
    }
}
