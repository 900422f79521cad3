/*
 * Notification control for a new mention; only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using RenveDex.Events;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.ViewModels;

namespace RenveDex.Controls
{
	public partial class NewMentionNotification : UserControl
	{
		public NewMentionNotification ()
		{
            this.InitializeComponent();
		}
	}
}
