/*
 * Code-behind for the schedule meeting window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ScheduleMeetingView : MetroWindow
    {
        public ScheduleMeetingView()
        {
            InitializeComponent();
        }
    }
}
