/*
 * Code-behind of the outgoing call popup window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Notifications
{
    public partial class OutgoingCallPopup : MetroWindow
    {
        public OutgoingCallPopup()
        {
            InitializeComponent();
        }
    }
}
