/*
 * Code-behind for the screen share paused window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class ScreenSharePausedView : MetroWindow
    {
        public ScreenSharePausedView()
        {
            InitializeComponent();
        }
    }
}
