/*
 * Runs actions on the WPF application's dispatcher, synchronously with Invoke or queued with
 * BeginInvoke, behind a swappable singleton that SetMock replaces and ResetMock restores.
 * Overloads without a priority use Normal.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace RenveDex.Helpers {
    public class UIRunner : IUIRunner {
        private static IUIRunner _instance;

        /// <summary>
        /// Built on first access; after ResetMock the next access creates a fresh runner.
        /// </summary>
        public static IUIRunner Instance {
            get { if (_instance == null) {
                _instance = new UIRunner();
            }
            return _instance; }
        }

        public static void SetMock(IUIRunner mock) {
            _instance = mock;
        }

        public static void ResetMock() {
            _instance = null;
        }

        private UIRunner() {}

        public void Invoke(DispatcherPriority priority, TimeSpan timeout, Action method) {
            // When there is no current Application, the action is not run and no error is raised;
            // the same holds for every overload.
            if (Application.Current != null) {
                Application.Current.Dispatcher.Invoke(priority, timeout, method);
            }
        }

        public void Invoke(DispatcherPriority priority, Action method) {
            if (Application.Current != null) {
                Application.Current.Dispatcher.Invoke(priority, method);
            }
        }

        public void Invoke(Action method) {
            Invoke(DispatcherPriority.Normal, method);
        }

        public void BeginInvoke(DispatcherPriority priority, Action method) {
            if (Application.Current != null) {
                Application.Current.Dispatcher.BeginInvoke(priority, method);
            }
        }

        public void BeginInvoke(Action method) {
            BeginInvoke(DispatcherPriority.Normal, method);
        }
    }
}
