/*
 * Code-behind for the schedule dialog window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ScheduleDialogView : MetroWindow
    {
        public ScheduleDialogView()
        {
            InitializeComponent();
        }
    }
}
