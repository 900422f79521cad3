/*
 * Trigger action that focuses its target control. For a TextBox with text, or any RichTextBox with
 * a document, it also moves the caret to the end.
 */
namespace RenveDex.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    /// <summary>
    /// Sets the field focus and puts the cursor to the end
    /// </summary>
    public class SetFocusAction : TargetedTriggerAction<Control>
    {
        protected override void Invoke(object parameter)
        {
            if (Target != null)
            {
                Target.Focus();
            }

            if (Target is TextBox)
            {
                TextBox textBox = Target as TextBox;

                if (!string.IsNullOrEmpty(textBox.Text))
                {
                    // Setting SelectionStart to the text length puts the caret after the last
                    // character.
                    textBox.SelectionStart = textBox.Text.Length;
                }
            }

            if (Target is RichTextBox)
            {
                RichTextBox richTextBox = Target as RichTextBox;

                if (richTextBox.Document != null)
                {
                    // DocumentEnd is the end of the document that holds the current caret.
                    richTextBox.CaretPosition = richTextBox.CaretPosition.DocumentEnd;
                }
            }
        }
    }
}
