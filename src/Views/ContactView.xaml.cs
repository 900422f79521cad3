/*
 * Code-behind for the contact window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ContactView : MetroWindow
    {
        public ContactView()
        {
            InitializeComponent();
        }
    }
}
