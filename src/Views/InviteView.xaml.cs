/*
 * Code-behind for the invite window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class InviteView : MetroWindow
    {
        public InviteView()
        {
            InitializeComponent();
        }
    }
}
