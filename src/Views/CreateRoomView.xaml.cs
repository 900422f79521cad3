/*
 * Code-behind for the create room window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class CreateRoomView : MetroWindow
    {
        public CreateRoomView()
        {
            InitializeComponent();
        }
    }
}
