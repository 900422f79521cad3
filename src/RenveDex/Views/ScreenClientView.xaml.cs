using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ScreenClientView : MetroWindow
    {
        public ScreenClientView()
        {
            InitializeComponent();
        }
    }
}
