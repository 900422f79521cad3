/*
 * Code-behind of the incoming call popup window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Notifications
{
    public partial class IncomingCallPopup : MetroWindow
    {
        public IncomingCallPopup()
        {
            InitializeComponent();
        }
    }
}
