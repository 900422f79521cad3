/*
 * Code-behind for the edit room window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class EditRoomView : MetroWindow
    {
        public EditRoomView()
        {
            InitializeComponent();
        }
    }
}
