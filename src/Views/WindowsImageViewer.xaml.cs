/*
 * Code-behind for the image viewer window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class WindowsImageViewer : MetroWindow
    {
        public WindowsImageViewer()
        {
            InitializeComponent();
        }
    }
}
