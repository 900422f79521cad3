/*
 * Copies a UserControl's rendered size into its VideoClientViewModel data context whenever the
 * control is resized. Data contexts of other types are ignored.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;
using RenveDex.ViewModels;

namespace RenveDex.Behaviors
{
    public class VideoViewBehavior : Behavior<UserControl>
    {

        protected override void OnAttached()
        {
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
            base.OnAttached();
        }

        void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as VideoClientViewModel;
            if (viewModel != null)
            {
                // ActualHeight and ActualWidth are doubles that the cast truncates toward zero, so
                // 240.7 becomes 240.
                viewModel.VideoViewHeight = (int)AssociatedObject.ActualHeight;
                viewModel.VideoViewWidth = (int)AssociatedObject.ActualWidth;
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
            base.OnDetaching();
        }
    }
}
