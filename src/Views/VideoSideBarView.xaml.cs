/*
 * Code-behind for the video sidebar, an EvmevoFullScreenWindow that only loads its XAML.
 */
using RenveDex.Controls;

namespace RenveDex.Views
{
    public partial class VideoSideBarView : EvmevoFullScreenWindow
    {
        public VideoSideBarView()
        {
            InitializeComponent();
        }
    }
}
