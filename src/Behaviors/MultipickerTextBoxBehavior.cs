/*
 * Lets a TextBox drive the selection of a separate ListView: Up and Down pressed in the text box
 * move ContactListView's selection while focus stays in the text box. The keys are caught in
 * PreviewKeyDown and marked handled, so the TextBox never sees them. All other keys pass through
 * unchanged. When ContactListView is unset, every key behaves as usual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace RenveDex.Behaviors
{
    public class MultipickerTextBoxBehavior : Behavior<TextBox>
    {
        public ListView ContactListView
        {
            get { return (ListView)GetValue(ContactListViewProperty); }
            set { SetValue(ContactListViewProperty, value); }
        }

        public static readonly DependencyProperty ContactListViewProperty = DependencyProperty.Register("ContactListView", typeof(ListView), typeof(MultipickerTextBoxBehavior));

        protected override void OnAttached()
        {
            this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            base.OnAttached();
        }

        void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.ContactListView != null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        this.MoveToPreviousSelectedItem();
                        e.Handled = true;
                        break;
                    case Key.Down:
                        this.MoveToNextSelectedItem();
                        e.Handled = true;
                        break;
                    // Right is treated like any other key and falls through to the TextBox.
                    case Key.Right:
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            base.OnDetaching();
        }

        /// <summary>
        /// Steps the selection up one row and stops at the top. For example, index 3 becomes 2,
        /// while 0 or -1 (no selection) stays where it is. ContactListView must be set before this
        /// public method is called directly.
        /// </summary>
        public void MoveToPreviousSelectedItem()
        {
            int selectedIndex = this.ContactListView.SelectedIndex;
            if (selectedIndex > 0)
            {
                this.ContactListView.SelectedIndex = selectedIndex - 1;
            }
            // The list is scrolled even when the index did not change, so the current selection is
            // brought back into view.
            this.ContactListView.ScrollIntoView(this.ContactListView.SelectedItem);
        }

        /// <summary>
        /// Steps the selection down one row. With no selection (-1), it jumps to row 0. At the last
        /// row it stays put: with 5 items, index 4 remains 4. ContactListView must be set before a
        /// direct call.
        /// </summary>
        public void MoveToNextSelectedItem()
        {
            int selectedIndex = this.ContactListView.SelectedIndex;
            if (selectedIndex < 0)
            {
                this.ContactListView.SelectedIndex = 0;
            }
            else if (selectedIndex >= 0 && selectedIndex < this.ContactListView.Items.Count - 1)
            {
                this.ContactListView.SelectedIndex = selectedIndex + 1;
            }
            this.ContactListView.ScrollIntoView(this.ContactListView.SelectedItem);
        }
    }
}
