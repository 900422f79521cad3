/*
 * Code-behind for the edit members window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class EditMembersView : MetroWindow
    {
        public EditMembersView()
        {
            InitializeComponent();
        }
    }
}
