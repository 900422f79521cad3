using System;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using RenveDex.Events;

namespace RenveDex.Views
{
    /// <summary>
    /// Interaction logic for AppWindow.xaml
    /// </summary>
    public partial class AppWindow : MetroWindow
    {
        public AppWindow()
        {
            InitializeComponent();

            // a search shown in the Search Results tab: once its message list is on screen, AppWindowViewModel fills it
            // from the search and scrolls it to the top (RefreshSearchMessageEvent)
            Managers.EventManager.Instance.Register<IsSearchingEvent>(this, arg => Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new Action(() => Managers.EventManager.Instance.Send(new RefreshSearchMessageEvent()))));
        }
    }
}
