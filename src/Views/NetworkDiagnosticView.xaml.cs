/*
 * Code-behind for the network diagnostic window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class NetworkDiagnosticView : MetroWindow
    {
        public NetworkDiagnosticView()
        {
            InitializeComponent();
        }
    }
}
