/*
 * Tracks whether the mouse is over a Grid by setting IsMouseInText on its RosterViewModel data
 * context as the pointer enters or leaves. The handlers are subscribed on attach and removed on
 * detach.
 */
using RenveDex.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace RenveDex.Behaviors
{
    public class GridMouseEnterMouseLeaveBehavior : Behavior<Grid>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseEnter += AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
            base.OnAttached();
        }

        void AssociatedObject_MouseLeave(object sender, MouseEventArgs e)
        {
            // A direct cast: a data context of another type throws InvalidCastException, while a
            // null context is skipped.
            var viewModel = (RosterViewModel)AssociatedObject.DataContext;
            if (viewModel != null)
            {
                viewModel.IsMouseInText = false;
            }
        }

        void AssociatedObject_MouseEnter(object sender, MouseEventArgs e)
        {
            var viewModel = (RosterViewModel)AssociatedObject.DataContext;
            if (viewModel != null)
            {
                viewModel.IsMouseInText = true;
            }
        }

        protected override void OnDetaching()
        {
            // Removing the handlers on detach means a detached grid no longer writes to the view
            // model.
            AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
            base.OnDetaching();
        }
    }
}
