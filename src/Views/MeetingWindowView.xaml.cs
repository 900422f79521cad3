/*
 * Code-behind for the meeting window, an EvmevoFullScreenWindow that only loads its XAML.
 */
using RenveDex.Controls;

namespace RenveDex.Views
{
    public partial class MeetingWindowView : EvmevoFullScreenWindow
    {
        public MeetingWindowView()
        {
            InitializeComponent();
        }
    }
}
