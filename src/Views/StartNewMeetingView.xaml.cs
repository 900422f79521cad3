/*
 * Code-behind for the start new meeting window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class StartNewMeetingView : MetroWindow
    {
        public StartNewMeetingView()
        {
            InitializeComponent();
        }
    }
}
