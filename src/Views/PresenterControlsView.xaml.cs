/*
 * Code-behind for the presenter controls window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class PresenterControlsView : MetroWindow
    {
        public PresenterControlsView()
        {
            InitializeComponent();
        }
    }
}
