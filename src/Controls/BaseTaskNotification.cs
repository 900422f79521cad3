/*
 * Code-behind for a UserControl whose only logic is loading its XAML layout.
 */
using System.Windows.Controls;
using RenveDex.Properties;

namespace RenveDex.Controls
{
    /// <summary>
    /// Interaction logic for BaseTaskNotification.xaml
    /// </summary>
    public partial class BaseTaskNotification : UserControl
    {
        public BaseTaskNotification()
        {
            InitializeComponent();
        }
    }
}
