/*
 * Code-behind for the GetEvmevoMobile window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class GetEvmevoMobileView : MetroWindow
    {
        public GetEvmevoMobileView()
        {
            InitializeComponent();
        }
    }
}
