/*
 * Code-behind for the EnableMeetAtEvmevoCom window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class EnableMeetAtEvmevoComView : MetroWindow
    {
        public EnableMeetAtEvmevoComView()
        {
            InitializeComponent();
        }
    }
}
