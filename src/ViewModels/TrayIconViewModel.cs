/*
 * Backs the system tray icon. The constructor registers handlers that turn OS idle and lock events
 * into presence changes on the user's device. The view model also exposes the tray menu commands:
 * show window, quit, sign out, help and about. Each command property builds a new DelegateCommand
 * on every read, and all of them can always execute. IsAnonymous decides whether "show" targets
 * the join or login windows instead of the main window.
 */
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Properties;
using System.Windows.Input;
using RenveDex.Events;

using RenveDex.Helpers;



namespace RenveDex.ViewModels
{
    public class TrayIconViewModel : BaseViewModel
    {

        /// <summary>
        /// Starts as the bundled resource icon. The setter raises a change even when the same icon
        /// is assigned.
        /// </summary>
        private System.Drawing.Icon icon = Resources.EvmevoIcon;
        public System.Drawing.Icon Icon 
        { 
            get
            {
                return icon;             
            }
            set
            {
                icon = value; 
                RaisePropertyChanged(() => Icon); 
            }
        }

        /// <summary>
        /// Fixed tooltip text with no setter.
        /// </summary>
        private string toolTip = "Evmevo";
        public string ToolTip
        {
            get
            {
                return toolTip;
            }
        }

        bool _isAnonymous = false;
        /// <summary>
        /// When true, the show command only brings forward an already-open join-by-PIN or login
        /// window.
        /// </summary>
        public bool IsAnonymous
        {
            get
            {
                return _isAnonymous;
            }
            set
            {
                SetValueAndRaiseEvent(ref _isAnonymous, value, () => this.IsAnonymous);
            }
        }

        public TrayIconViewModel()
        {
            // Both handlers are registered with this instance as the owner.
            EventManager.Instance.Register<SystemIdleEvent>(this, (arg) => HandleSystemIdleEvent(arg));
            EventManager.Instance.Register<SystemLockedEvent>(this, (arg) => HandleLockedEvent(arg));
        }

        /// <summary>
        /// A lock sets the device to locked and an unlock sets it to available. Nothing happens
        /// when no device is known.
        /// </summary>
        private void HandleLockedEvent(SystemLockedEvent arg)
        {
            LogManager.Instance.LogInfo("System was locked: " + arg.Locked.ToString());
            WindowsDevice device = UserManager.Instance.GetDevice();
            if (device != null)
            {
                if (arg.Locked)
                {
                    device.SetLocked();
                }
                else
                {
                    device.SetAvailable();
                }
            }
        }

        public ICommand ShowMainWindow
        {
            get { return new DelegateCommand(TriggerShowMainWindow, CanExecute); }
        }

        private void TriggerShowMainWindow()
        {
            LogManager.Instance.LogInfo("Firing ShowMainWindowEvent");
            if (IsAnonymous)
            {
                // The join-by-PIN window is preferred over the login window. If neither is already
                // open, nothing is shown, because only open windows are checked.
                if (WindowManager.Instance.ActiveWindows.ContainsKey(typeof(JoinByPinViewModel)))
                {
                    WindowManager.Instance.ShowWindow(typeof(JoinByPinViewModel));
                }
                else if (WindowManager.Instance.ActiveWindows.ContainsKey(typeof(LoginWindowViewModel)))
                {
                    WindowManager.Instance.ShowWindow(typeof(LoginWindowViewModel));
                }
            }
            else
            {
                EventManager.Instance.Send(new ShowMainWindowEvent());
            }
        }

        private void HandleSystemIdleEvent(SystemIdleEvent arg)
        {
            LogManager.Instance.LogInfo("SystemIdleEventHandled: " + arg.Idle.ToString());
            WindowsDevice device = UserManager.Instance.GetDevice();
            if (device != null) 
            {
                if (arg.Idle)
                {
                    // Idle passes on the idle duration in seconds. Leaving idle sets the device to
                    // available, just as an unlock does.
                    device.SetIdle(arg.Seconds);
                }
                else
                {
                    device.SetAvailable();
                }
            }
        }

        public ICommand QuitClicked
        {
            get { return new DelegateCommand(TriggerShutDownAppEvent, CanExecute); }
        }

        private bool CanExecute()
        {
            return true;
        }

        public ICommand Signout
        {
            get { return new DelegateCommand(TriggerLogoutAppEvent, CanExecute); }
        }

        private void TriggerLogoutAppEvent()
        {
            bool isConferenceRoomComputer = ConfigManager.AppSettings.IsConferenceRoomComputer;

            // Conference room computers need a password before signing out, so a modal prompt is
            // shown instead of logging out directly.
            if (isConferenceRoomComputer)
            {
                PasswordRequiredViewModel passwordRequiredViewModel = new PasswordRequiredViewModel(PasswordRequiredTypeEnum.SignOut);
                WindowManager.Instance.ShowModalWindow(typeof(PasswordRequiredViewModel), viewModel: passwordRequiredViewModel);
            }
            else
            {
                // The logout event is sent from the callback handed to TryLogout rather than
                // directly.
                LogoutHelper.TryLogout(() =>
                {
                    EventManager.Instance.Send(new LogoutAppEvent());
                });
            }
        }

        private void TriggerShutDownAppEvent()
        {
            LogManager.Instance.LogInfo("Firing ShutDownEvent");
            EventManager.Instance.Send(new ShutdownAppEvent());
        }

        public ICommand LaunchHelpCommand
        {
            get { return new DelegateCommand(LaunchHelpWindow, CanExecute); }
        }

        private void LaunchHelpWindow()
        {
            // Opens the configured help URL, passing the message to use if starting it fails.
            ProcessStartHelper.StartProcess(ConfigManager.AppSettings.HelpUrl, "Failed to launch evmevo help url...");
        }

        private void LaunchAboutWindow()
        {
            WindowManager.Instance.ShowModalWindow(typeof(AboutViewModel));
        }

        /// <summary>
        /// Gets the LaunchAboutCommand.
        /// </summary>
        public ICommand LaunchAboutCommand
        {
            get { return new DelegateCommand(LaunchAboutWindow, CanExecute); }
        }
    }
}
