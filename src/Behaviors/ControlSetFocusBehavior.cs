/*
 * Moves keyboard focus into the element this behavior is attached to. A ListBox focuses the first
 * TextBox inside its first item once it has loaded. A TextBox or Panel acts each time it becomes
 * visible. For a Panel, the children are walked in order and a deferred focus request is queued
 * for each TextBox or PasswordBox until the first empty one is reached. The last request queued
 * therefore decides where focus ends up. Handlers are added in OnAttached and removed in
 * OnDetaching using the same type checks, so the two checks must stay in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;
using RenveDex.Helpers;

namespace RenveDex.Behaviors
{
    public class ControlSetFocusBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            // Any other element type gets no handler, and the behavior does nothing for it.
            if (this.AssociatedObject is ListBox)
            {
                this.AssociatedObject.Loaded += AssociatedObject_Loaded;
            }
            else if (this.AssociatedObject is TextBox || this.AssociatedObject is Panel)
            {
                this.AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;
            }

            base.OnAttached();
        }

        void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible matters; hiding the element is ignored.
            if ((bool)e.NewValue)
            {
                if (sender is System.Windows.Controls.Panel)
                {
                    var panel = sender as System.Windows.Controls.Panel;
                    foreach (var child in panel.Children)
                    {
                        if (child is TextBox)
                        {
                            var tb = child as TextBox;
                            // Focus is deferred to Render priority rather than set now. Requests
                            // queued at the same priority run in order, so a later request
                            // overrides an earlier one.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new System.Action(delegate
                            {
                                tb.Focus();
                            }));
                            // A filled TextBox lets the walk go on to the next field; an empty one
                            // stops it. For example, with fields "a", "" and "b", focus requests
                            // go to the first two, and focus lands on the empty one.
                            if (!string.IsNullOrWhiteSpace(tb.Text)) continue;
                            break;
                        }
                        else if (child is PasswordBox)
                        {
                            var pb = child as PasswordBox;
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new System.Action(delegate
                            {
                                pb.Focus();
                            }));
                            // A PasswordBox follows the same rule: the walk stops only when the
                            // password is empty or whitespace.
                            if (string.IsNullOrWhiteSpace(pb.Password)) break;
                        }
                    }
                }
                else if (sender is System.Windows.Controls.TextBox)
                {
                    var tb = sender as System.Windows.Controls.TextBox;
                    // A lone TextBox is focused at once, without being deferred.
                    tb.Focus();
                }
            }
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // The container is null if the list is empty or its first item has not been generated
            // yet; in that case nothing is focused.
            ListBoxItem lbi = listBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
            if (lbi != null)
            {
                TextBox tb = VisualHelper.FindChildOfType<TextBox>(lbi);
                if (tb != null)
                {
                    tb.Focus();
                }
            }
        }

        protected override void OnDetaching()
        {
            if (this.AssociatedObject is ListBox)
            {
                this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
            }
            else if (this.AssociatedObject is TextBox || this.AssociatedObject is Panel)
            {
                this.AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;
            }
            
            base.OnDetaching();
        }
    }
}
