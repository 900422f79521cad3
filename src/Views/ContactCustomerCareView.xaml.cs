/*
 * Code-behind for the contact customer care window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ContactCustomerCareView : MetroWindow
    {
        public ContactCustomerCareView()
        {
            InitializeComponent();
        }
    }
}
