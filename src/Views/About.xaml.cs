/*
 * Code-behind for the About window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class About : MetroWindow
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
