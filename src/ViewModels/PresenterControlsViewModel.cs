/*
 * Backs the presenter's control window while the roster is sharing: it listens for remote-control
 * start and end events on the shared event manager and mirrors them in IsControlled. It also lets
 * the user stop sharing or end remote control. Stopping sharing happens either through the command
 * or by closing the window. In both cases it clears the roster's presenting flag and drops every
 * event registration this instance made, so IsControlled no longer changes afterwards.
 */
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using EventManager = RenveDex.Managers.EventManager;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace RenveDex.ViewModels
{
    class PresenterControlsViewModel : BaseViewModel
    {
        public RosterViewModel RosterVM { get; set; }
        private bool _isControlled = false;

        #region Constructor

        public PresenterControlsViewModel(RosterViewModel rosterVM)
        {
            RosterVM = rosterVM;
            EventManager.Instance.Register<RemoteControlStartEvent>(this, (arg) => IsControlled = true);
            EventManager.Instance.Register<RemoteControlEndEvent>(this, (arg) => IsControlled = false);
            
        }

        #endregion

        #region Commands

        public ICommand WindowClosing
        {
            get
            {
                return new DelegateCommandWithParam<CancelEventArgs>((CancelEventArgs e) => 
                {
                    // The close is cancelled and routed through StopSharing instead, so closing
                    // the window has the same effect as the stop command.
                    e.Cancel = true;
                    this.StopSharing();
                }, null);
            }
        }

        public bool IsControlled
        {
            get
            {
                return this._isControlled;
            }
            set
            {
                this.SetValueAndRaiseEvent(ref this._isControlled, value, () => this.IsControlled);
            }
        }

        public ICommand StopSharingCommand
        {
            // A new command object is built on every read, and CanExecute always returns true, so
            // it is never disabled.
            get { return new DelegateCommand(this.StopSharing, this.CanExecute); }
        }

        public ICommand StopSharingControlCommand
        {
            get { return new DelegateCommand(() => RosterVM.ScreenClient.RemoteControlEnd()); }
        }

        #endregion

        #region Command methods

        private void StopSharing()
        {
            RosterVM.IsPresenting = false;
            // Unregistering here removes both constructor handlers for this instance.
            EventManager.Instance.UnregisterAll(this);
        }

        private bool CanExecute()
        {
            return true;
        }

        #endregion
    }
}
