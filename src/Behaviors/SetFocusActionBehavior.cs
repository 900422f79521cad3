/*
 * Attached bool property that, whenever it changes to true, focuses the control it is set on and
 * moves the caret to the end of its text.
 */
namespace RenveDex.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public class SetFocusActionBehavior
    {
        /// <summary>
        /// Defaults to false. The callback fires only on an actual change, so focusing again needs
        /// the value to return to false first.
        /// </summary>
        public static readonly DependencyProperty RequiresFocusProperty =
           DependencyProperty.RegisterAttached("RequiresFocus"
                                               , typeof(bool)
                                               , typeof(SetFocusActionBehavior)
                                               , new PropertyMetadata(false, RequiresFocusChanged));

        public static bool GetRequiresFocus(DependencyObject obj)
        {
            return (bool)obj.GetValue(RequiresFocusProperty);
        }

        public static void SetRequiresFocus(DependencyObject obj, bool value)
        {
            obj.SetValue(RequiresFocusProperty, value);
        }

        private static void RequiresFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The element must be a Control; the cast throws for any other element.
                Control control = (Control)d;
                control.Focus();
                PutCursorAtMessageEnd(control);
            }
        }

        private static void PutCursorAtMessageEnd(Control control)
        {
            if (control != null)
            {
                if (control is TextBox)
                {
                    TextBox textBox = control as TextBox;

                    // An empty TextBox is left as is, since there is no text to move past.
                    if (!string.IsNullOrEmpty(textBox.Text))
                    {
                        textBox.SelectionStart = textBox.Text.Length;
                    }
                }
                else if (control is RichTextBox)
                {
                    RichTextBox richTextBox = control as RichTextBox;

                    if (richTextBox.Document != null)
                    {
                        // ContentEnd puts the caret after the document's last content.
                        richTextBox.CaretPosition = richTextBox.Document.ContentEnd;
                    }
                }
            }
        }
    }
}
