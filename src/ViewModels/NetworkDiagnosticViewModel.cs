/*
 * Runs a set of reachability tests and keeps their outcomes in an observable list that a
 * diagnostics window binds to. The window also has commands to stop the run, close the window or
 * send the outcomes to support. SetProperties starts a run: it sets the status text and the
 * Diagnosing flag, creates the ReachabilityManager on first use, and empties or creates the
 * results list. It then hands that same list to executeTests to fill. Stop and GenerateBody use
 * that manager and list, so SetProperties has to have run first.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Managers.Reachability;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    public class NetworkDiagnosticViewModel : BaseViewModel
    {
        private ObservableCollection<ReachabilityManager.Result> results;
        /// <summary>
        /// Created on the first SetProperties call and reused for later runs, so Stop reaches the
        /// run in progress.
        /// </summary>
        private ReachabilityManager rm;
        private string runningStatisticsText;
        private bool diagnosing = false;

        public NetworkDiagnosticViewModel()
        {
            this.ContactSupportCommand = new DelegateCommand(new Action(ContactSupport));
            this.StopCommand = new DelegateCommand(new Action(Stop));
        }

        public ICommand ContactSupportCommand { get; set; }
        public ICommand StopCommand { get; set; }

        public ICommand CloseCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    WindowManager.Instance.CloseWindow(typeof(NetworkDiagnosticViewModel));
                });
            }
        }

        public void ContactSupport()
        {
            ContactSupportHelper.Contact(Properties.Resources.NetworkDiagnosticViewModel_ContactSupport_Evmevo_Network_Diagnostics, GenerateBody());
        }
        public void Stop()
        {
            rm.interruptTests();
        }

        /// <summary>
        /// Builds a plain-text report: a resource header, a dashed separator, then one CRLF-ended
        /// line per result with its service name and success text. It reads the live Results list,
        /// so it holds whatever the tests have added so far.
        /// </summary>
        public string GenerateBody()
        {
            string builder = Properties.Resources.NetworkDiagnosticViewModel_GenerateBody_ + "--------------------\r\n";

            foreach(ReachabilityManager.Result result in Results)
            {
                builder += result.DisplayService + "\r\t" + result.isSuccessStr + "\r\n";
            }

            return builder;
        }

        public void SetProperties()
        {
            RunningStatisText = Properties.Resources.NetworkDiagnosticViewModel_SetProperties_Running_Diagnostics;
            Diagnosing = true;
            if (rm == null)
            {
                rm = new ReachabilityManager();
            }
            if (results == null)
            {
                results = new ObservableCollection<ReachabilityManager.Result>();
            }
            else
            {
                // Clearing keeps the same collection instance the view is bound to, since the
                // Results setter raises no change notification.
                results.Clear();
            }

            rm.executeTests(Results);
        }

        public ObservableCollection<ReachabilityManager.Result> Results
        {
            get
            {
                return results;
            }
            set
            {
                this.results = value;
            }
        }

        public string RunningStatisText
        {
            get
            {
                return runningStatisticsText;
            }
            set
            {
                runningStatisticsText = value;
                base.RaisePropertyChanged(() => RunningStatisText);
            }
        }

        public bool Diagnosing
        {
            get
            {
                return diagnosing;
            }
            set
            {
                SetValueAndRaiseEvent(ref this.diagnosing, value, () => Diagnosing);
            }
        }
    }
}
