/*
 * A TextBox that takes a file path rather than typed text. A dropped or pasted file fills
 * FilePath, which binds two-way by default. Dragging is accepted only when exactly one file is
 * carried. The Paste command is enabled only when the clipboard's file drop list has exactly one
 * entry. A path is stored only if the file exists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace RenveDex.Controls
{
    public class PasteFileTextBox : TextBox
    {
        public static readonly DependencyProperty FilePathProperty;

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        static PasteFileTextBox()
        {
            // Binding two-way by default lets a plain binding push the chosen path back to its
            // source without a Mode setting.
            FilePathProperty = DependencyProperty.Register("FilePath", typeof(string), typeof(PasteFileTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            CommandManager.RegisterClassCommandBinding(typeof(PasteFileTextBox), new CommandBinding(ApplicationCommands.Paste, OnPaste, OnCanExecutePaste));
        }

        /// <summary>
        /// A single dropped file is taken as the attachment, like a pasted one.
        /// </summary>
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Exactly one file gives Copy; zero files or several give None, which shows the
                // no-drop cursor.
                e.Effects = ((string[])e.Data.GetData(DataFormats.FileDrop)).Length == 1 ? DragDropEffects.Copy : DragDropEffects.None;
                e.Handled = true;
            }
            base.OnPreviewDragOver(e);
        }

        protected override void OnPreviewDragEnter(DragEventArgs e)
        {
            // Enter reuses the DragOver logic so the cursor is right from the moment the drag
            // arrives.
            OnPreviewDragOver(e);
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            // Data that is not a file drop gives null here, and FilePath is left unchanged.
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && File.Exists(files[0]))
            {
                FilePath = files[0];
                e.Handled = true;
            }
            base.OnPreviewDrop(e);
        }

        private static void OnCanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Clipboard errors, such as the clipboard being held by another process, simply
                // disable Paste.
                e.CanExecute = Clipboard.ContainsFileDropList() && Clipboard.GetFileDropList().Count == 1;
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        private static void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var path = Clipboard.GetFileDropList()[0];
                if (File.Exists(path))
                {
                    ((PasteFileTextBox)sender).FilePath = path;
                }
                // The event is marked handled even when the file does not exist, so no ordinary
                // text paste follows.
                e.Handled = true;
            }
            catch
            { }
        }
    }
}
