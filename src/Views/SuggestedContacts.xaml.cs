/*
 * Code-behind for the suggested contacts window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class SuggestedContacts : MetroWindow
    {
        public SuggestedContacts()
        {
            InitializeComponent();
        }
    }
}
