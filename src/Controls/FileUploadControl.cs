/*
 * Holds a file path that is chosen through templated browse buttons and cleared through a delete
 * button, raising the bubbling FilePathChanged routed event whenever the value changes. Browsing
 * while the control isn't visible also broadcasts the chosen path through the application's event
 * manager.
 */
using System.Windows;
using System.Windows.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;


namespace RenveDex.Controls
{
    public class FileUploadControl : Control
    {
        public static readonly DependencyProperty FilePathProperty =
            DependencyProperty.Register("FilePath", typeof(string), typeof(FileUploadControl),
            new PropertyMetadata(null, new PropertyChangedCallback(OnFilePathChange)));
        public string FilePath
        {
            
            get { return (string)GetValue(FilePathProperty); }
            set {SetValue(FilePathProperty, value); }
        }

        /// <summary>
        /// The property system calls this only when FilePath actually changes, including the reset
        /// to null from the delete button.
        /// </summary>
        static void OnFilePathChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FileUploadControl ins = (FileUploadControl)d;
            ins.RaiseEvent(new RoutedEventArgs(FileUploadControl.FilePathChangedEvent));
        }

        private Button m_BrowseButton;
       
        private TextBlock m_FileNameTxt;
       
        private Button m_DeleteButton;
      
        private Button m_TotalButton;

        public static readonly RoutedEvent FilePathChangedEvent =
            System.Windows.EventManager.RegisterRoutedEvent("FilePathChanged",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler),
            typeof(FileUploadControl));
        
        /// <summary>Add / Remove FilePathChanged Handler</summary>
        public event RoutedEventHandler FilePathChanged
        {
            add { AddHandler(FilePathChangedEvent, value); }
            remove { RemoveHandler(FilePathChangedEvent, value); }
        }
        static FileUploadControl()
        {
            // Points the default style key at this type, so the template comes from the theme
            // style for FileUploadControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FileUploadControl), new FrameworkPropertyMetadata(typeof(FileUploadControl)));
        }
      


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();            
            // The template must contain buttons named m_BrowseButton, m_DeleteButton and
            // m_TotalButton, or subscribing to Click fails on a null reference. The total button
            // shares the browse handler.
            m_BrowseButton = this.GetTemplateChild("m_BrowseButton") as Button;
            m_BrowseButton.Click+=m_BrowseButton_Click;
            
            m_FileNameTxt = this.GetTemplateChild("m_FileNameTxt") as TextBlock;

            m_DeleteButton = this.GetTemplateChild("m_DeleteButton") as Button;
            m_DeleteButton.Click+=m_DeleteButton_Click;

            m_TotalButton = this.GetTemplateChild("m_TotalButton") as Button;
            m_TotalButton.Click += m_BrowseButton_Click;
        }

        private void m_DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            FilePath = null;
        }

        private void m_BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // A click from a collapsed button is ignored, so only a shown button opens the dialog.
            if (((Button) sender).Visibility == Visibility.Collapsed) return;


            string file = DialogHelper.Instance.ShowFileDialog();
            // A null or empty result, as from a cancelled dialog, leaves FilePath unchanged.
            if (!string.IsNullOrEmpty(file))
            {
                FilePath = file;
                if (!IsVisible)
                {
                    // Qualified as Managers.EventManager because System.Windows.EventManager, used
                    // for the routed event, is also in scope.
                    Managers.EventManager.Instance.Send(new TransferFilePatchEvent { FilePath = FilePath });
                }
            }
            
            
        }
    }
}
