/*
 * Code-behind for the update personalized link window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class UpdatePersonalizedLinkView : MetroWindow
    {
        public UpdatePersonalizedLinkView()
        {
            InitializeComponent();
        }
    }
}
