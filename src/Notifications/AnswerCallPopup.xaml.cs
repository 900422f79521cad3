/*
 * Code-behind for the answer-call popup, a MahApps MetroWindow whose content comes from its XAML;
 * the constructor only loads that markup.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Properties;
using System.Windows;
using MahApps.Metro.Controls;
using System.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification;

namespace RenveDex.Notifications
{
    /// <summary>
    /// Lógica de interacción para AnswerCallPopup.xaml
    /// </summary>
    public partial class AnswerCallPopup : MetroWindow
    {
        public AnswerCallPopup()
        {
            InitializeComponent();
        }
    }
}
