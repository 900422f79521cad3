/*
 * Code-behind for the rooms picker window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class RoomsPickerView : MetroWindow
    {
        public RoomsPickerView()
        {
            InitializeComponent();
        }
    }
}
