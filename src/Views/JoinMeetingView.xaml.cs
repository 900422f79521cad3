/*
 * Code-behind for the join meeting window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class JoinMeetingView : MetroWindow
    {
        public JoinMeetingView()
        {
            InitializeComponent();
        }
    }
}
