/*
 * Keeps at most one WPF window per view-model type, plus a separate set of notification windows,
 * and reacts to application events by opening, hiding and closing them. Register maps a view-model
 * type to its view type, ShowModalWindow and CreateWindow build the window on the UI thread the
 * first time that type is asked for and store it in activeWindows, and CloseWindow removes it and
 * tears it down. Notification windows are created anew on each request, tracked in a locked list,
 * and their setup callbacks run on fresh threads that marshal back through UIRunner. The private
 * constructor subscribes every handler to EventManager, so login, logout, calls, messages and
 * shutdown all flow through the singleton's shared state: the two dictionaries, the tray icon, the
 * hidden message window and the muted banner.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Windows.Interop;
using System.Windows.Threading;
using RenveDex.Controls;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers.Reachability;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Notifications;
using RenveDex.ViewModels;
using GalaSoft.MvvmLight.Messaging;
namespace RenveDex.Managers
{
    /// <summary>
    /// Singleton window broker; most public members touch the window dictionaries and then push the
    /// actual WPF work onto the UI thread through UIRunner, because WPF objects may only be touched
    /// on the thread that created them.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        /// <summary>
        /// Key is the view-model type, value is the Window type to build for it. Register fills it;
        /// ShowModalWindow and CreateWindow read it and log an error and do nothing when a
        /// view-model type was never registered.
        /// </summary>
        private ConcurrentDictionary<Type, Type> registeredWindows = new ConcurrentDictionary<Type, Type>();
        /// <summary>
        /// Holds the single live window per view-model type. Entries are added by GetOrAdd in
        /// ShowModalWindow and CreateWindow and removed by CloseWindow or when a modal dialog
        /// closes. The dictionary object itself is also used as a lock by the call-popup and dialog
        /// handlers.
        /// </summary>
        private ConcurrentDictionary<Type, Window> activeWindows = new ConcurrentDictionary<Type, Window>();
        /// <summary>
        /// Plain List shared between the UI thread, timer threads and callback threads, so every
        /// read and write goes through a lock on the list itself.
        /// </summary>
        private List<Window> activeNotificationWindows = new List<Window>();

        /// <summary>
        /// Stays null until the first CreateTaskBarIcon call; later calls reuse the same icon and
        /// only rebind its click commands.
        /// </summary>
        private Hardcodet.Wpf.TaskbarNotification.TaskbarIcon tbIcon;
        /// <summary>
        /// Built in the same branch as the first tray icon, so the broadcast hook is added once per
        /// tray icon creation.
        /// </summary>
        private HwndSource messageWindow;

        /// <summary>
        /// Reused across anonymous logins; on later logins its event registrations are dropped and
        /// added again instead of building a new instance.
        /// </summary>
        private JoinByPinViewModel joinByPinVM;

        /// <summary>
        /// Set only at the start of ShutdownApp and never cleared, so once true it stays true for
        /// the rest of the process.
        /// </summary>
        private bool isAppShuttingDown = false;
        public bool IsAppShuttingDown
        {
            get { return isAppShuttingDown; }
        }

        /// <summary>
        /// Returns the live concurrent dictionary typed as IDictionary, so callers see and can
        /// change the same map this class uses.
        /// </summary>
        public IDictionary<Type, Type> RegisteredWindows
        {
            get { return registeredWindows; }
        }

        /// <summary>
        /// Returns the live window map; GetProperOwnerWindow reads it through Instance, so a mock
        /// set through SetMock supplies the owner candidates.
        /// </summary>
        public IDictionary<Type, Window> ActiveWindows
        {
            get { return activeWindows; }
        }

        /// <summary>
        /// Private so the only instance comes from Instance or a mock; event subscription happens
        /// here, once per constructed manager.
        /// </summary>
        private WindowManager()
        {
            LogManager.Instance.LogInfo("Registering to Events");
            RegisterToEvents();
        }

        private static IWindowManager _instance;
        /// <summary>
        /// Lazily builds the manager on first read; any later read returns the same object until
        /// SetMock or ResetMock replaces it.
        /// </summary>
        public static IWindowManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WindowManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Replaces the singleton for tests; the manager built earlier is not unsubscribed from
        /// EventManager here.
        /// </summary>
        public static void SetMock(IWindowManager mock)
        {
            _instance = mock;
        }

        /// <summary>
        /// After this, the next read of Instance constructs a new manager, which registers to all
        /// events again.
        /// </summary>
        public static void ResetMock()
        {
            _instance = null;
        }

        public void Register(Type viewType, Type vmType)
        {
            // A second registration for the same view-model type overwrites the earlier view type
            // instead of failing.
            registeredWindows.AddOrUpdate(vmType, viewType, (key, oldValue) => viewType);
        }

        /// <summary>
        /// True only when a window exists for the type, has focus and is not minimized; with no
        /// window the answer is false without touching the UI thread. The result is read after
        /// Invoke, so it reflects the delegate's check once Invoke has run it.
        /// </summary>
        public bool GetIsWindowActiveForViewModel(Type viewModelType)
        {
            Window window;
            bool result = false;
            if (activeWindows.TryGetValue(viewModelType, out window))
            {
                UIRunner.Instance.Invoke(() =>
                {
                    result = window.IsActive && window.WindowState != WindowState.Minimized;
                });
            }
            return result;
        }

        /// <summary>
        /// Null arguments are ignored. The focus check and the action are queued with BeginInvoke,
        /// so both are evaluated when the UI thread gets to them, not at call time, and the action
        /// runs on the UI thread.
        /// </summary>
        public void ExecuteIfWindowIsActiveForViewModel(Type viewModelType, Action onSuccess)
        {
            if (viewModelType == null || onSuccess == null)
            {
                return;
            }
            Window window;
            if (activeWindows.TryGetValue(viewModelType, out window))
            {
                Action windowAction = () =>
                {
                    if (window.IsActive && window.WindowState != WindowState.Minimized)
                    {
                        onSuccess();
                    }
                };
                UIRunner.Instance.BeginInvoke(windowAction);
            }
        }

        /// <summary>
        /// Non-modal shortcut: forwards every argument to ShowModalWindow with isModal false, so
        /// the window is shown and activated and the call returns without waiting for it to close.
        /// </summary>
        public BaseViewModel ShowWindow(Type vmType, BaseViewModel viewModel = null, Type ownerType = null, double top = 0, HorizontalPosition pos = HorizontalPosition.Default, double right = 0, bool flagShowWindowInCaptures = true, bool flagIsValidShareWindow = true, bool needOwnerWindow = true)
        {
            return ShowModalWindow(vmType, false, viewModel, ownerType, top, pos, right, flagShowWindowInCaptures, flagIsValidShareWindow, needOwnerWindow);
        }

        /// <summary>
        /// Looks up the view type, then on the UI thread reuses or builds the window, makes it
        /// visible, restores it if minimized, sets the native flags and shows it. The position,
        /// owner and view-model arguments are used only when the window is created; a window that
        /// already exists keeps its own. The returned view model is the argument, replaced by the
        /// new window's DataContext only when the window is created here, so a second ShowWindow
        /// call with no view model for an open window returns null.
        /// </summary>
        public BaseViewModel ShowModalWindow(Type vmType, bool isModal = true, BaseViewModel viewModel = null, Type ownerType = null, double top = 0, HorizontalPosition pos = HorizontalPosition.Default, double right = 0, bool flagShowWindowInCaptures = true, bool flagIsValidShareWindow = true, bool needOwnerWindow = true)
        {
            Type viewType;
            if (!registeredWindows.TryGetValue(vmType, out viewType))
            {
                LogManager.Instance.LogError(string.Format("Could not find window for VM {0}", vmType));
                return null;
            }
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, delegate
            {
                // The factory runs only when no window exists for vmType; it runs inside the
                // UI-thread delegate so the new Window is created on the dispatcher thread.
                Window selectedWindow = activeWindows.GetOrAdd(vmType, key =>
                {
                    // Create the Window
                    Window window = Activator.CreateInstance(viewType) as Window;
                    window.Owner = GetProperOwnerWindow(ownerType, needOwnerWindow);
                    int systemAreaTop = 0;
                    // Default leaves Left as the view sets it and places Top at the raw top
                    // offset. Center example: work area X 0, width 1920, window width 400 gives
                    // Left 760. Right example with right 20: 0 + (1920 - 400) - 20 = 1500.
                    if (pos != HorizontalPosition.Default)
                    {
                        if (pos == HorizontalPosition.Center)
                        {
                            window.Left = SystemParameters.WorkArea.X + (SystemParameters.WorkArea.Width - window.Width) / 2;
                        }
                        else if (pos == HorizontalPosition.Right)
                        {
                            window.Left = (SystemParameters.WorkArea.X + (SystemParameters.WorkArea.Width - window.Width) - right);
                        }
                        // The work-area top is added only for the Center and Right cases; with a
                        // work-area top of 40 and top 10, Top becomes 50, while Default gives 10.
                        // The int cast drops any fractional part.
                        systemAreaTop = (int)SystemParameters.WorkArea.Top;
                    }

                    window.Top = systemAreaTop + top;

                    // Create the ViewModel
                    if (viewModel != null)
                    {
                        // An explicit view model wins; otherwise a DataContext set by the view
                        // itself is kept, and only an empty one gets a new instance of vmType.
                        window.DataContext = viewModel;
                    }
                    else if ((window.DataContext == null))
                    {
                        try
                        {
                            // Activator needs a parameterless constructor; without one it throws
                            // MissingMethodException, which is logged and the window is shown with
                            // no view model.
                            window.DataContext = Activator.CreateInstance(vmType);
                        }
                        catch (MissingMethodException e)
                        {
                            LogManager.Instance.LogWarning("Creating a viewmodel instance failed. " + e.Message);
                        }
                    }
                    // Writes the captured viewModel so the method returns the new window's view
                    // model; a DataContext that is not a BaseViewModel gives null.
                    viewModel = window.DataContext as BaseViewModel;
                    return window;
                });

                try
                {
                    if (selectedWindow != null)
                    {
                        // Visibility and ShowInTaskbar are set explicitly because CreateWindow may
                        // have left an existing window collapsed and hidden from the taskbar.
                        selectedWindow.Visibility = Visibility.Visible;
                        if (selectedWindow.WindowState == WindowState.Minimized)
                        {
                            // Win32 SW_RESTORE is used for minimized windows so the window returns
                            // to its previous size before being shown.
                            NativeHelper.ShowWindow(new WindowInteropHelper(selectedWindow).Handle, NativeHelper.SW_RESTORE);
                        }

                        // Both native flags are applied on every show, including for windows that
                        // already existed.
                        if (flagShowWindowInCaptures)
                        {
                            NativeHelper.SetShowWindowInCapturesFlag(selectedWindow);
                        }

                        if (flagIsValidShareWindow)
                        {
                            NativeHelper.SetIsValidShareWindowFlag(selectedWindow);
                        }

                        selectedWindow.ShowInTaskbar = true;

                        // A non-modal window stays in activeWindows after being shown and is
                        // removed only by CloseWindow.
                        if (!isModal)
                        {
                            selectedWindow.Show();
                            selectedWindow.Activate();
                        }
                        else
                        {
                            // ShowDialog blocks until the dialog closes; then the view model is
                            // disposed if it supports it, the owner link is cleared and the entry
                            // removed, so the next call builds a fresh window and view model.
                            selectedWindow.ShowDialog();
                            var disposable = viewModel as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                            selectedWindow.Owner = null;
                            activeWindows.TryRemove(vmType, out selectedWindow);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    LogManager.Instance.LogError(string.Format("InvalidOperationException setting visibility or calling {0} for {1}", isModal ? "ShowDialog()" : "Show()", vmType));
                }
                catch (NullReferenceException)
                {
                    LogManager.Instance.LogError(string.Format("NullReferenceException when displaying the Window - Is Modal :  {0} - VM: {1}", isModal, vmType));
                }
            });

            return viewModel;
        }

        /// <summary>
        /// Builds and stores the window without showing it: no owner, no placement, no native
        /// flags. Failure to build the view model is not caught here.
        /// </summary>
        public void CreateWindow(Type vmType, BaseViewModel viewModel = null)
        {
            Type viewType;
            if (!registeredWindows.TryGetValue(vmType, out viewType))
            {
                LogManager.Instance.LogError(string.Format("Could not find window for VM {0}", vmType));
                return;
            }
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, delegate
            {
                Window selectedWindow = activeWindows.GetOrAdd(vmType, key =>
                {
                    // Create the Window
                    Window window = Activator.CreateInstance(viewType) as Window;

                    // Create the ViewModel
                    if (viewModel != null)
                    {
                        window.DataContext = viewModel;
                    }
                    else if ((window.DataContext == null))
                    {
                        window.DataContext = Activator.CreateInstance(vmType);
                    }
                    return window;
                });

                // Only a window that has already been loaded is collapsed and removed from the
                // taskbar; a freshly created window is simply left unshown in activeWindows for a
                // later ShowWindow.
                if (selectedWindow.IsLoaded)
                {
                    selectedWindow.Visibility = Visibility.Collapsed;
                    selectedWindow.ShowInTaskbar = false;
                    selectedWindow.Activate();
                }
            });
        }

        /// <summary>
        /// Each call builds a new window of windowType, which is not stored in activeWindows. When
        /// action is given the window is added to the notification list and action runs on a new
        /// thread, so it must marshal back to the UI thread itself, as every caller here does. Then
        /// the owner, centering and show mode are set.
        /// </summary>
        public void ShowNotificationWindow(Type windowType, Action<Window> action, Action<string> err, int timeout = 0, bool modal = false, Type parentVMType = null)
        {
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                // Create the new notification dialog and show it.
                Window window = Activator.CreateInstance(windowType) as Window;
                // An `as` cast gives null when the type is not a Window; err then receives a
                // message and nothing is shown.
                if (window == null)
                {
                    if (err != null)
                    {
                        err("Could not create notification window of type" + windowType.ToString());
                    }
                }
                else
                {
                    if (action != null)
                    {
                        // The window is listed before the callback thread starts, so
                        // FindNotificationWindow can see it even while the callback is still
                        // filling it in.
                        lock (activeNotificationWindows)
                        {
                            activeNotificationWindows.Add(window);
                        }
                        Thread thread = new Thread(() =>
                        {
                            action(window);
                        });
                        thread.Start();
                    }

                    // 0 skips the timer; any other value is the due time in milliseconds.
                    // System.Threading.Timer treats -1 as infinite, so the -1 that the popups in
                    // this class pass never closes them by timer.
                    if (timeout != 0)
                    {
                        // The variable is declared null first so the callback can capture it and
                        // dispose the timer it belongs to; the callback runs on a thread-pool
                        // thread and CloseNotificationWindow marshals to the UI thread.
                        System.Threading.Timer timer = null;
                        timer = new System.Threading.Timer((obj) =>
                        {
                            CloseNotificationWindow(obj as Window, null);
                            // It is important we dispose of the timer here so we don't leak the memory of this closure.
                            timer.Dispose();
                        }, window, timeout, System.Threading.Timeout.Infinite);
                    }

                    // Find a proper owner window
                    window.Owner = GetProperOwnerWindow(parentVMType);

                    // Either show it center to the main window, or show it in the center of the screen.
                    if (window.Owner == null)
                    {
                        // CenterOwner needs an owner, so with no suitable owner the window is
                        // centered on the screen instead.
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }
                    else
                    {
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }

                    // A modal notification blocks this UI-thread delegate until it closes, so the
                    // taskbar flash below happens only afterwards.
                    if (modal)
                    {
                        window.ShowDialog();
                    }
                    else
                    {
                        window.Show();
                    }
                    // Flashes three times, or until the app comes to the foreground when the blink
                    // setting is on.
                    FlashTaskbar(window, 3);
                }
            });
        }

        /// <summary>
        /// Returns the first listed window matching pred, or null; the lock keeps the search
        /// consistent with adds and removes on other threads.
        /// </summary>
        public Window FindNotificationWindow(Predicate<Window> pred)
        {
            lock (activeNotificationWindows)
            {
                return activeNotificationWindows.Find(pred);
            }
        }

        /// <summary>
        /// A null window is ignored. Close exceptions are swallowed, and the window is taken off
        /// the list and success is reported as true in every case, on a new thread.
        /// </summary>
        public void CloseNotificationWindow(Window window, Action<bool> success = null)
        {
            if (window != null)
            {
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    try
                    {
                        window.Close();
                    }
                    catch (InvalidOperationException) { }
                    lock (activeNotificationWindows)
                    {
                        activeNotificationWindows.Remove(window);
                    }
                    if (success != null)
                    {
                        Thread thread = new Thread(() =>
                        {
                            success(true);
                        });
                        thread.Start();
                    }
                });
            }
        }

        /// <summary>
        /// Closes a balloon shown through the tray icon, such as one returned by
        /// LaunchNotification.
        /// </summary>
        public void CloseNotification(Popup popup)
        {
            tbIcon.CloseBalloon(popup);
            return;
        }

        /// <summary>
        /// Hides without removing the entry, so a later ShowWindow for the same type brings back
        /// the same window and view model.
        /// </summary>
        public void HideWindow(Type vmType)
        {
            Window window;
            if (activeWindows.TryGetValue(vmType, out window))
            {
                LogManager.Instance.LogInfo(string.Format("Hiding View {0}", window.GetType().Name));
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => window.Hide());
            }
        }

        /// <summary>
        /// Keeps the entry; ShowModalWindow restores a minimized window through SW_RESTORE when it
        /// is shown again.
        /// </summary>
        public void MinimizeWindow(Type vmType)
        {
            Window window;
            if (activeWindows.TryGetValue(vmType, out window))
            {
                LogManager.Instance.LogInfo(string.Format("Minimizing View {0}", window.GetType().Name));
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => window.WindowState = WindowState.Minimized);
            }
        }

        /// <summary>
        /// The entry is removed before any UI work, so when two callers close the same type only
        /// the one whose TryRemove succeeds tears the window down.
        /// </summary>
        public void CloseWindow(Type vmType)
        {
            Window window;
            if (activeWindows.TryRemove(vmType, out window))
            {
                // Invoke on the main thread
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    // Clean up code goes here.
                    LogManager.Instance.LogInfo(string.Format("Closing View {0}", window.GetType().Name));

                    if (window != null)
                    {
                        try
                        {
                            // With the Behaviors we bind to the Window, some memory doesn't get released.
                            Interaction.GetBehaviors(window).Clear();
                            Interaction.GetTriggers(window).Clear();

                            // Each owned window is closed with it: the custom dialog type is
                            // closed directly, and any owned window is also closed through
                            // CloseWindow keyed by its DataContext type when it has one (which
                            // only acts if that type is in activeWindows) or through Close
                            // otherwise.
                            foreach (Window wndw in window.OwnedWindows)
                            {
                                var ownedCustomDialog = wndw as EvmevoCustomDialog;
                                if (ownedCustomDialog != null)
                                {
                                    ownedCustomDialog.Close();
                                }
                                var ownedWindow = wndw as Window;
                                if (ownedWindow != null)
                                {
                                    // clean up window if found
                                    if (ownedWindow.DataContext != null)
                                    {
                                        CloseWindow(ownedWindow.DataContext.GetType());
                                    }
                                    else
                                    {
                                        ownedWindow.Close();
                                    }
                                }
                            }
                            // WPF also closes any remaining owned windows when their owner closes.
                            window.Close();
                        }
                        catch (InvalidOperationException) { }

                        // Teardown continues after a swallowed close exception: events are
                        // unregistered, the view model is disposed if it can be, and DataContext
                        // is cleared so bindings no longer reference it.
                        var viewModel = window.DataContext as BaseViewModel;
                        if (viewModel != null)
                        {
                            viewModel.UnregisterEvents();  // Need to call this as we are bound by a weak reference (so Garbage Collection works)
                        }
                        if (window.DataContext is IDisposable)
                        {
                            IDisposable disposableViewModel = (IDisposable)window.DataContext;
                            disposableViewModel.Dispose();
                        }
                        window.DataContext = null;
                    }
                });
            }
        }

        /// <summary>
        /// Picks an owner in order: the window for ownerType, then the first visible topmost active
        /// window, then the first visible one. Which window is first depends on the dictionary's
        /// enumeration order. needOwnerWindow false returns null at once.
        /// </summary>
        public Window GetProperOwnerWindow(Type ownerType, bool needOwnerWindow = true)
        {
            if (!needOwnerWindow)
            {
                return null;
            }

            Window wndw = null;
            if (ownerType != null)
            {
                Instance.ActiveWindows.TryGetValue(ownerType, out wndw);
            }

            // If a type if specified or if that one's not active, get one from the active Windows
            if (wndw == null)
            {
                wndw = Instance.ActiveWindows.Values.FirstOrDefault(win => win.Topmost && win.IsVisible);
            }

            // Topmost windows are usually minimized or invisible, but we want to prioritize logged-in windows, so gets to it
            if (wndw == null)
            {
                wndw = Instance.ActiveWindows.Values.FirstOrDefault(win => win.IsVisible);
            }

            // QA-234: Window Manager API exception at IWindowManager.GetProperOwnerWindow
            if (wndw != null)
            {
                // EnsureHandle creates the native handle if needed; a zero handle drops the
                // candidate, while an exception is only logged and the candidate is still
                // returned.
                try
                {
                    var hwnd = new WindowInteropHelper(wndw).EnsureHandle();
                    if (hwnd == IntPtr.Zero)
                    {
                        wndw = null;
                    }
                }
                catch (InvalidOperationException)
                {
                    LogManager.Instance.LogError("InvalidOperationException calling EnsureHandle() after a Window has closed.");
                }
            }
            return wndw;
        }

        /// <summary>
        /// Works on a reversed copy of the keys taken up front, because CloseWindow removes
        /// entries, including those of owned windows closed recursively; keys already removed that
        /// way are skipped since their TryRemove fails.
        /// </summary>
        public void CloseAllWindows()
        {
            Type[] activeTypes = new Type[activeWindows.Count];
            activeTypes = activeWindows.Keys.Reverse().ToArray();
            foreach (var vmType in activeTypes)
            {
                CloseWindow(vmType);
            }
        }


        /// <summary>
        /// Called once per manager from the constructor; each event type gets one handler, most of
        /// them forwarding to a private method below.
        /// </summary>
        private void RegisterToEvents()
        {
            EventManager.Instance.Register<LoginCompletedEvent>(this, (arg) => HandleLoginCompletedEvent(arg));
            EventManager.Instance.Register<AnonymousLoginEvent>(this, (arg) => HandleAnonymousLogin(arg));
            EventManager.Instance.Register<IncomingCallEvent>(this, (arg) => HandleIncomingCallEvent(arg));
            EventManager.Instance.Register<AnswerCallEvent>(this, (arg) => HandleAnswerCallEvent(arg));
            EventManager.Instance.Register<OutgoingCallEvent>(this, (arg) => HandleOutgoingCallEvent(arg));
            EventManager.Instance.Register<IncomingTextEvent>(this, (arg) => HandleIncomingTextEvent(arg));
            EventManager.Instance.Register<IncomingMentionEvent>(this, (arg) => HandleIncomingMentionEvent(arg));
            EventManager.Instance.Register<ShutdownAppEvent>(this, (arg) => HandleShutdown());
            EventManager.Instance.Register<ShowMainWindowEvent>(this, (arg) =>
            {
                // Always shows the signed-in main window, unlike the tray click, which chooses by
                // anonymity.
                ShowWindow(typeof(AppWindowViewModel));
            });
            EventManager.Instance.Register<LogoutAppEvent>(this, (arg) => HandleLogoutEvent(arg));
            EventManager.Instance.Register<DialogMessage>(this, (arg) => HandleDialogEvent(arg));
            EventManager.Instance.Register<DeclinedCallEvent>(this, (arg) =>
            {
                // Meeting.Call is passed as object and cast back to Call in SendDeclineToServer,
                // so it must be a Call.
                SendDeclineToServer(arg.Meeting.Call);
            });
            EventManager.Instance.Register<RunningLateEvent>(this, (arg) =>
              {
                  SendRunningLateToServer(arg.RunningLateSeconds, arg.Meeting.Call);
              });
            EventManager.Instance.Register<ReachabilityCompletedEvent>(this,
                (arg) => HandleReachabilityCompletedEvent(arg));

            EventManager.Instance.Register<AppDataReceivedEvent>(this, (arg) => HandleAppDataReceivedEvent(arg));

            EventManager.Instance.Register<UnreadCountEvent>(this, (arg) => HandleUnreadCountEvent(arg.TotalUnreadCount));
            EventManager.Instance.Register<ForceShudownEvent>(this, (arg) => HandleForceShutdown());
            EventManager.Instance.Register<ProxyAuthErrorEvent>(this, (arg) => HandleProxyAuthError());
        }

        /// <summary>
        /// Modal, so the thread that sent the event waits until the proxy settings window closes.
        /// </summary>
        private void HandleProxyAuthError()
        {
            ShowModalWindow(typeof(ProxySettingsViewModel), true);
        }

        /// <summary>
        /// Only logs; the event carries nothing this class acts on.
        /// </summary>
        private void HandleAppDataReceivedEvent(AppDataReceivedEvent arg)
        {
            LogManager.Instance.LogInfo("Received App Data event. Doing nothing now.");
        }

        /// <summary>
        /// Keeps testing the push connection until it succeeds; on each failure it sets explicit
        /// shutdown so closing windows does not end the app, and shows Retry (0) and Use Browser
        /// (1). Index 0 leaves ignore false and the loop tests again; -1 stops; 1 opens the
        /// meeting's web URL, requests a forced shutdown and stops.
        /// </summary>
        void HandleAnonymousLogin(AnonymousLoginEvent arg)
        {
            bool ignore = false;
            while (!ignore)
            {
                if (Reachability.ReachabilityManager.Instance.executeTestJuggPush())
                {
                    break;
                }
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                });
                DialogHelper.Instance.ShowDialogEx(
                    null,
                    Properties.Resources.WindowManager_HandleAnonymousLogin_Unable_to_Connect,
                    String.Format(Properties.Resources.WindowManager_HandleAnonymousLogin_Unable_to_Connect_to_Push_Server),
                    String.Format(Properties.Resources.WindowManager_HandleAnonymousLogin_Evmevo_was_not_able_to_connect_to_the_Push_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_try_connecting_again_or_join_the_meeting_using_your_Web_browser_),
                    new String[] { Properties.Resources.WindowManager_HandleAnonymousLogin_Retry, Properties.Resources.WindowManager_HandleAnonymousLogin_Use_Browser },
                    System.Drawing.SystemIcons.Error,
                    (index) =>
                    {
                        if (index == -1)
                        {
                            ignore = true;
                            return;
                        }
                        if (index == 1)
                        {
                            Helpers.ProcessStartHelper.StartProcess(arg.AnonymousSession.Meeting.ScreenShareURL, "Error load browser...");
                            EventManager.Instance.Send<ForceShudownEvent>(new ForceShudownEvent());
                            ignore = true;
                        }
                    },
                    null,
                    0
                );
            }
            // Any stop path returns before the tray icon or call popup is set up.
            if (ignore)
            {
                return;
            }
            // The first anonymous login creates the view model; later ones re-register its events
            // on the same instance.
            if (joinByPinVM == null)
            {
                joinByPinVM = new JoinByPinViewModel();
            }
            else
            {
                joinByPinVM.UnregisterEvents();
                joinByPinVM.RegisterEvents();
            }
            joinByPinVM.NeedQuitAppAfterLeaveCall = arg.NeedQuitAppAfterLeaveCall;
            // Tray icon in anonymous mode, so a click opens the login or join window; explicit
            // shutdown mode lets the login window close without ending the app, and the answer
            // popup for the anonymous meeting follows.
            CreateTaskBarIcon();
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            });
            CloseWindow(typeof(LoginWindowViewModel));
            CreateAnswerCallPopup(new AnswerCallEvent()
                {
                    Meeting = UserManager.Instance.GetAnonymousSession().Meeting,
                    Title = Properties.Resources.WindowManager_HandleAnonymousLogin_Meeting
                }
            );
        }

        /// <summary>
        /// Ignores mentions with no room or that are not noisy, and anything when the main window
        /// is absent. A notification is needed when the main window is unfocused or minimized, or
        /// focused but showing a different room; the sound plays only when unfocused or minimized.
        /// </summary>
        private void HandleIncomingMentionEvent(IncomingMentionEvent arg)
        {
            if (arg.ReceivedMention == null
                || arg.ReceivedMention.ChatRoom == null
                || !arg.ReceivedMention.IsNoisy)
            {
                return;
            }
            bool needShowNotification = false;
            ChatRoomMention mention = arg.ReceivedMention;
            bool isActive = false;
            Window appWindow;
            if (activeWindows.TryGetValue(typeof(AppWindowViewModel), out appWindow))
            {
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    var viewModel = (AppWindowViewModel)appWindow.DataContext;
                    isActive = appWindow.IsActive && appWindow.WindowState != WindowState.Minimized;
                    // Example: main window focused on room A, mention in room B, so notify;
                    // focused on room A and mention in room A, so no notification; main window
                    // minimized, so always notify.
                    needShowNotification = isActive
                                           ? viewModel.CurrentRoomViewModel == null ||
                                             !mention.ChatRoom.Equals(viewModel.CurrentRoomViewModel.ChatRoom)
                                           : true;
                    if (needShowNotification)
                    {
                        viewModel.AddViewModelForRoom(arg.ReceivedMention.ChatRoom, true);
                    }
                    if (!isActive)
                    {
                        AudioManager.Instance.Play(Audio.NewMessage);
                    }
                });
                if (needShowNotification)
                {
                    // Queued with BeginInvoke so the balloon is launched after the current UI work
                    // instead of inside the Invoke above.
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        LaunchNewMentionNotification(arg);
                    });
                }
            }
        }
        /// <summary>
        /// Uses a fixed 300-second delay.
        /// </summary>
        private void SendRunningLateToServerFromXaml(object obj)
        {
            SendRunningLateToServer(300, obj);
        }

        private void SendRunningLateToServer(int runningLateSeconds, object obj)
        {
            // obj must be a Call; any other type makes the cast throw.
            Call call = (Call)obj;
            call.SendRunningLate(runningLateSeconds);
        }

        private void SendDeclineToServer(object obj)
        {
            Call call = (Call)obj;
            call.SendDeclineToServer();
        }

        /// <summary>
        /// Shows a standard WPF message box on the UI thread and hands the chosen button to the
        /// message's callback.
        /// </summary>
        private void HandleDialogEvent(DialogMessage msg)
        {
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                MessageBoxResult result = MessageBox.Show(msg.Content, msg.Caption, msg.Button);
                msg.ProcessCallback(result);
            });
        }

        /// <summary>
        /// The first call builds the tray icon, its view model, tooltip, context menu and the
        /// hidden broadcast window; later calls only rebind the click commands, show the icon and
        /// update the view model's anonymous flag. isAnonymous is bound as the click parameter, so
        /// logins pass false to make clicks open the main window.
        /// </summary>
        public void CreateTaskBarIcon(bool isAnonymous = true)
        {
            if (tbIcon != null)
            {
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    tbIcon.LeftClickCommand = new DelegateCommandWithParam<bool>(OnClickTaskBarIcon);
                    tbIcon.LeftClickCommandParameter = isAnonymous;

                    tbIcon.DoubleClickCommand = new DelegateCommandWithParam<bool>(OnClickTaskBarIcon);
                    tbIcon.DoubleClickCommandParameter = isAnonymous;

                    tbIcon.Visibility = Visibility.Visible;

                    TrayIconViewModel vm = tbIcon.DataContext as TrayIconViewModel;
                    if (vm != null)
                    {
                        vm.IsAnonymous = isAnonymous;
                    }
                });
            }
            else
            {
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    TrayIconViewModel trayIconViewModel = new TrayIconViewModel();
                    trayIconViewModel.IsAnonymous = isAnonymous;

                    tbIcon = new Hardcodet.Wpf.TaskbarNotification.TaskbarIcon();

                    tbIcon.LeftClickCommand = new DelegateCommandWithParam<bool>(OnClickTaskBarIcon);
                    tbIcon.LeftClickCommandParameter = isAnonymous;

                    tbIcon.DoubleClickCommand = new DelegateCommandWithParam<bool>(OnClickTaskBarIcon);
                    tbIcon.DoubleClickCommandParameter = isAnonymous;

                    tbIcon.Icon = Properties.Resources.EvmevoIcon;

                    tbIcon.DataContext = trayIconViewModel;
                    // Staging and Integration builds add the environment name to the tooltip;
                    // others use the plain text.
                    if (ConfigManager.GetEnvironment() == ConfigManager.Environment.Staging || ConfigManager.GetEnvironment() == ConfigManager.Environment.Integration)
                    {
                        tbIcon.ToolTipText = Properties.Resources.WindowManager_CreateTaskBarIcon_Evmevo_ + ConfigManager.GetEnvironment().ToString();
                    }
                    else
                    {
                        tbIcon.ToolTipText = Properties.Resources.WindowManager_CreateTaskBarIcon_Evmevo_nospace;
                    }
                    // The context menu comes from the application resource dictionary; the direct
                    // casts throw if those keys are missing or hold other types.
                    tbIcon.ContextMenu = (ContextMenu)((ResourceDictionary)Application.Current.Resources["ContextMenuResource"])["contextmenu"];

                    // A hidden top-level window receives what /Q, /So and a second instance broadcast
                    messageWindow = new HwndSource(new HwndSourceParameters("EvmevoMessageWindow") { WindowStyle = 0 });
                    // Broadcast messages reaching the hidden window are routed to
                    // HandleBroadcastMessage.
                    messageWindow.AddHook(HandleBroadcastMessage);
                });
            }
        }

        /// <summary>
        /// Maps four registered window messages to actions: show the main window (as anonymous when
        /// there is no session), run the main view model's logout command, request a normal
        /// shutdown, or force one. It returns zero and leaves handled false for every message.
        /// </summary>
        private IntPtr HandleBroadcastMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NativeHelper.WM_SHOWMAINWINDOW)
            {
                OnClickTaskBarIcon(UserManager.Instance.Session == null);
            }
            else if (msg == NativeHelper.WM_SIGN_OUT)
            {
                AppWindowViewModel mainVM = GetAppWindowViewModel();
                if (mainVM != null)
                {
                    mainVM.LogoutCommand.Execute(null);
                }
            }
            else if (msg == NativeHelper.WM_QUIT_EVMEVO)
            {
                EventManager.Instance.Send(new ShutdownAppEvent());
            }
            else if (msg == NativeHelper.WM_QUIT_EVMEVO_FORCE)
            {
                HandleForceShutdown();
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Queued on the UI thread. Anonymous mode shows the login window if one exists, else the
        /// join-by-PIN window; signed-in mode shows the main window.
        /// </summary>
        private void OnClickTaskBarIcon(bool isAnonymous)
        {
            LogManager.Instance.LogInfo("Window Manager: Firing ShowMainWindowEvent");
            UIRunner.Instance.BeginInvoke(() =>
            {
                if (isAnonymous)
                {
                    if (ActiveWindows.ContainsKey(typeof(LoginWindowViewModel)))
                    {
                        ShowWindow(typeof(LoginWindowViewModel));
                    }
                    else
                    {
                        ShowWindow(typeof(JoinByPinViewModel));
                    }
                }
                else
                {
                    ShowWindow(typeof(AppWindowViewModel));
                }
            });
        }
        /// <summary>
        /// Every pushed message goes to TextConversationManager first. For new noisy messages the
        /// conversation list is refreshed, and for messages from others a notification follows: an
        /// unfocused or minimized main window gets a balloon and a sound; a focused one gets a
        /// balloon only when the message is not for the open conversation.
        /// </summary>
        void HandleIncomingTextEvent(IncomingTextEvent arg)
        {
            TextConversationManager.Instance.HandlePush(arg.ReceivedMessage);
            if (arg.IsNew && arg.ReceivedMessage.IsNoisy)
            {
                EventManager.Instance.Send<RefreshConversationListEvent>(new RefreshConversationListEvent()
                {
                    Conversation = arg.ReceivedMessage.TextConversation
                });

                if (!arg.ReceivedMessage.IsOwnMessage)
                {
                    Window appWindow;
                    if (this.activeWindows.TryGetValue(typeof(AppWindowViewModel), out appWindow))
                    {
                        bool isActive = false;
                        UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                        {
                            isActive = appWindow.IsActive && appWindow.WindowState != WindowState.Minimized;
                        });
                        if (!isActive)
                        {
                            LaunchNewTextNotification(arg);
                            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                            {
                                AudioManager.Instance.Play(Audio.NewMessage);
                            });
                           
                        }
                        else
                        {
                            AppWindowViewModel viewModel = null;
                            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                            {
                                viewModel = (AppWindowViewModel)appWindow.DataContext;
                            });
                            // A balloon needs both checks to pass: example, current conversation X
                            // and current favorite Y, so a message in Z notifies, while one in X
                            // or Y does not.
                            if (
                                viewModel.CurrentConversationViewModel == null ||
                                (!arg.ReceivedMessage.TextConversation.Equals(viewModel.CurrentConversationViewModel.Conversation))
                                )
                            {
                                if (
                                    viewModel.CurrentFavoriteConversationViewModel == null ||
                                    (!arg.ReceivedMessage.TextConversation.Equals(viewModel.CurrentFavoriteConversationViewModel.Conversation))
                                )
                                {
                                    LaunchNewTextNotification(arg);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends any current call first. Group or scheduled meetings either join straight away with
        /// mic and speakers, when that setting is on, or go through the answer dialog; one-to-one
        /// calls get the outgoing-call popup.
        /// </summary>
        void HandleOutgoingCallEvent(OutgoingCallEvent arg)
        {
            EventManager.Instance.Send<EndCallEvent>(new EndCallEvent());
            if (arg.Meeting.IsMultipersonOrScheduled)
            {
                if (ConfigManager.AppSettings.AlwaysUseMicAndSpeakers)
                {
                    EventManager.Instance.Send<JoinedCallEvent>(new JoinedCallEvent()
                       {
                           Meeting = arg.Meeting,
                           Answered = true,
                       });
                    EventManager.Instance.Send(new RefreshCallButtonStatusEvent() { IsEnabled = true });
                }
                else
                {
                    // Show answering dialog
                    EventManager.Instance.Send<AnswerCallEvent>(new AnswerCallEvent()
                        {
                            Meeting = arg.Meeting,
                            Title = arg.Meeting.IsAdhocMeeting ? Properties.Resources.WindowManager_HandleOutgoingCallEvent_Group_Call : Properties.Resources.WindowManager_HandleAnonymousLogin_Meeting
                        }
                    );
                }
            }
            else
            {
                UIRunner.Instance.BeginInvoke(DispatcherPriority.Normal, () =>
                {
                    CreateOutgoingCallPopup(arg);
                });
            }
            return;
        }
        
        /// <summary>
        /// Logs statistics, then logs out. On success a deferred required upgrade takes over;
        /// otherwise the session is cleaned up and the login window shown. Failures go to
        /// HandleLoggoutError.
        /// </summary>
        void HandleLogoutEvent(LogoutAppEvent arg)
        {
            JuggernautManager.Instance.DebugPrintStats();
            UserManager.Instance.Logout(() =>
                {
                    AppWindowViewModel mainVM = GetAppWindowViewModel();
                    if (mainVM != null && mainVM.IsUpgradeDefered && EvmevoUpgradeManager.Instance.CheckIsUpdateRequired())
                    {
                        mainVM.DoUpgrade(true, true);
                    }
                    else
                    {
                        CleanupAfterLogout();
                        ShowWindow(typeof(LoginWindowViewModel));
                    }
                },
                (err) => HandleLoggoutError(err)
            );
        }

        /// <summary>
        /// Order matters: release system resources, stop reachability tests, forget notification
        /// windows, close all managed windows, then on the UI thread close tray balloons and,
        /// unless the process is already exiting, return to OnLastWindowClose. Closing windows
        /// under explicit shutdown mode keeps the app alive until the login window takes over.
        /// </summary>
        private void CleanupAfterLogout()
        {
            SystemHelper.Instance.Release();

            ReachabilityManager.Instance.interruptTests();
            lock (activeNotificationWindows)
            {
                activeNotificationWindows.Clear();
            }
            CloseAllWindows();

            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                EventManager.Instance.Send(new CloseAllTrayNotificationsEvent());
                if (!Environment.HasShutdownStarted)
                {
                    Application.Current.ShutdownMode = ShutdownMode.OnLastWindowClose;
                }
            });
            OnboardingTasksManager.Instance.Reset();
            SystemHelper.Instance.ClearJumpList();
            // The tray icon goes back to anonymous mode so a click opens login instead of the main
            // window.
            CreateTaskBarIcon();
            ConfigManager.AppSettings.CustomDialIn = string.Empty;
        }

        /// <summary>
        /// Skips any confirmation or password and shuts down at once.
        /// </summary>
        private void HandleForceShutdown()
        {
            ShutdownApp();
        }

        /// <summary>
        /// Conference-room machines require a password through a modal window; signed-in users
        /// confirm, where button 0 quits and button 1 cancels; with no session the app quits
        /// without asking.
        /// </summary>
        private void HandleShutdown()
        {
            if (ConfigManager.AppSettings.IsConferenceRoomComputer)
            {
                PasswordRequiredViewModel vm = new PasswordRequiredViewModel(PasswordRequiredTypeEnum.Quit);
                Instance.ShowModalWindow(typeof(PasswordRequiredViewModel), true, vm);
            }
            else
            {
                if (UserManager.Instance.Session != null)
                {
                    DialogHelper.Instance.ShowDialogEx(null,
                          Properties.Resources.WindowManager_HandleShutdown_Quit_Evmevo,
                          Properties.Resources.WindowManager_HandleShutdown_Are_you_sure_you_want_to_quit_Evmevo_,
                          Properties.Resources.WindowManager_HandleShutdown_You_won_t_be_able_to_participate_in_meetings__or_send_and_receive_calls_and_messages_if_you_do_,
                          new String[] { Properties.Resources.WindowManager_HandleShutdown_Quit_Evmevo, Properties.Resources.WindowManager_HandleShutdown_Cancel },
                          System.Drawing.SystemIcons.Warning,
                          (result) =>
                          {
                              if (result == 0)
                              {
                                  ShutdownApp();
                              }
                          },
                          null,
                          1);
                }
                else
                {
                    ShutdownApp();
                }
            }
        }

        /// <summary>
        /// The flag is set first so other code can see that shutdown has begun. A deferred required
        /// upgrade replaces shutdown; otherwise the message draft is saved, resources released,
        /// tests stopped, windows closed, and the dispatcher and application shut down.
        /// </summary>
        private void ShutdownApp()
        {
            isAppShuttingDown = true;
            AppWindowViewModel mainVM = GetAppWindowViewModel();
            if (mainVM != null && mainVM.IsUpgradeDefered && EvmevoUpgradeManager.Instance.CheckIsUpdateRequired())
            {
                mainVM.DoUpgrade(true);
            }
            else
            {
                if (mainVM != null)
                {
                    // Save the message draft here so we don't save a "Virgin" AppVM
                    ConfigManager.AppSettings.MessageDraft = string.Empty;
                    string messageDraft = MessageDraftManager.GetMessageDraftAsJson(mainVM);
                    MessageDraftManager.SaveMessageDraft(messageDraft);
                }

                SystemHelper.Instance.Release();
                ReachabilityManager.Instance.interruptTests();
                lock (activeNotificationWindows)
                {
                    activeNotificationWindows.Clear();
                }
                // Close popups before shutdown! Otherwise shutdown will silently abort, leaving the app empty but hanging.
                CloseAllWindows();
                SystemHelper.Instance.ClearJumpList();
                if (Application.Current != null)
                {
                    // The dispatcher shutdown is requested before Application.Shutdown; both are
                    // skipped when there is no current application.
                    Application.Current.Dispatcher.InvokeShutdown();
                    Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// An authentication error is treated as a finished logout, with cleanup and the login
        /// window; any other error keeps the session and rebuilds the jump list.
        /// </summary>
        private void HandleLoggoutError(IEvmevoRepositoryError err)
        {
            LogManager.Instance.LogError("error");
            if (err.IsAuthError())
            {
                CleanupAfterLogout();
                ShowWindow(typeof(LoginWindowViewModel));
            }
            else
            {
                SystemHelper.Instance.InitJumpList();
            }
        }

        /// <summary>
        /// Drops calls with no meeting or for the meeting already open in the main window. While
        /// presenting with notifications suppressed only the call-waiting sound plays; otherwise
        /// noisy meetings get a popup.
        /// </summary>
        private void HandleIncomingCallEvent(IncomingCallEvent arg)
        {
            if (arg.Meeting == null)
            {
                return;
            }

            AppWindowViewModel mainVM = GetAppWindowViewModel();
            if (mainVM != null
                && mainVM.CurrentMeeting != null
                && mainVM.CurrentMeeting.Id == arg.Meeting.Id)
            {
                return;
            }

            RosterViewModel rosterVM = GetRosterViewModel();
            if (ConfigManager.AppSettings.IsSuppressNotifications
                && rosterVM != null
                && rosterVM.IsPresenting)
            {
                UIRunner.Instance.BeginInvoke(() =>
                {
                    AudioManager.Instance.Play(Audio.CallWaiting);
                });
                return;
            }
            if (arg.Meeting.IsNoisy)
            {               
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                 {
                     // The lock on the window dictionary also guards HandleAnswerCallEvent and
                     // ShowNotificationDialog; CreatePopup only queues work with BeginInvoke, so
                     // the lock covers that queuing.
                     lock (activeWindows)
                     {
                         CreatePopup(arg);
                     }                  
                });
            }
        }

        /// <summary>
        /// Same locking pattern as incoming calls; the popup itself is built later on the UI
        /// thread.
        /// </summary>
        void HandleAnswerCallEvent(AnswerCallEvent arg)
        {
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                lock (activeWindows)
                {
                    CreateAnswerCallPopup(arg);
                }
            });
        }

        /// <summary>
        /// Order: explicit shutdown mode so closing the login window does not end the app, silent
        /// reachability tests, tray icon in signed-in mode, close login, show the main window, then
        /// system setup, jump list and start-at-login.
        /// </summary>
        private void HandleLoginCompletedEvent(LoginCompletedEvent arg)
        {
            LogManager.Instance.LogInfo("Handling Logincompleted event");
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            });

            // executing reachability tests to check speach works:
            Reachability.ReachabilityManager.Instance.executeTestsSilently(null);

            ConfigManager.AppSettings.VerifyEmail = false;
            ConfigManager.Save();

            CreateTaskBarIcon(false);
            UserManager.Instance.AccquireHandles();
            CloseWindow(typeof(LoginWindowViewModel));

            var vm = ShowWindow(typeof(AppWindowViewModel));

            SystemHelper.Instance.Init();
            SystemHelper.Instance.InitJumpList();
            StartAtLoginHelper.SetStartAtLoginForFirstTime();

            ProfileSettings profileSettings = new ProfileSettings();
            profileSettings.Profile = UserManager.Instance.GetUser();
            // Onboarding starts only when the profile settings say tips are not turned off; a
            // failure is logged and shown to the user.
            EvmevoRepository<ProfileSettings>.Instance.Get(profileSettings, null, (profileSettingsArg) =>
            {
                LogManager.Instance.LogInfo(string.Format("Successfully got profile_settings do_not_show_startup_tips: {0}", profileSettingsArg.DoNotShowStartupTips));
                if (!profileSettingsArg.DoNotShowStartupTips)
                {
                    EventManager.Instance.Send(new OnboardingTaskEvent());
                }
            }, (err) =>
            {
                LogManager.Instance.LogError("Error getting profile_settings..." + err.Message);
                err.ShowGeneralError();
            }, true
            );

            // Newly signed-up users get one ContactSelectedEvent per invited person, then their
            // contacts are loaded, presence updated, cached, and a count shown, for example "3"
            // followed by the added-people text, owned by the main view model.
            if (arg.IsNewlySignedUp)
            {
                if (arg.PeopleInvited != null)
                {
                    UIRunner.Instance.BeginInvoke(() =>
                    {
                        foreach (Models.Profile sender in arg.PeopleInvited)
                        {
                            EventManager.Instance.Send<ContactSelectedEvent>(new ContactSelectedEvent { Receiver = sender });
                        }
                    });
                }

                EvmevoRepository<Contact>.Instance.Load(null, null, (contacts) =>
                {
                    foreach (var contact in contacts)
                    {
                        PresenceManager.Instance.UpdateProfilePresence(contact.Profile);
                    }

                    //also save in config, aka cache
                    UserManager.Instance.SaveUserContacts(contacts);

                    DialogHelper.Instance.ShowDialogEx(vm,
                        Properties.Resources.WindowManager_HandleLoginCompletedEvent_Contacts_Added,
                        contacts.Count + Properties.Resources.WindowManager_HandleLoginCompletedEvent__people_have_been_added_to_your_Evmevo_contacts_,
                        null,
                        new String[] { Properties.Resources.WindowManager_HandleLoginCompletedEvent_OK },
                        System.Drawing.SystemIcons.Information);
                }, (err) =>
                {
                    LogManager.Instance.LogError("Error loading contacts...." + err.Message);
                }, true
                );
            }
        }

        /// <summary>
        /// Silent runs report only when results are present, listing each failed service on its own
        /// line followed by a resource text; button 0 opens network diagnostics. Non-silent runs
        /// update an open diagnostics window's status, results and busy flag.
        /// </summary>
        private void HandleReachabilityCompletedEvent(ReachabilityCompletedEvent arg)
        {
            if (arg.IsSilent)
            {
                if (arg.results != null && arg.results.Count() > 0)//if silent some of tests were unsuccessfull, shows modal window
                {
                    string wrongTests = String.Empty;
                    // Example: failures for services A and B build "A\r\nB\r\n" and then the
                    // closing text.
                    foreach (var result in arg.results)
                    {
                        wrongTests += result.Service + "\r\n";
                    }
                    wrongTests += Properties.Resources.WindowManager_HandleReachabilityCompletedEvent_;

                    DialogHelper.Instance.ShowDialogEx(null,
                        Properties.Resources.WindowManager_HandleAnonymousLogin_Unable_to_Connect,
                        String.Format("Evmevo was unable to connect to the Evmevo server:"),
                        wrongTests,
                        new String[] { Properties.Resources.WindowManager_HandleReachabilityCompletedEvent_Network_Diagnostics, Properties.Resources.WindowManager_HandleReachabilityCompletedEvent_Close },
                        System.Drawing.SystemIcons.Error,
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                NetworkDiagnosticHelper.ShowNetworkDiagnosticDialog();
                            }
                        },
                        null,
                        0
                        );

                }
            }
            else
            {
                Window window;
                if (Instance.ActiveWindows.TryGetValue(typeof(NetworkDiagnosticViewModel), out window))
                {
                    if (window != null)
                    {
                        UIRunner.Instance.Invoke(() =>
                        {
                            NetworkDiagnosticViewModel vm = window.DataContext as NetworkDiagnosticViewModel;
                            if (arg.Interupted)
                            {
                                vm.RunningStatisText = Properties.Resources.WindowManager_HandleReachabilityCompletedEvent_Incomplete__diagnostics_was_interupted;
                            }
                            else
                            {
                                vm.RunningStatisText = Properties.Resources.WindowManager_HandleReachabilityCompletedEvent_Complete;
                            }
                            vm.Results = arg.results;
                            vm.Diagnosing = false;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is shown while presenting with notifications suppressed. With flashing on, a
        /// hidden main window is shown and minimized so it has a taskbar button, then the taskbar
        /// flashes. The balloon appears only when a tray icon exists, and its popup is stored on
        /// the view model for closing later.
        /// </summary>
        public void LaunchNotification(UserControl control, int? timeout, bool needFlashWindow = true)
        {
            RosterViewModel rosterVM = GetRosterViewModel();
            if (ConfigManager.AppSettings.IsSuppressNotifications
                && rosterVM != null
                && rosterVM.IsPresenting)
            {
                return;
            }

            if (needFlashWindow)
            {
                Window window;
                if (activeWindows.TryGetValue(typeof(AppWindowViewModel), out window)
                    && !window.IsVisible)
                {
                    LogManager.Instance.LogInfo("Bring back and minimize main window");
                    ShowWindow(typeof(AppWindowViewModel));
                    MinimizeWindow(typeof(AppWindowViewModel));
                }
                // When no main window exists, window is null here and FlashTaskbar falls back to
                // the process's main window handle.
                UIRunner.Instance.BeginInvoke(DispatcherPriority.Normal, () =>
                {
                    this.FlashTaskbar(window, 3);
                });
            }


            if (tbIcon != null)
            {
                // A null timeout leaves the balloon open until it is closed explicitly.
                Popup popup = tbIcon.ShowCustomBalloon(control, PopupAnimation.Fade, timeout);

                BaseNotificationViewModel vm = null;
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    vm = control.DataContext as BaseNotificationViewModel;
                });
                if (vm != null)
                {
                    vm.AssociatedPopup = popup;
                }
            }
        }

        /// <summary>
        /// The view model is built on the calling thread; only the control is created on the UI
        /// thread, then shown with the configured timeout.
        /// </summary>
        private void LaunchNewTextNotification(IncomingTextEvent arg)
        {
            NewTextNotification control = null;
            NewTextNotificationViewModel vm = new NewTextNotificationViewModel(arg.ReceivedMessage);
            vm.RegisterEvent();
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                control = new NewTextNotification();
                control.DataContext = vm;
            });

            LaunchNotification(control, ConfigManager.AppSettings.NotificationTimeout);
        }

        /// <summary>
        /// Same steps as text notifications, using the mention view model and control.
        /// </summary>
        private void LaunchNewMentionNotification(IncomingMentionEvent arg)
        {
            NewMentionNotification control = null;
            NewMentionNotificationViewModel vm = new NewMentionNotificationViewModel(arg.ReceivedMention);
            vm.RegisterEvent();
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                control = new NewMentionNotification();
                control.DataContext = vm;
            });

            LaunchNotification(control, ConfigManager.AppSettings.NotificationTimeout);
        }

        /// <summary>
        /// Reuses the text notification control for meeting chat messages, with the same timeout
        /// and flashing.
        /// </summary>
        public void LaunchMeetingChatMessageNotification(ChatRoomMessage message)
        {
            NewTextNotification control = null;
            NewTextNotificationViewModel vm = new NewTextNotificationViewModel(message);
            vm.RegisterEvent();
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                control = new NewTextNotification();
                control.DataContext = vm;
            });

            LaunchNotification(control, ConfigManager.AppSettings.NotificationTimeout);
        }

        /// <summary>
        /// Tracks the one muted banner allowed at a time; cleared when its popup closes or by
        /// CloseMutedBanner.
        /// </summary>
        private Popup showingBanner = null;

        /// <summary>
        /// Returns early while a banner is tracked. The popup is known only when LaunchNotification
        /// actually showed a balloon; if none was shown, nothing is tracked and the next call tries
        /// again.
        /// </summary>
        public void LaunchNewMutedBanner(string title, string message, bool showUnMute = true)
        {
            if (showingBanner != null)
            {
                return;
            }

            MutedBanner control = null;
            MutedBannerViewModel vm = new MutedBannerViewModel(title, message, showUnMute);
            vm.RegisterEvent();
            UIRunner.Instance.Invoke(() =>
            {
                control = new MutedBanner();
                control.DataContext = vm;
            });

            LaunchNotification(control, null, needFlashWindow: false);
            showingBanner = vm.AssociatedPopup;
            if (showingBanner != null)
            {
                showingBanner.Closed += (o, e) =>
                {
                    showingBanner = null;
                };
            }
        }
        /// <summary>
        /// Shown with the configured timeout but without flashing the taskbar.
        /// </summary>
        public void LaunchNewRosterNotification(Meeting meeting, string message)
        {
            RosterNotification control = null;
            RosterNotificationViewModel vm = new RosterNotificationViewModel(meeting, message);
            vm.RegisterEvent();
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                control = new RosterNotification();
                control.DataContext = vm;
            });

            LaunchNotification(control, ConfigManager.AppSettings.NotificationTimeout, false);
        }

        /// <summary>
        /// Closes the tracked banner through the tray icon and forgets it; with none tracked it
        /// does nothing.
        /// </summary>
        public void CloseMutedBanner()
        {
            if (showingBanner != null)
            {
                CloseNotification(showingBanner);
                showingBanner = null;
            }
        }

        /// <summary>
        /// On the UI thread: closes an open custom dialog notification, then re-shows an existing
        /// popup for the same meeting if there is one. Otherwise it builds a group or single
        /// incoming-call popup owned by the main window and gives focus back to the window that had
        /// it, so the popup does not take focus from it.
        /// </summary>
        public void CreatePopup(IncomingCallEvent ice)
        {
            LogManager.Instance.LogInfo("CreatePopup:: received IncomingCallEvent");
            UIRunner.Instance.BeginInvoke(() =>
            {
                bool IsGroup = ice.Meeting.IsMultipersonOrScheduled;

                // Get the Existing Notification Windows and close them.
                var notificationWindow = FindNotificationWindow(win =>
                {
                    if (win == null)
                        return false;
                    var dcContext = win.DataContext as EvmevoCustomDialogContext;
                    return (dcContext != null);
                });
                if (notificationWindow != null)
                {
                    LogManager.Instance.LogInfo("CreatePopup:: we have a notification window open, close notification window " + (notificationWindow != null ? notificationWindow.Title : ""));
                    try
                    {
                        CloseNotificationWindow(notificationWindow, null);
                    }
                    catch (InvalidOperationException)
                    {
                        LogManager.Instance.LogError("InvalidOperationException calling Close() for an existing notification popup.");
                    }
                }


                Window notification = FindNotificationWindow(win => {
                    if (win == null)
                    {
                        return false;
                    }

                    var incomingViewModel = win.DataContext as ICallNotificationViewModel;
                    if (incomingViewModel != null)
                    {
                        if (incomingViewModel.Meeting != null)
                        {
                            return incomingViewModel.Meeting.Id == ice.Meeting.Id;
                        }
                        return false;
                    }

                    return false;
                });
                if (notification != null)
                {
                    LogManager.Instance.LogInfo("CreatePopup:: we have a notification window open, activate it.");
                    try
                    {
                        notification.Show();
                        notification.Activate();
                    }
                    catch (InvalidOperationException)
                    {
                        LogManager.Instance.LogError("InvalidOperationException calling Show() for an existing notification popup.");
                    }
                }
                else
                {
                    LogManager.Instance.LogInfo(string.Format("CreatePopup:: no existing notification window, creating one. PlayAudio = {0}", ice.PlayAudio));
                    Window previouslyActiveWindow = null;
                    // Keeps the last managed window that has focus; notification windows are not
                    // in this dictionary and are not considered.
                    foreach (Window activeWindow in ActiveWindows.Values)
                    {
                        if (activeWindow.IsActive)
                        {
                            previouslyActiveWindow = activeWindow;
                        }
                    }
                    // The setup callback runs on a new thread from ShowNotificationWindow and
                    // marshals back with Invoke before touching the view model.
                    ShowNotificationWindow(IsGroup ? typeof(IncomingGroupCallPopup) : typeof(IncomingCallPopup), (window) =>
                    {
                        UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                        {
                            IncomingCallViewModel vm = window.DataContext as IncomingCallViewModel;
                            vm.NeedPlayAudio = ice.PlayAudio;
                            // The auto-timeout timer starts for scheduled meetings and for group
                            // ad hoc calls, and is skipped only for one-to-one ad hoc calls.
                            if (!ice.Meeting.IsAdhocMeeting || (IsGroup && ice.Meeting.IsAdhocMeeting))
                            {
                                vm.SetTimer();
                            }
                            if (ice.PlayAudio)
                            {
                                vm.PlayAudio();
                            }

                            string title = string.Empty;
                            if (ice.Meeting.IsAdhocMeeting)
                            {
                                // One-to-one ad hoc calls use the literal title "Call"; group ad
                                // hoc calls and scheduled meetings use resource titles.
                                title = IsGroup ? Properties.Resources.WindowManager_HandleOutgoingCallEvent_Group_Call : "Call";
                            }
                            else
                            {
                                title = Properties.Resources.WindowManager_HandleAnonymousLogin_Meeting;
                            }
                            PopulateViewModel(title, window, ice, vm);
                        });
                    }, null, -1, false, parentVMType: typeof(AppWindowViewModel));

                    if (previouslyActiveWindow != null)
                    {
                        previouslyActiveWindow.Activate();
                    }
                }
            });
        }

        /// <summary>
        /// Fills the popup's view model. Organizer is the meeting summary except for one-to-one ad
        /// hoc calls, which use the first attendee who is not the current user. AlertBody is the
        /// invited-by text with the organizer's name for group or scheduled meetings, and that
        /// other attendee's email otherwise.
        /// </summary>
        private void PopulateViewModel(string title, Window window, IncomingCallEvent ice, IncomingCallViewModel vm)
        {
            vm.Title = title;
            vm.Window = window;
            vm.Organizer = ice.Meeting.IsAdhocMeeting
                            ? ice.Meeting.IsMultipersonOrScheduled
                                ? ice.Meeting.Summary :
                                  // For adhoc meetings where the convener made the call, name shows up backwards
                                  ice.Meeting.Attendees != null ? ice.Meeting.Attendees.FirstOrDefault(x => !x.Equals(UserManager.Instance.GetUser())).FullName : null
                            : ice.Meeting.Summary;
            vm.AlertBody = ice.Meeting.IsMultipersonOrScheduled
                                ? Properties.Resources.IncomingCallViewModel_Meeting_Invited_by_ + ice.Meeting.Organizer.FullName :
                                  // For adhoc meetings where the convener made the call, name shows up backwards
                                  ice.Meeting.Attendees != null ? ice.Meeting.Attendees.FirstOrDefault(x => !x.Equals(UserManager.Instance.GetUser())).Email : null;
            vm.Meeting = ice.Meeting;
        }

        /// <summary>
        /// The recipient is the first attendee who is not the organizer; when none is found the
        /// popup is shown with its view model left unfilled.
        /// </summary>
        private void CreateOutgoingCallPopup(object param)
        {
            ShowNotificationWindow(typeof(OutgoingCallPopup), (window) =>
            {
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    OutgoingCallEvent oce = (OutgoingCallEvent)param;
                    var recipient = oce.Meeting.Attendees.FirstOrDefault(profile => !profile.Equals(oce.Meeting.Organizer));
                    if (recipient != null)
                    {
                        OutgoingCallViewModel vm = window.DataContext as OutgoingCallViewModel;
                        vm.Window = window;
                        vm.Meeting = oce.Meeting;
                        vm.Organizer = recipient.FullName;
                        vm.AlertBody = recipient.Email;
                    }
                });
            }, null, -1, modal: false, parentVMType: typeof(AppWindowViewModel));
        }

        /// <summary>
        /// Closes any open call notification for the same meeting, then opens the answer popup in
        /// audio-choice mode. The owner is the join-by-PIN window when no user is signed in,
        /// otherwise the roster window.
        /// </summary>
        private void CreateAnswerCallPopup(object param)
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                // Get the Existing Notification Windows and close them.
                var notificationWindow = FindNotificationWindow(win =>
                {
                    if (win == null)
                        return false;
                    var incomingViewModel = win.DataContext as ICallNotificationViewModel;
                    if (incomingViewModel != null)
                    {
                        if (incomingViewModel.Meeting != null)
                        {
                            return incomingViewModel.Meeting.Id == ((AnswerCallEvent)param).Meeting.Id;
                        }
                        return false;
                    }
                    return false;
                });
                if (notificationWindow != null)
                {
                    try
                    {
                        notificationWindow.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        LogManager.Instance.LogError("InvalidOperationException calling Close() for an existing notification popup.");
                    }
                }

                ShowNotificationWindow(typeof(AnswerCallPopup), (window) =>
                {
                    AnswerCallEvent ace = (AnswerCallEvent)param;
                    UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                    {
                        IncomingCallViewModel vm = window.DataContext as IncomingCallViewModel;
                        vm.IsChooseAudioDialog = true;
                        vm.Window = window;
                        vm.Title = Properties.Resources.WindowManager_CreateAnswerCallPopup_Answer_ + ace.Title;
                        vm.Meeting = ace.Meeting;
                        // Unlike the incoming popup, one-to-one ad hoc calls show the meeting
                        // organizer's name here.
                        vm.Organizer = ace.Meeting.IsAdhocMeeting
                                           ? ace.Meeting.IsMultipersonOrScheduled
                                                 ? ace.Meeting.Summary :
                                                   // For adhoc meetings where the convener made the call, name shows up backwards
                                                   ace.Meeting.Organizer.FullName
                                           : ace.Meeting.Summary;
                    });
                }, null, -1, modal: false, parentVMType: (UserManager.Instance.GetUser() == null) ? typeof(JoinByPinViewModel) : typeof(RosterViewModel));
            });
        }

        /// <summary>
        /// Fills a Win32 FLASHWINFO for the window, or the process's main window when win is null.
        /// With blinking enabled it flashes caption and tray until the window comes to the
        /// foreground; otherwise it flashes flashCount times. A zero dwTimeout uses the default
        /// cursor blink rate.
        /// </summary>
        private void FlashTaskbar(Window win, int flashCount)
        {
            NativeHelper.FLASHWINFO info = new NativeHelper.FLASHWINFO();
            info.hwnd = win != null ? new WindowInteropHelper(win).Handle : System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            // FlashWindowEx requires cbSize to hold the structure's marshalled size.
            info.cbSize = Convert.ToUInt32(Marshal.SizeOf(info));
            if (ConfigManager.AppSettings.NeedBlinkApplicationIcon)
            {
                info.dwFlags = NativeHelper.FLASHW_CAPTION | NativeHelper.FLASHW_TIMERNOFG | NativeHelper.FLASHW_TRAY;
                info.uCount = UInt32.MaxValue; ;
            }
            else
            {
                info.dwFlags = NativeHelper.FLASHW_CAPTION | NativeHelper.FLASHW_TRAY;
                info.uCount = (uint)flashCount;
            }
            info.dwTimeout = 0;
            NativeHelper.FlashWindowEx(ref info);
        }

        /// <summary>
        /// Reads the DataContext on the UI thread; null when there is no main window or its
        /// DataContext is another type.
        /// </summary>
        public AppWindowViewModel GetAppWindowViewModel()
        {
            Window window;
            if (activeWindows.TryGetValue(typeof(AppWindowViewModel), out window))
            {
                AppWindowViewModel vm = null;
                UIRunner.Instance.Invoke(() =>
                {
                    vm = window.DataContext as AppWindowViewModel;
                });
                return vm;
            }
            return null;
        }

        /// <summary>
        /// Signed-in sessions read the roster window; anonymous sessions read the join-by-PIN
        /// window and return its DataContext only if it is a RosterViewModel, else null.
        /// </summary>
        public RosterViewModel GetRosterViewModel()
        {
            Window window;
            RosterViewModel vm = null;
            if (UserManager.Instance.GetAnonymousSession() == null)
            {
                if (activeWindows.TryGetValue(typeof(RosterViewModel), out window))
                {
                    UIRunner.Instance.Invoke(() =>
                    {
                        vm = window.DataContext as RosterViewModel;
                    });
                }
            }
            else
            {
                if (activeWindows.TryGetValue(typeof(JoinByPinViewModel), out window))
                {
                    UIRunner.Instance.Invoke(() =>
                    {
                        vm = window.DataContext as RosterViewModel;
                    });
                }
            }
            return vm;
        }

        /// <summary>
        /// Null when no join-by-PIN window exists or its DataContext is another type.
        /// </summary>
        public JoinByPinViewModel GetJoinByPinViewModel()
        {
            Window window;
            if (activeWindows.TryGetValue(typeof(JoinByPinViewModel), out window))
            {
                JoinByPinViewModel vm = null;
                UIRunner.Instance.Invoke(() =>
                {
                    vm = window.DataContext as JoinByPinViewModel;
                });
                return vm;
            }
            return null;
        }

        /// <summary>
        /// Null when no login window exists or its DataContext is another type.
        /// </summary>
        public LoginWindowViewModel GetLoginWindowViewModel()
        {
            Window window;
            if (activeWindows.TryGetValue(typeof(LoginWindowViewModel), out window))
            {
                LoginWindowViewModel vm = null;
                UIRunner.Instance.Invoke(() =>
                {
                    vm = window.DataContext as LoginWindowViewModel;
                });
                return vm;
            }
            return null;
        }

        /// <summary>
        /// Only collapses the icon; the object is kept, so CreateTaskBarIcon can show it again.
        /// </summary>
        public void CloseTaskbarIcon()
        {
            if (tbIcon != null)
            {
                UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                {
                    tbIcon.Visibility = Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// Resets the icon and tooltip each time, then for a non-zero count appends the count text
        /// and switches to the icon with content. Example: 3 adds the formatted text with an "s"
        /// suffix, 1 adds it without.
        /// </summary>
        public void HandleUnreadCountEvent(int totalUnreadCount)
        {
            if (tbIcon != null)
            {
                tbIcon.Icon = Properties.Resources.EvmevoIcon;
                if (ConfigManager.GetEnvironment() == ConfigManager.Environment.Staging || ConfigManager.GetEnvironment() == ConfigManager.Environment.Integration)
                {
                    tbIcon.ToolTipText = Properties.Resources.WindowManager_CreateTaskBarIcon_Evmevo_ + ConfigManager.GetEnvironment().ToString();
                }
                else
                {
                    tbIcon.ToolTipText = Properties.Resources.WindowManager_CreateTaskBarIcon_Evmevo_nospace;
                }
                if (totalUnreadCount != 0)
                {
                    // The "s" is appended to the format string before formatting, so the plural is
                    // decided by totalUnreadCount > 1.
                    tbIcon.ToolTipText += String.Format(Properties.Resources.WindowManager_HandleUnreadCountEvent_____0__notification + (totalUnreadCount > 1 ? "s" : String.Empty), totalUnreadCount);
                    tbIcon.Icon = Properties.Resources.EvmevoWithContentIcon;
                }
            }
        }

        /// <summary>
        /// Holds the window-dictionary lock on the UI thread while CreatePopupDialog queues the
        /// dialog.
        /// </summary>
        public void ShowNotificationDialog(BaseViewModel ownerVm, string title, string header, string maintext, string[] buttons, System.Drawing.Icon icon, Action<int> callback, Action<EvmevoCustomDialog> dialogCallback = null, int? defaultButtonIndex = null, double buttonWidth = double.NaN, bool topmost = false)
        {
            UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
            {
                lock (activeWindows)
                {
                    CreatePopupDialog(ownerVm, title, header, maintext, buttons, icon, callback, dialogCallback, defaultButtonIndex, buttonWidth, topmost);
                }
            });
        }

        /// <summary>
        /// Queues a custom dialog notification owned by the window of ownerVm's type, if one is
        /// open, and fills it through DialogHelper on the UI thread once the window exists.
        /// </summary>
        private void CreatePopupDialog(
            BaseViewModel ownerVm,
            string title,
            string header,
            string maintext,
            string[] buttons,
            System.Drawing.Icon icon,
            Action<int> callback,
            Action<EvmevoCustomDialog> dialogCallback = null,
            int? defaultButtonIndex = null,
            double buttonWidth = double.NaN,
            bool topmost = false)
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                ShowNotificationWindow(typeof(EvmevoCustomDialog), window =>
                {
                    UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
                    {
                        EvmevoCustomDialog popupWindow = window as EvmevoCustomDialog;
                        if (popupWindow == null)
                            return;

                        // Update Context
                        DialogHelper.Instance.PopulateDialog(popupWindow, ownerVm, title, header, maintext, buttons, icon, callback, dialogCallback, defaultButtonIndex, buttonWidth, topmost);

                    });
                }, null, -1, false, ownerVm == null ? null : ownerVm.GetType());
            });
        }
    }
}
