/*
 * Turns a double-click on a ListBox row into a run of the bound Command, passing the row's
 * DataContext as the parameter. When the list unloads, the behavior removes itself from the
 * element's behavior collection, which detaches it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Interactivity;

namespace RenveDex.Behaviors
{
    public class ListViewDoubleClickBehavior : Behavior<ListBox>
    {
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ListViewDoubleClickBehavior));

        protected override void OnAttached()
        {
            this.AssociatedObject.MouseDoubleClick += new MouseButtonEventHandler(AssociatedObject_MouseDoubleClick);
            this.AssociatedObject.Unloaded += (object sender, RoutedEventArgs args) =>
            {
                // The behavior is removed through Interaction.GetBehaviors so that detaching takes
                // place; this also unhooks the double-click handler.
                if (this.AssociatedObject != null)
                {
                    Interaction.GetBehaviors(this.AssociatedObject).Remove(this);
                }
            };
            base.OnAttached();
        }

        private void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // check whether the click happened on a list (row/column):
            if (e.OriginalSource is StackPanel || e.OriginalSource is TextBlock)
            {
                // obtain the data context of the row/column:
                var item = ItemsControl.ContainerFromElement((ListBox)sender, e.OriginalSource as DependencyObject) as ListBoxItem;

                // Nothing runs if the click was outside every item or if no Command is bound.
                if (item != null && this.Command != null)
                {
                    this.Command.Execute(item.DataContext);
                }
            }
        }

        protected override void OnDetaching()
        {
            // A new delegate built from the same target and method compares equal, so this removes
            // the handler added in OnAttached.
            this.AssociatedObject.MouseDoubleClick -= new MouseButtonEventHandler(AssociatedObject_MouseDoubleClick);
            base.OnDetaching();
        }
    }
}
