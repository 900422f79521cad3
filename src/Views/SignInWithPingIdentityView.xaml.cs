/*
 * Code-behind for the SignInWithPingIdentity window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class SignInWithPingIdentityView : MetroWindow
    {
        public SignInWithPingIdentityView()
        {
            InitializeComponent();
        }
    }
}
