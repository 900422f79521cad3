/*
 * Drives the window shown for a call joined by PIN, reacting to events on the shared EventManager.
 * The constructor registers two handlers at once. A JoinedCallEvent refreshes a RosterViewModel,
 * creating it on first use, and shows this window with it. A LeaveCallByPinEvent logs out the
 * anonymous session, clears call state and cookies, closes all windows and drops the
 * registrations. NeedQuitAppAfterLeaveCall must be set before that event arrives, because it
 * decides whether the application shuts down or the login window comes back.
 */
using System.Windows.Input;

using RenveDex.Helpers;
using RenveDex.Managers;
using EventManager = RenveDex.Managers.EventManager;
using RenveDex.Events;
using System.Windows;

namespace RenveDex.ViewModels
{
    public class JoinByPinViewModel : BaseViewModel
    {
        #region Public Methods

        /// <summary>
        /// Read only when a LeaveCallByPinEvent is handled.
        /// </summary>
        public bool NeedQuitAppAfterLeaveCall { get; set; }
        public JoinByPinViewModel()
        {
            RegisterEvents();
        }

        public void RegisterEvents()
        {
            EventManager.Instance.Register<JoinedCallEvent>(this, (arg) =>
                                                               HandleJoinedCallEvent(arg));
            EventManager.Instance.Register<LeaveCallByPinEvent>(this, (arg) => HandleLeaveCall());
        }
        private void HandleLeaveCall()
        {
            // Both logout callbacks are empty, so the cleanup below goes on whether or not the
            // logout succeeds.
            UserManager.Instance.AnonymousLogout(() => { }, (err)=>{});
            JuggernautManager.Instance.Cleanup();
            RestRequestManager.Instance.ClearCookies();
            WindowManager.Instance.CloseAllWindows();
            // After this, later join or leave events no longer reach this instance.
            EventManager.Instance.UnregisterAll(this);
            if(NeedQuitAppAfterLeaveCall)
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.InvokeShutdown();
                    UIRunner.Instance.Invoke(() => Application.Current.Shutdown());
                }
            }
            else
            {
                WindowManager.Instance.ShowWindow(typeof(LoginWindowViewModel));
                // Once the login window is showing, the app exits as soon as the last window is
                // closed.
                UIRunner.Instance.Invoke(() => Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose);
            }
        }

        private void HandleJoinedCallEvent(JoinedCallEvent arg)
        {
            // The roster model is reused across joins, and only the first join creates it.
            if(RosterViewModel == null)
            {
                RosterViewModel = new RosterViewModel();
            }
            RosterViewModel.Refresh(arg.Meeting, arg.UseMyAudio);
            WindowManager.Instance.ShowWindow(GetType(), RosterViewModel);
        }

        public RosterViewModel RosterViewModel { get; set; }
        #endregion
        #region Protected Methods
        #endregion

        #region Commands / Actions

        public ICommand WindowDeactivatedCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Each time the window is deactivated, an ApplicationDeactivatedEvent is
                    // broadcast to any registered listener.
                    EventManager.Instance.Send<ApplicationDeactivatedEvent>(new ApplicationDeactivatedEvent());
                });
            }
        }
        #endregion
    }
}
