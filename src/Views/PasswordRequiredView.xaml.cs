/*
 * Code-behind for the password required window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class PasswordRequiredView : MetroWindow
    {
        public PasswordRequiredView()
        {
            InitializeComponent();
        }
    }
}
