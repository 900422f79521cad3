/*
 * Code-behind for the meeting info window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class MeetingInfoView : MetroWindow
    {
        public MeetingInfoView()
        {
            InitializeComponent();
        }
    }
}
