using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    /// <summary>
    /// Interaction logic for AppWindow.xaml
    /// </summary>
    public partial class AppWindow : MetroWindow
    {
        public AppWindow()
        {
            InitializeComponent();
        }
    }
}
