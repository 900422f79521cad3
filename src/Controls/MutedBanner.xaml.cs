using System.Windows.Controls;

namespace RenveDex.Controls
{
    public partial class MutedBanner : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first; the XAML-named elements exist only afterwards.
        /// </summary>
        public MutedBanner()
        {
            InitializeComponent();
        }
    }
}
