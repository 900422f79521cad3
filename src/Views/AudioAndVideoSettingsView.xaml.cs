/*
 * Code-behind for the audio and video settings window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class AudioAndVideoSettingsView : MetroWindow
    {
        public AudioAndVideoSettingsView()
        {
            InitializeComponent();
        }
    }
}
