/*
 * Code-behind of the incoming group call popup window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Notifications
{
    public partial class IncomingGroupCallPopup : MetroWindow
    {
        public IncomingGroupCallPopup()
        {
            InitializeComponent();
        }
    }
}
