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
            FilePathProperty = DependencyProperty.Register("FilePath", typeof(string), typeof(PasteFileTextBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            CommandManager.RegisterClassCommandBinding(typeof(PasteFileTextBox), new CommandBinding(ApplicationCommands.Paste, OnPaste, OnCanExecutePaste));
        }

        private static void OnCanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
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
                e.Handled = true;
            }
            catch
            { }
        }
    }
}
