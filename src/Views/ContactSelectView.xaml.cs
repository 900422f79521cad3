/*
 * Code-behind for the contact select window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ContactSelectView : MetroWindow
    {
        public ContactSelectView()
        {
            InitializeComponent();
        }
    }
}
