using MahApps.Metro.Controls;

namespace RenveDex.Controls
{
    public partial class ScreenPresenterSwitchNotification : MetroWindow
    {
        /// <summary>
        /// InitializeComponent must run first; the XAML-named elements exist only afterwards.
        /// </summary>
        public ScreenPresenterSwitchNotification()
        {
            InitializeComponent();
        }
    }
}
