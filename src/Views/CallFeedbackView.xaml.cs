/*
 * Code-behind for the call feedback window, which only loads its XAML.
 */
using MahApps.Metro.Controls;

namespace RenveDex.Views
{
    public partial class CallFeedbackView : MetroWindow
    {
        public CallFeedbackView()
        {
            InitializeComponent();
        }
    }
}
