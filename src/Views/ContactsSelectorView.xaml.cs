/*
 * Code-behind for the contacts selector window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ContactsSelectorView : MetroWindow
    {
        public ContactsSelectorView()
        {
            InitializeComponent();
        }
    }
}
