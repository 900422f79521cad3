/*
 * Wraps Windows system services for the rest of the app and reports changes as events through
 * EventManager. Init starts a timer that polls the last-input time to detect idle transitions, and
 * subscribes to session lock/unlock, network availability and power-mode notifications. Release
 * removes those subscriptions and deletes the trusted-site registry key. The idle flag isIdle is
 * shared by the timer handler and the network handler. Other members compute a hashed hardware
 * device token, probe the registry for .NET and an Outlook add-in, launch the add-in installer,
 * manage the taskbar jump list and build WMI hardware reports. Callers reach it through the lazily
 * created Instance, which tests can replace with SetMock.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Shell;
using RenveDex.Events;
using RenveDex.Managers;
using Microsoft.Win32;

namespace RenveDex.Helpers
{
    /// <summary>
    /// Implements ISystemHelper; its idle, lock and network handlers only run after Init has
    /// subscribed them.
    /// </summary>
    class SystemHelper : ISystemHelper
    {
        #region Constants

        /// <summary>
        /// Flags for SetThreadExecutionState; ES_CONTINUOUS keeps the requested state until another
        /// call that includes ES_CONTINUOUS replaces it.
        /// </summary>
        public const uint ES_SYSTEM_REQUIRED = 0x00000001;
        public const uint ES_DISPLAY_REQUIRED = 0x00000002;
        public const uint ES_CONTINUOUS = 0x80000000;

        /// <summary>
        /// SystemParametersInfo action codes used to turn the screen saver off and back on around
        /// idle timeouts.
        /// </summary>
        public const uint SPI_GETSCREENSAVEACTIVE = 16; // Non-zero if enabled
        public const uint SPI_SETSCREENSAVEACTIVE = 17; // pvParam
        /// <summary>
        /// SPIF_SENDCHANGE and SPIF_SENDWININICHANGE share the value 2, which broadcasts the
        /// setting change to other windows.
        /// </summary>
        public const uint SPIF_SENDCHANGE = 0x00000002;
        public const uint SPIF_SENDWININICHANGE = 0x00000002;

        public const uint SPI_SETMENUDROPALIGNMENT = 28; // left/right menu appearance

        /// <summary>
        /// Win32 error code that Process.Start reports as NativeErrorCode when the user declines
        /// the elevation prompt.
        /// </summary>
        public const int UAC_CANCELLED_ERROR = 1223;

        /// <summary>
        /// Both paths lack a drive letter; InstallOutlookPlugin prefixes them with the SystemDrive
        /// environment variable, for example "C:".
        /// </summary>
        private const string VSTOCONFIGFILEPATH = "\\Program Files\\Common Files\\Microsoft Shared\\VSTO\\10.0\\VSTOInstaller.exe.config";
        private const string VSTOCONFIGFILEPATHX86 = "\\Program Files (x86)\\Common Files\\Microsoft Shared\\VSTO\\10.0\\VSTOInstaller.exe.config";
        /// <summary>
        /// Caps the recursive retries in GetIdentifier, giving at most four attempts in total.
        /// </summary>
        private const int MAX_RETRY_COUNT = 3;
        #endregion // Constants

        #region Types

        // passed to windows API to get idle status
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            /// <summary>
            /// cbSize must hold the struct size before GetLastInputInfo is called, or the call
            /// fails.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public uint cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public uint dwTime;

            /// <summary>
            /// Marshaled size of the struct: two 4-byte unsigned fields, 8 bytes.
            /// </summary>
            public static readonly int SizeOf = Marshal.SizeOf(typeof(LASTINPUTINFO));
        }

        #endregion // Types

        #region Functions

        /// <summary>
        /// Fills dwTime with the tick count, in milliseconds, of the last keyboard or mouse input
        /// in the session; returns false on failure.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        // Enables an application to inform the system that it is in use, thereby preventing the system from entering sleep or turning off the display.
        [DllImport("kernel32.dll")]
        private static extern UInt32 SetThreadExecutionState(UInt32 esFlags);

        // SPI_SETSCREENSAVEACTIVE: If pvParam is TRUE, enables the screen saver. If pvParam is FALSE, disables the screen saver.
        // SPI_SETMENUDROPALIGNMENT: TRUE if right-aligned menus, FALSE if left-aligned.
        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint uiAction, bool uiParam, ref bool pvParam, uint fWinIni);

        #endregion // Functions

        #region Member Variables

        /// <summary>
        /// Poll period in milliseconds for the idle timer, read from configuration once when the
        /// instance is built.
        /// </summary>
        private readonly int TIMER_INTERVAL = ConfigManager.AppSettings.IdleCheckInterval;

        /// <summary>
        /// Last idle state that was broadcast; events are sent only when a check finds a different
        /// state.
        /// </summary>
        private bool isIdle = false;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so IdleTimer_Elapsed runs
        /// off the UI thread.
        /// </summary>
        private System.Timers.Timer idleTimer = new System.Timers.Timer();

        /// <summary>
        /// Built once at construction from the fixed product name, the major.minor.build of the
        /// executing assembly and the runtime version; for example, version 3.1.7 on runtime 4.0
        /// gives "name/3.1.7 (&lt;OS version&gt; .Net 4.0)". The assembly revision number is left
        /// out.
        /// </summary>
        private readonly string userAgent = String.Format("{0}/{1}.{2}.{3} ({4} .Net {5}.{6})", "Evmevo",
                                                    Assembly.GetExecutingAssembly().GetName().Version.Major,
                                                    Assembly.GetExecutingAssembly().GetName().Version.Minor,
                                                    Assembly.GetExecutingAssembly().GetName().Version.Build,
                                                    Environment.OSVersion,
                                                    Environment.Version.Major,
                                                    Environment.Version.Minor);

        #endregion // Member Variables

        #region Instance

        private static ISystemHelper _instance;
        /// <summary>
        /// Creates a SystemHelper on first read unless SetMock has already put a substitute in
        /// place.
        /// </summary>
        public static ISystemHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SystemHelper();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Every caller that goes through Instance, including IdleTimer_Elapsed when it reads the
        /// idle time, gets the mock.
        /// </summary>
        public static void SetMock(ISystemHelper mock)
        {
            _instance = mock;
        }

        public static void ResetMock()
        {
            // Clearing the field makes the next Instance read build a fresh SystemHelper. The
            // static device-token cache is not cleared.
            _instance = null;
        }

        #endregion // Instance

        #region Idle
        /// <summary>
        /// Each call adds another Elapsed handler and another set of system-event subscriptions.
        /// The handler fields keep only the latest delegates, which is what Release removes.
        /// </summary>
        public void Init()
        {
            // Interval is set before Start so the first tick already uses the configured period.
            idleTimer.Interval = TIMER_INTERVAL;
            idleTimer.Elapsed += IdleTimer_Elapsed;
            idleTimer.Start();

            // Monitor system unlock event
            handler = new SessionSwitchEventHandler(SessionSwitchHandler);
            // The delegate is stored in a field so Release can unsubscribe the same instance.
            SystemEvents.SessionSwitch += handler;

            // Monitor network available event
            netAvailHandler = new NetworkAvailabilityChangedEventHandler(HandleNetworkAvailabilityChangedEvent);
            NetworkChange.NetworkAvailabilityChanged += netAvailHandler;

            // Make the popup menu appearing to the left of the mouse,
            // Unfortunately you can not change this behavior on a per-control basis.
            bool p = false;
            // Passing false as uiParam selects left-aligned popup menus. fWinIni 0 means the
            // change is neither written to the user profile nor broadcast.
            SystemParametersInfo(SPI_SETMENUDROPALIGNMENT, false, ref p, 0);

            // Subscribed as a method group; Release removes it the same way, which matches because
            // delegates compare equal by target and method.
            Microsoft.Win32.SystemEvents.PowerModeChanged += OnPowerChange;
        }

        private void OnPowerChange(object s, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case Microsoft.Win32.PowerModes.Resume:
                    break;
                case Microsoft.Win32.PowerModes.StatusChange:
                    break;
                case Microsoft.Win32.PowerModes.Suspend:
                    break;
            }
        }

        /// <summary>
        /// When the network drops, records the current idle state. When it returns and the user was
        /// idle at disconnect but is no longer idle, it repeats the not-idle event so listeners get
        /// it again. Otherwise it runs an idle check at once instead of waiting for the next timer
        /// tick. In every case it then forwards the new availability as an event.
        /// </summary>
        private void HandleNetworkAvailabilityChangedEvent(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                // After network is recovered, check if we need to inform user is back to idle
                // If idle state doesn't change, there is no need to broadcast the event
                if (isIdleBeforeDisconnect && !isIdle)
                {
                    EventManager.Instance.Send(new SystemIdleEvent() { Idle = false });
                }
                else
                {
                    // Null sender and args are fine because IdleTimer_Elapsed reads neither.
                    IdleTimer_Elapsed(null, null);
                }
            }
            else
            {
                // Save user idle state before network gets lost
                isIdleBeforeDisconnect = isIdle;
            }

            // Sent after the idle handling, for both a lost and a restored network.
            EventManager.Instance.Send(new NetworkAvailabilityChangedEvent(e.IsAvailable));
        }

        /// <summary>
        /// Undoes what Init set up: unsubscribes the stored handlers, stops the timer and removes
        /// the power-mode subscription. It then deletes the trusted-site zone key so a later
        /// sign-in starts without it.
        /// </summary>
        public void Release()
        {
            if (netAvailHandler != null)
            {
                NetworkChange.NetworkAvailabilityChanged -= netAvailHandler;
            }

            if (handler != null)
            {
                SystemEvents.SessionSwitch -= handler;
            }

            // Stop leaves the Elapsed handler attached, so calling Init again adds a second one.
            idleTimer.Stop();

            Microsoft.Win32.SystemEvents.PowerModeChanged -= OnPowerChange;

            /*
             * Clean the token.
             * If we don't clean the token, after each new login, coworkers are going through whitelist approval process
             */
            RemoveTrustedSite();
        }
        #endregion // Idle

        #region Device Token
        /// <summary>
        /// Static cache of the hashed token, shared by every instance and kept for the life of the
        /// process once it is filled.
        /// </summary>
        static string _deviceToken = String.Empty;

        /// <summary>
        /// On first use, joins four WMI values in a fixed order (product UUID, BIOS serial,
        /// processor id, disk serial), then SHA1-hashes the UTF-8 text and caches the result. A
        /// value that cannot be read contributes an empty string, so "U-B-C-D" becomes "U--C-D"
        /// when the BIOS serial is missing, and the token changes.
        /// </summary>
        public string GetDeviceToken()
        {
            if (String.IsNullOrEmpty(_deviceToken))
            {
                // Any of the four lookups may fall back to an empty string after logging an error;
                // the dashes keep the positions distinct.
                string identifier = String.Format("{0}-{1}-{2}-{3}", GetUniqueProductId(), GetBiosId(), GetCPUId(), GetDiskId());
                LogManager.Instance.LogInfo("Combined Identifier computed");

                // Hash them up before we send them to the server
                _deviceToken = CryptoHelper.SHA1HashStringForUTF8String(identifier);
            }

            return _deviceToken;
        }

        /// <summary>
        /// Connects to root\cimv2 on the local machine by name and selects every instance of
        /// wmiClass. It returns the property from the first instance whose value converts to a
        /// string. A null property throws on ToString inside the inner try, so the loop moves on to
        /// the next instance. Callers here all pass the empty default, which the result == "" check
        /// depends on to keep looking.
        /// </summary>
        private string GetIdentifier(string wmiClass, string wmiProperty, string defaultValue = "")
        {
            String result = defaultValue;
            try
            {
                ManagementObjectCollection managementObjectCollection = null;
                ManagementScope scope = new ManagementScope("\\\\" + System.Environment.MachineName + "\\root\\cimv2");
                scope.Connect();

                ObjectQuery query = new ObjectQuery("SELECT * FROM " + wmiClass);
                ManagementObjectSearcher objectSearch = new ManagementObjectSearcher(scope, query);
                managementObjectCollection = objectSearch.Get();

                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    if (result == "") // only return cpuInfo from first CPU
                    {
                        try
                        {
                            result = managementObject[wmiProperty].ToString();
                            break;
                        }
                        catch { }
                    }
                }
            }
            catch
            {
                // A connect or query failure increments the shared retryCount and retries by
                // recursion. After the fourth consecutive failure the count is 4, which exceeds 3,
                // so the default is returned. As the recursion unwinds, each level resets the
                // count to 0, logs an error and returns whatever the nested attempt produced.
                retryCount++;
                if (retryCount <= MAX_RETRY_COUNT)
                {
                    result = GetIdentifier(wmiClass, wmiProperty, defaultValue);
                }

                retryCount = 0;
                LogManager.Instance.LogError(String.Format("Failed to get the identifier for wmiClass: {0}, wmiProperty: {1}", wmiClass, wmiProperty));
                return result;
            }

            return result;
        }

        private string GetCPUId()
        {
            // Identifier of the first processor instance; on multi-CPU machines only that one is
            // used.
            return GetIdentifier("Win32_Processor", "ProcessorId");
        }

        private string GetBiosId()
        {
            return GetIdentifier("Win32_BIOS", "SerialNumber");
        }

        private string GetDiskId()
        {
            return GetIdentifier("Win32_DiskDrive", "SerialNumber");
        }

        private string GetUniqueProductId()
        {
            // UUID of the computer system product; it is the first part of the device-token
            // string.
            return GetIdentifier("Win32_ComputerSystemProduct", "UUID");
        }
        #endregion // Device Token

        #region User Agent

        /// <summary>
        /// Returns the string built once in the field initializer; it does not change for the life
        /// of the instance.
        /// </summary>
        public string UserAgent
        {
            get
            {
                return userAgent;
            }
        }

        #endregion

        #region Idle
        /// <summary>
        /// Converts MinutesBeforeIdle to milliseconds and compares the current idle time against
        /// it; for example, 5 minutes gives 300000, and an idle time of 312345 sends Idle = true
        /// with Seconds = 312. An event goes out only when the result differs from isIdle, so
        /// repeated ticks in the same state stay silent.
        /// </summary>
        void IdleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Read through Instance rather than this, so a mock installed with SetMock controls
            // the idle time that is measured.
            int idle = (int)SystemHelper.Instance.GetSystemIdleMS();

            int idleMS = ConfigManager.AppSettings.MinutesBeforeIdle * 60 * 1000;
            if (idle >= idleMS)
            {
                if (!isIdle)
                {
                    LogManager.Instance.LogInfo("System is Idle");
                    // Integer division truncates, so 312345 ms is reported as 312 seconds.
                    EventManager.Instance.Send(new SystemIdleEvent() { Idle = true, Seconds = idle / 1000 });
                    isIdle = true;
                }
            }
            else
            {
                if (isIdle)
                {
                    LogManager.Instance.LogInfo("System just returned from Idle");
                    EventManager.Instance.Send(new SystemIdleEvent() { Idle = false });
                    isIdle = false;
                }
            }
        }

        /// <summary>
        /// Idle time is the current tick count minus the tick of the last input, both 32-bit
        /// millisecond counters. Unsigned subtraction carries across the counter wrap: a tick count
        /// of 5 after wrapping and a last input at 4294967290 give 11. Returns 0 if
        /// GetLastInputInfo fails.
        /// </summary>
        public uint GetSystemIdleMS()
        {
            uint idleTime = 0;
            LASTINPUTINFO lastInputInfo = new LASTINPUTINFO();
            // The size is set immediately before the call that requires it.
            lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;

            if (GetLastInputInfo(ref lastInputInfo))
            {
                // Environment.TickCount is a signed int; the unchecked cast reinterprets negative
                // values as the same 32 bits, matching dwTime.
                uint envTickCount = (uint)Environment.TickCount;
                uint lastInputTick = lastInputInfo.dwTime;

                idleTime = envTickCount - lastInputTick;
            }

            return idleTime;
        }

        #endregion // Idle

        #region Locked

        /// <summary>
        /// Stored delegates for Release to unsubscribe; they remain null until Init runs.
        /// </summary>
        SessionSwitchEventHandler handler;
        NetworkAvailabilityChangedEventHandler netAvailHandler;
        /// <summary>
        /// Idle state captured when the network was lost; HandleNetworkAvailabilityChangedEvent
        /// compares it on reconnect.
        /// </summary>
        bool isIdleBeforeDisconnect = false;
        /// <summary>
        /// Recursion depth counter for GetIdentifier, kept as an instance field and reset to 0 as
        /// each failing call unwinds.
        /// </summary>
        int retryCount = 0;
        /// <summary>
        /// Converts only lock and unlock into SystemLockedEvent. Every reason is logged first,
        /// including those it ignores, such as remote connects or logoffs.
        /// </summary>
        void SessionSwitchHandler(object sender, SessionSwitchEventArgs e)
        {
            LogManager.Instance.LogInfo("Session Swith reason: " + e.Reason);
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    EventManager.Instance.Send(new SystemLockedEvent() { Locked = true });
                    break;
                case SessionSwitchReason.SessionUnlock:
                    EventManager.Instance.Send(new SystemLockedEvent() { Locked = false });
                    break;
                default:
                    // Ignore all other switch reasons
                    break;
            }
        }

        #endregion // Locked

        #region Block/ReleaseSystemActionWhenIdleTimeout

        /// <summary>
        /// Queues the work on UIRunner and returns before it runs. SetThreadExecutionState applies
        /// to the calling thread, and ReleaseSystemActionWhenIdleTimeout also goes through UIRunner
        /// so its clearing call targets the same runner.
        /// </summary>
        public void BlockSystemActionWhenIdleTimeout()
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                // Disable Windows screen saver
                bool p = false;
                // Both uiParam and p carry false. SPIF_SENDCHANGE broadcasts the change, but
                // without SPIF_UPDATEINIFILE it is not written to the user profile.
                SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, false, ref p, SPIF_SENDCHANGE);

                // Inform the system that the app requires the display to stay on. 
                // reference: http://msdn.microsoft.com/en-us/library/windows/desktop/aa373208(v=vs.85).aspx. 
                bool ret = (SetThreadExecutionState(ES_CONTINUOUS | ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED) != 0);
                // SetThreadExecutionState returns the previous state, or 0 on failure, so a zero
                // result is logged as an error.
                if (!ret)
                {
                    LogManager.Instance.LogError("SetThreadExecutionState(ES_CONTINUOUS | ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED) failed.");
                }
            });
        }

        /// <summary>
        /// Reverses BlockSystemActionWhenIdleTimeout: the screen saver is turned back on and the
        /// continuous execution state is cleared.
        /// </summary>
        public void ReleaseSystemActionWhenIdleTimeout()
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                // Enable Windows screen saver
                bool p = true;
                SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, true, ref p, SPIF_SENDCHANGE);

                // Clear the thread execution state set by the BlockSystemActionWhenIdleTimeout() method.
                bool ret = (SetThreadExecutionState(ES_CONTINUOUS) != 0);
                // ES_CONTINUOUS alone drops the display-required and system-required flags set
                // earlier; zero means the call failed.
                if (!ret)
                {
                    LogManager.Instance.LogError("SetThreadExecutionState(ES_CONTINUOUS) failed.");
                }
            });
        }
        #endregion // Block/ReleaseSystemActionWhenIdleTimeout

        #region IsDotNetInstalled
        /// <summary>
        /// Check if the .NET Framwework is installed by examining the registry
        /// </summary>
        /// <param name="majorVersion">.NET Framework major version</param>
        /// <param name="minorVersion">.NET Framework minor version</param>
        /// <param name="client">Client only. Otherwise full</param>
        /// <returns></returns>
        public bool IsDotNetInstalled(int majorVersion, int minorVersion, bool client)
        {
            // Only major versions 4 and above are examined; anything lower returns false. Under
            // NDP\v4, version 4.0 needs a Client or Full subkey whose Install value equals 1. For
            // 4.5, client always returns false, and full only checks that a Release value exists
            // under Full. Any other minor version, or any major above 4, returns false on the
            // first v4 subkey.
            if (majorVersion >= 4)
            {
                // .NET 4.0 and later
                // https://msdn.microsoft.com/en-us/library/hh925568(v=vs.110).aspx

                object versionObject = null;

                // The NDP subkey names are enumerated only to confirm that a "v4" key exists
                // before it is opened.
                foreach (string versionKeyName in Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\").GetSubKeyNames())
                {
                    if (versionKeyName == "v4")
                    {
                        // NDP\v4
                        foreach (string subKeyName in Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4").GetSubKeyNames())
                        {
                            // NDP\v4\Client
                            if( majorVersion == 4 && minorVersion == 0 )
                            {
                                if (client && subKeyName == "Client")
                                {
                                    versionObject = Registry.GetValue(
                                        "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Client",
                                        "Install",
                                        null);

                                    // Install 1 marks the Client profile as installed; any other
                                    // number returns false.
                                    return ((int)versionObject == 1) ? true : false;
                                }

                                // NDP\v4\Full
                                if (!client && subKeyName == "Full")
                                {
                                    versionObject = Registry.GetValue(
                                        "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full",
                                        "Install",
                                        null);

                                    return ((int)versionObject == 1) ? true : false;
                                }

                                // The subkey name was neither Client nor Full for the requested
                                // profile, so the loop tries the next one.
                                continue;
                            }
                            else if (majorVersion == 4 && minorVersion == 5)
                            {
                                // Client is not supported 

                                if (client)
                                {
                                    return false;
                                }

                                versionObject = Registry.GetValue(
                                    "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full",
                                    "Release",
                                    null);

                                // Any Release value under Full counts as present; its number is
                                // not compared against a minimum.
                                return (versionObject != null) ? true : false;
                            }

                            // Reached on the first v4 subkey for every major/minor pair other than
                            // 4.0 and 4.5, for example 4.6 or 5.0.
                            return false;
                        }     
                    }
                }
            }

            return false;
        }
        #endregion

        #region Outlook Plugin

        /// <summary>
        /// Tests only that the add-in registration key exists under the current user; no values
        /// inside it are read.
        /// </summary>
        public bool IsPluginInstalled()
        {
            if (Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\Outlook\\Addins\\EvmevoOutlookPlugin", false) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the per-user Outlook keys for Office 16.0, 15.0 and 14.0, in that order, and
        /// returns true on the first one found. Other versions and machine-wide keys are not
        /// checked.
        /// </summary>
        public bool IsOutlookInstalled()
        {
            if (Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\16.0\\Outlook", false) != null)
            {
                return true;
            }

            if (Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\15.0\\Outlook", false) != null)
            {
                return true;
            }

            if (Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\14.0\\Outlook", false) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. An https value of 2 places that wildcard
        /// domain in the Trusted Sites zone for the current user. InstallOutlookPlugin calls this
        /// before launching the installer, and Release removes it again.
        /// </summary>
        public void AddTrustedSite()
        {
            RegistryKey trustedsites = Registry.CurrentUser.CreateSubKey(@"Software\microsoft\windows\currentversion\internet settings\zonemap\domains\*.amazonaws.com");
            trustedsites.SetValue("https", 2, RegistryValueKind.DWord);
        }

        public void RemoveTrustedSite()
        {
            // Passing false makes the delete a no-op when the key is already gone, so calling
            // Release repeatedly does not throw.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\microsoft\windows\currentversion\internet settings\zonemap\domains\*.amazonaws.com", false);
        }

        /// <summary>
        /// Asks the user unless installFromSetting is true, then starts the add-in installer on a
        /// background thread. It enables the meeting option, saves Outlook as the default calendar
        /// and returns true as soon as the launch is queued, without waiting for the installer. An
        /// exception raised on the calling thread before that returns false; failures inside the
        /// launch threads are not seen here.
        /// </summary>
        public bool InstallOutlookPlugin(bool installFromSetting = false)
        {
            // Starts at the Cancel button index, 1, so the install proceeds only if the dialog
            // callback sets 0 (Install).
            int dialogResult = 1;

            if (!installFromSetting)
            {
                DialogHelper.Instance.ShowDialogEx(null, "Schedule a Meeting", "Schedule a Meeting", "The Evmevo add-in for Microsoft Outlook needs to be installed.", new string[] { "Install", "Cancel" }, System.Drawing.SystemIcons.Question, (result) =>
                {
                    // dialogResult is read right after ShowDialogEx returns, so only a callback
                    // that has already run by then can choose Install.
                    dialogResult = result;
                });
            }
            else
            {
                dialogResult = 0;
            }

            if (dialogResult == 0)
            {
                try
                {
                    AddTrustedSite();

                    // Shows a restart reminder if any process named OUTLOOK is running;
                    // installation continues either way.
                    var process = System.Diagnostics.Process.GetProcessesByName("OUTLOOK").FirstOrDefault();
                    if (process != null)
                    {
                        DialogHelper.Instance.ShowDialogEx(null, "Reminder", "After the Evmevo add-in for Outlook has finished its installation, Microsoft Outlook will need to be restarted.", null, new string[] { "OK" }, System.Drawing.SystemIcons.Information);
                    }

                    // IsAdmin also returns true for a non-elevated administrator with a split
                    // token, so that user also takes the runas path and gets a UAC prompt.
                    if (IsAdmin())
                    {
                        LogManager.Instance.LogInfo("This user is admin. Trying to install as admin");

                        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                        // The runas verb requests elevation and is honored only when the process
                        // is started through the shell.
                        startInfo.Verb = "runas";

                        // With SystemDrive "C:", this gives "C:\Program Files\Common
                        // Files\...\VSTOInstaller.exe.config"; the x86 path is checked as well.
                        string configFilePath = Environment.GetEnvironmentVariable("SystemDrive") + VSTOCONFIGFILEPATH;
                        string configFilePathx86 = Environment.GetEnvironmentVariable("SystemDrive") + VSTOCONFIGFILEPATHX86;
                        if (System.IO.File.Exists(configFilePath) || System.IO.File.Exists(configFilePathx86))
                        {
                            LogManager.Instance.LogInfo("VSTO config file found. Using pluginhelper.");
                            // pluginhelper.exe receives the installer URL as its argument instead
                            // of the URL being launched directly.
                            startInfo.FileName = "pluginhelper.exe";
                            startInfo.UseShellExecute = true;
                            startInfo.Arguments = ConfigManager.AppSettings.PluginInstallerUrl;
                        }
                        else
                        {
                            LogManager.Instance.LogInfo("No VSTO config file found. Launch installer directly.");
                            // The URL itself is launched through the shell.
                            startInfo.FileName = ConfigManager.AppSettings.PluginInstallerUrl;
                        }

                        // Process.Start and any elevation prompt run on a separate thread, so the
                        // calling thread does not wait for them.
                        Thread t = new Thread(() =>
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(startInfo);
                            }
                            catch (System.ComponentModel.Win32Exception error)
                            {
                                // A declined elevation prompt is logged separately from other
                                // launch errors; neither is rethrown.
                                if (error.NativeErrorCode == UAC_CANCELLED_ERROR)
                                {
                                    LogManager.Instance.LogError("User did not allow us to run as admin");
                                }
                                else
                                {
                                    LogManager.Instance.LogError("Error while launching pluginhelper. " + error.Message);
                                }
                            }
                        });
                        t.Start();
                    }
                    else
                    {
                        LogManager.Instance.LogInfo("This user is NOT an admin. Trying to install as regular user.");
                        Thread t = new Thread(() =>
                        {
                            // ProcessStartHelper launches the installer URL without elevation,
                            // with its own error message.
                            ProcessStartHelper.StartProcess(ConfigManager.AppSettings.PluginInstallerUrl, "Error install file...");
                        });
                        t.Start();
                    }

                    // These settings are saved immediately after the launch threads start, before
                    // the installer has finished or is known to have succeeded.
                    UserManager.Instance.GetUser().EnableMeetAtEvmevo();
                    UserManager.Instance.SaveDefaultCalendarApplication("Outlook Calendar");

                    return true;
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// Returns true at once when the current principal is in the Administrators role; with UAC
        /// on, that check fails for a non-elevated process. It then reads the token elevation type:
        /// Full and Limited return true because both mean a split administrator token, while
        /// Default and unknown values return false. A failed token query throws
        /// InvalidOperationException that wraps the Win32 error.
        /// </summary>
        public bool IsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            if (identity == null)
            {
                throw new InvalidOperationException("Couldn't get the current user identity");
            }
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            // Check if this user has the Administrator role. If they do, return immediately.
            // If UAC is on, and the process is not elevated, then this will actually return false.
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return true;
            }

            // The elevation type is a 4-byte enum value, so one int of unmanaged memory is enough
            // to receive it.
            int tokenInfLength = Marshal.SizeOf(typeof(int));
            IntPtr tokenInformation = Marshal.AllocHGlobal(tokenInfLength);

            try
            {
                IntPtr token = identity.Token;
                // tokenInfLength is passed in as the buffer size and receives the number of bytes
                // written back.
                var result = NativeHelper.GetTokenInformation(token, NativeHelper.TokenInformationClass.TokenElevationType, tokenInformation, tokenInfLength, out tokenInfLength);

                if (!result)
                {
                    var exception = Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error());
                    throw new InvalidOperationException("Couldn't get token information", exception);
                }

                // The 4 bytes in the buffer are read as an int and cast to the elevation enum.
                var elevationType = (NativeHelper.TokenElevationType)Marshal.ReadInt32(tokenInformation);

                switch (elevationType)
                {
                    case NativeHelper.TokenElevationType.TokenElevationTypeDefault:
                        // TokenElevationTypeDefault - User does not have a split token (i.e. non-elevated).
                        return false;
                    case NativeHelper.TokenElevationType.TokenElevationTypeFull:
                        // TokenElevationTypeFull - User has a split token, and the process is running elevated.
                        return true;
                    case NativeHelper.TokenElevationType.TokenElevationTypeLimited:
                        // TokenElevationTypeLimited - User has a split token, but the process is not running elevated.
                        return true;
                    default:
                        return false;
                }
            }
            finally
            {
                // The buffer is freed in finally, so it is also released when the token query
                // throws.
                if (tokenInformation != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(tokenInformation);
                }
            }
        }

        /// <summary>
        /// Runs on UIRunner because it sets the list on Application.Current. It adds two tasks that
        /// relaunch the current executable with /So or /Q; IconResourceIndex -1 means neither task
        /// has an icon.
        /// </summary>
        public void InitJumpList()
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                JumpList taskList = new JumpList();
                taskList.JumpItems.Add(new JumpTask
                {
                    Title = "Sign Out",
                    Arguments = "/So",
                    IconResourceIndex = -1,
                });
                taskList.JumpItems.Add(new JumpTask
                {
                    Title = "Quit Evmevo",
                    Arguments = "/Q",
                    IconResourceIndex = -1,
                });

                System.Windows.Shell.JumpList.SetJumpList(System.Windows.Application.Current, taskList);
            });
        }

        /// <summary>
        /// Does nothing when no jump list is attached. Otherwise it empties the list and calls
        /// Apply so the taskbar shows it empty.
        /// </summary>
        public void ClearJumpList()
        {
            UIRunner.Instance.BeginInvoke(() =>
            {
                JumpList taskList = System.Windows.Shell.JumpList.GetJumpList(System.Windows.Application.Current);
                if (taskList != null)
                {
                    taskList.JumpItems.Clear();
                    taskList.Apply();
                }
            });
        }
        #endregion // Outlook Plugin

        #region ClientPushCapabilities

        /// <summary>
        /// Bit flags sent as capability masks: push capabilities report only 0x02, while client
        /// capabilities combine 0x02 | 0x04 | 0x08 = 0x0E (14).
        /// </summary>
        const int ClientPushCapabilityPushDeliveryReceipts = 0x02;
        const int ClientCapabilityPushDeliveryReceipts = 0x02;
        const int ClientCapabilityPresencePush = 0x04;
        const int ClientCapabilityWebinar = 0x08;

        public int GetClientPushCapabilities()
        {
            return ClientPushCapabilityPushDeliveryReceipts;
        }

        public int GetClientCapabilities()
        {
            return ClientCapabilityPushDeliveryReceipts | ClientCapabilityWebinar | ClientCapabilityPresencePush;
        }
        #endregion // ClientPushCapabilities

        #region HardwareInformation

        /// <summary>
        /// Builds a text section for one WMI class: a dashed header, then one "Name: value" line
        /// per chosen property for every instance found, then a blank line. A class without a
        /// branch here yields only the header. A query failure is logged and the text gathered so
        /// far is still returned.
        /// </summary>
        public string GetHardwareInformation(HardwareKeyEnum key)
        {
            StringBuilder line = new StringBuilder();
            // Substring(6) drops the six-character "Win32_" prefix from the enum name, so
            // Win32_Processor becomes the header "Processor".
            line.Append(GenerateFormatText(key.ToString().Substring(6)) + "\r\n");

            // The enum name is used directly as the WQL class name, so each member must match a
            // real WMI class.
            ManagementObjectSearcher managementObject = new ManagementObjectSearcher("select * from " + key);

            try
            {
                foreach (ManagementObject managementItem in managementObject.Get())
                {
                    // Both sides are cast to int; this compares the same way as the enum
                    // comparisons in the other branches.
                    if ((int)key == (int)HardwareKeyEnum.Win32_ComputerSystem)
                    {
                        // Missing or null properties format as an empty string after the colon.
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Manufacturer", managementItem["Manufacturer"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Model", managementItem["Model"]));
                        line.Append(String.Format("{0}: {1}\r\n", "SystemType", managementItem["SystemType"]));
                        line.Append(String.Format("{0}: {1}\r\n", "TotalPhysicalMemory", managementItem["TotalPhysicalMemory"]));
                        line.Append(String.Format("{0}: {1}\r\n", "NumberOfLogicalProcessors", managementItem["NumberOfLogicalProcessors"]));
                        line.Append(String.Format("{0}: {1}\r\n", "NumberOfProcessors", managementItem["NumberOfProcessors"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_OperatingSystem)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Version", managementItem["Version"]));
                        line.Append(String.Format("{0}: {1}\r\n", "CSDVersion", managementItem["CSDVersion"]));
                        line.Append(String.Format("{0}: {1}\r\n", "FreePhysicalMemory", managementItem["FreePhysicalMemory"]));
                        line.Append(String.Format("{0}: {1}\r\n", "FreeSpaceInPagingFiles", managementItem["FreeSpaceInPagingFiles"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Manufacturer", managementItem["Manufacturer"]));
                        line.Append(String.Format("{0}: {1}\r\n", "OSArchitecture", managementItem["OSArchitecture"]));
                        line.Append(String.Format("{0}: {1}\r\n", "OSLanguage", managementItem["OSLanguage"]));
                        line.Append(String.Format("{0}: {1}\r\n", "TotalVirtualMemorySize", managementItem["TotalVirtualMemorySize"]));
                        line.Append(String.Format("{0}: {1}\r\n", "FreeVirtualMemory", managementItem["FreeVirtualMemory"]));
                        line.Append(String.Format("{0}: {1}\r\n", "TotalVisibleMemorySize", managementItem["TotalVisibleMemorySize"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_Processor)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Manufacturer", managementItem["Manufacturer"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_Keyboard)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DeviceID", managementItem["DeviceID"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_PointingDevice)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DeviceID", managementItem["DeviceID"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Manufacturer", managementItem["Manufacturer"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_SoundDevice)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DeviceID", managementItem["DeviceID"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Manufacturer", managementItem["Manufacturer"]));
                        line.Append(String.Format("{0}: {1}\r\n", "ProductName", managementItem["ProductName"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_DisplayConfiguration)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DeviceName", managementItem["DeviceName"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DriverVersion", managementItem["DriverVersion"]));
                        line.Append(String.Format("{0}: {1}\r\n", "LogPixels", managementItem["LogPixels"]));
                        line.Append(String.Format("{0}: {1}\r\n", "PelsHeight", managementItem["PelsHeight"]));
                        line.Append(String.Format("{0}: {1}\r\n", "PelsWidth", managementItem["PelsWidth"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_VideoController)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DriverVersion", managementItem["DriverVersion"]));
                        line.Append(String.Format("{0}: {1}\r\n", "InstalledDisplayDrivers", managementItem["InstalledDisplayDrivers"]));
                        line.Append(String.Format("{0}: {1}\r\n", "VideoModeDescription", managementItem["VideoModeDescription"]));
                        line.Append(String.Format("{0}: {1}\r\n", "VideoProcessor", managementItem["VideoProcessor"]));
                    }
                    else if (key == HardwareKeyEnum.Win32_USBController)
                    {
                        line.Append(String.Format("{0}: {1}\r\n", "Caption", managementItem["Caption"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Name", managementItem["Name"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Description", managementItem["Description"]));
                        line.Append(String.Format("{0}: {1}\r\n", "DeviceID", managementItem["DeviceID"]));
                        line.Append(String.Format("{0}: {1}\r\n", "Manufacturer", managementItem["Manufacturer"]));
                        line.Append(String.Format("{0}: {1}\r\n", "ProtocolSupported", managementItem["ProtocolSupported"]));
                    }
                }
            }
            catch (Exception error)
            {
                LogManager.Instance.LogError(
                    String.Format("Failed to get the harware information from {0} \n Error: {1}",
                    key,
                    error.Message));
            }
            line.Append("\r\n");
            return line.ToString();
        }

        /// <summary>
        /// Frames the text with dash lines of equal length: "Processor" (9 characters) gives
        /// "---------\r\nProcessor\r\n---------". It ends without a trailing newline, so the caller
        /// appends one.
        /// </summary>
        private string GenerateFormatText(string text)
        {
            string formatString = string.Empty;
            int length = text.Length;
            string dashedText = string.Empty;
            for (int index = 0; index < length; index++)
            {
                dashedText += "-";
            }

            formatString = dashedText + "\r\n" + text + "\r\n" + dashedText;

            return formatString;
        }

        #endregion  // HardwareInformation

        #region CopyToClipboard

        public static void CopyToClipboard(string text)
        {
            try
            {
                // copy set to true keeps the text on the clipboard after the app exits. The last
                // two arguments retry up to 10 times, 10 ms apart, when another process holds the
                // clipboard.
                System.Windows.Forms.Clipboard.SetDataObject(text, true, 10, 10);
            }
            catch (Exception error)
            {
                // Clipboard failures, including a call from a non-STA thread, are logged and not
                // rethrown.
                LogManager.Instance.LogError("Exception when writing to clipboard: " + error.Message);
            }
        }

        #endregion // CopyToClipBoard

        #region Bit

        public bool Is64BitSystem()
        {
            // Reflects the bitness of this process, not of Windows: a 32-bit process on 64-bit
            // Windows gets false.
            return IntPtr.Size == 8;
        }
        #endregion // Bit
    }
}
