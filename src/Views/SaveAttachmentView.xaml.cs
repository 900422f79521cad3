/*
 * Code-behind for the save attachment window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class SaveAttachmentView : MetroWindow
    {
        public SaveAttachmentView()
        {
            InitializeComponent();
        }
    }
}
