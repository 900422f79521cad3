/*
 * Code-behind for the search window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class SearchView : MetroWindow
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
