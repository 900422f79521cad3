/*
 * Metro-styled notification window; its constructor only loads the XAML.
 */
using System.Windows;

using MahApps.Metro.Controls;

using RenveDex.Managers;
using RenveDex.ViewModels;

namespace RenveDex.Controls
{
    public partial class ScreenNotification : MetroWindow
    {
        public ScreenNotification()
        {
            this.InitializeComponent();
        }
    }
}
