/*
 * Keeps a window alive when the user closes it: while the window has a data context, the close is
 * cancelled and the window is hidden instead, so it can be shown again later.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;

namespace RenveDex.Behaviors {
    public class WindowCloseBehavior : Behavior<Window> {
        protected override void OnAttached() {
            base.AssociatedObject.Closing += Window_Closing;
            base.OnAttached();
        }

        /// <summary>
        /// A window whose DataContext is null closes normally.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            if (AssociatedObject != null && AssociatedObject.DataContext != null) {
                AssociatedObject.Hide();
                e.Cancel = true;
            }
        }

        protected override void OnDetaching() {
            base.AssociatedObject.Closing -= Window_Closing;
            base.OnDetaching();
        }
    } // WindowCloseBehavior

} // RenveDex.Behaviors
