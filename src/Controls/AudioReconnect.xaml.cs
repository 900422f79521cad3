using MahApps.Metro.Controls;

namespace RenveDex.Controls
{
    public partial class AudioReconnect : MetroWindow
    {
        /// <summary>
        /// Layout and content come from the matching XAML.
        /// </summary>
        public AudioReconnect()
        {
            InitializeComponent();
        }
    }
}
