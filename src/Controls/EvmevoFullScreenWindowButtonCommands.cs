/*
 * Adds a full screen button to the MahApps window caption buttons. If the template has a
 * PART_FullScreen part, it is wired to turn on FullScreenMode of the nearest
 * EvmevoFullScreenWindow found up the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Controls;

namespace RenveDex.Controls
{
    [TemplatePart(Name = "PART_FullScreen", Type = typeof(Button))]
    public class EvmevoFullScreenWindowButtonCommands : WindowButtonCommands
    {
        private Button fullScreen;
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without PART_FullScreen simply has no full screen button; nothing fails.
            fullScreen = this.Template.FindName("PART_FullScreen", this) as Button;

            if (fullScreen != null)
            {
                fullScreen.Click += FullScreenClick;
            }
        }

        private void FullScreenClick(object sender, RoutedEventArgs e)
        {
            Window window = GetParentWindow();
            
            if(window == null)
            {
                return;
            }

            EvmevoFullScreenWindow evmevoFullWindow = window as EvmevoFullScreenWindow;
            if ( evmevoFullWindow != null)
            {
                evmevoFullWindow.FullScreenMode = true;
            }
        }

        private Window GetParentWindow()
        {
            // Walks visual parents until it reaches a Window, and returns null when there is none,
            // such as before the control is in a window's tree.
            DependencyObject parent = VisualTreeHelper.GetParent(this);

            while (parent != null && !(parent is Window))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            Window parentWindow = parent as Window;
            return parentWindow;
        }
    }
}
