/*
 * Code-behind for the feedback window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class FeedbackView : MetroWindow
    {
        public FeedbackView()
        {
            InitializeComponent();
        }
    }
}
