/*
 * Code-behind for a UserControl whose constructor only loads its XAML; no other behavior is
 * defined here.
 */
using System.Windows.Controls;
using RenveDex.Properties;
using RenveDex.Models;
using System.Windows;
using System.Windows.Threading;
using RenveDex.Helpers;
using RenveDex.Managers;

namespace RenveDex.Controls
{
    public partial class RosterNotification : UserControl
    {
        #region Constructor

        public RosterNotification()
        {
            InitializeComponent();
        }

        #endregion
    }
}
