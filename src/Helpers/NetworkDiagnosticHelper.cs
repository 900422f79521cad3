/*
 * Shows the network diagnostic window. If WindowManager already tracks one, it is reused;
 * otherwise a new one is created and registered. SetProperties is called in both cases before the
 * window is shown, so an open window is refreshed rather than shown unchanged.
 */
using RenveDex.Managers;
using RenveDex.ViewModels;

namespace RenveDex.Helpers
{
    public static class NetworkDiagnosticHelper
    {
        public static void ShowNetworkDiagnosticDialog()
        {
            NetworkDiagnosticViewModel vm;

            if (WindowManager.Instance.ActiveWindows.ContainsKey(typeof(NetworkDiagnosticViewModel)))
            {
                vm = (NetworkDiagnosticViewModel)WindowManager.Instance.ActiveWindows[typeof(NetworkDiagnosticViewModel)].DataContext;
                vm.SetProperties();
                // ShowWindow gets null here, since the tracked window already has its view model
                // as DataContext.
                WindowManager.Instance.ShowWindow(typeof(NetworkDiagnosticViewModel), null);
            }
            else //new window
            {
                vm = new NetworkDiagnosticViewModel();
                vm.SetProperties();
                WindowManager.Instance.CreateWindow(typeof(NetworkDiagnosticViewModel), vm);
                WindowManager.Instance.ShowWindow(typeof(NetworkDiagnosticViewModel), vm);
            }
        }
    }
}
