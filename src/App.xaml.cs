/*
 * Starts the desktop app and reports its crashes. On launch it pins the working directory,
 * upgrades settings and installs crash handlers. It then handles quit and sign-out switches and
 * custom-scheme URI arguments, and allows one instance per relay URL through a named mutex plus a
 * named-pipe WCF service. After that it logs in with SSO data, saved credentials or a meeting PIN.
 * A background thread sends crash files left in dumpfiles by earlier runs and moves the sent ones
 * to dumparchives. On an unhandled exception or a hang reported by Windows Error Reporting, it
 * names a dump in dumpFileName and writes a minidump, an exception report and a .halog file under
 * that one name for the next start to pick up.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Configuration;

using Hardcodet.Wpf.TaskbarNotification;

using RenveDex.ApplicationManagement;
using RenveDex.ApplicationManagement.WINAPI;
using RenveDex.ApplicationServices;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.OnboardingTasks;
using RenveDex.Properties;
using RenveDex.Views;
using RenveDex.Video;
using RenveDex.Screen;
using RenveDex.ViewModels;
using RenveDex.Extensions;

using System.Runtime.ExceptionServices;
using System.Security;


namespace RenveDex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Private Members

        /// <summary>
        /// These two values combine into the one endpoint address that SetupIPC serves and
        /// SendIPCMessageToJoinByPIN dials, so a change here changes both sides together.
        /// </summary>
        private const string WCFSERVICENAME     = "EvmevoMessaging";
        private const string NAMEDPIPEBASEURL   = "net.pipe://localhost";

        /// <summary>
        /// Created in OnStartup with initial ownership and kept in a field so the named mutex stays
        /// referenced while the app runs. A later launch detects this instance through it.
        /// </summary>
        private Mutex evmevoMutex;

        /// <summary>
        /// Base name shared by the minidump, the exception report and the .halog file of one crash.
        /// NameDumpFile sets it and GetLogData reads it, so it must be set before those writers
        /// run.
        /// </summary>
        private string dumpFileName;
        /// <summary>
        /// Set once the first unhandled exception has been reported. Later exceptions and the WER
        /// hang callback then skip reporting, so the first crash's files are not joined by more.
        /// </summary>
        private bool crashReported;

        /// <summary>
        /// Named-pipe WCF host created by SetupIPC. It stays null when this instance never calls
        /// SetupIPC, which is why OnExit checks it.
        /// </summary>
        private ServiceHost host;

        #endregion

        #region Overidden Methods

        /// <summary>
        /// Overridden so we can respond to application launch. Main logic of the application is
        /// here. Checks for previous instances of evmevo, then after some basic setup does the
        /// actual login and loads up other windows as needed.
        /// </summary>
        /// <param name="e">the launch commandline arguments</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Fix evmevo folder if launch from icon
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            // Settings are read before anything else, so a corrupt configuration file surfaces
            // here as a ConfigurationErrorsException.
            try
            {
                // Find out if we need to upgrade settings
                UpgradeSettings();
            }
            catch (ConfigurationErrorsException cex)
            {
                // The path of the unreadable file is taken from the inner exception. The file is
                // deleted before exiting so the next start does not read it again.
                var filename = ((ConfigurationErrorsException)cex.InnerException).Filename;

                MessageBox.Show("Evmevo encountered a corrupt configuration file. Please restart Evmevo.");
                File.Delete(filename);

                // Environment.Exit ends the process at once, without the normal application
                // shutdown sequence.
                Environment.Exit(-1);
            }

            // The inner call's return value is used as the current error mode, and three more flag
            // bits are ORed into it, so existing flags are kept rather than replaced.
            NativeHelper.SetErrorMode(NativeHelper.SetErrorMode(0) | 2 | 1 | 4);

            // Banner line that marks the start of a new run in the shared log.
            LogManager.Instance.LogInfo("*****************");
            LogManager.Instance.LogInfo("Starting Evmevo app");
            LogManager.Instance.LogInfo(string.Format("Current Working Directory: {0}", Directory.GetCurrentDirectory()));

            // Register for APPLICATION_RECOVERY so that WER calls us back when we stop responding.
            var settings = new RecoverySettings(new RecoveryData(HandleWERCallback, null), 4000u);
            // Registered early so that a hang during the rest of startup is already covered.
            // HandleWERCallback then writes a .halog report.
            ApplicationRestartRecoveryManager.RegisterForApplicationRecovery(settings);

             // Setup exception handling
            AppDomain.CurrentDomain.UnhandledException += HandleExceptionWrapper;
            // Both handlers go through the wrapper methods that carry the corrupted-state
            // attributes, and both end in LogAndSendException.
            Dispatcher.UnhandledException += HandleDispatcherExceptionWrapper;

            // These switches are checked before the mutex. /Q and /So only post a broadcast
            // message for a running instance to act on, then end this process with no UI or login.
            if(e.Args.Contains("/Q"))
            {
                LogManager.Instance.LogInfo("Quit evmevo");
                NativeHelper.PostMessage((IntPtr)0xffff, NativeHelper.WM_QUIT_EVMEVO, 0, 0);
                Current.Shutdown();
                return;
            }

            // Same pattern as /Q, but with the sign-out message.
            if(e.Args.Contains("/So"))
            {
                LogManager.Instance.LogInfo("Sign out");
                NativeHelper.PostMessage((IntPtr)0xffff, NativeHelper.WM_SIGN_OUT, 0, 0);
                Current.Shutdown();
                return;
            }

            // Crash files from earlier runs are processed off the UI thread so startup is not
            // delayed. The order matters: .dmp files are compressed first, so the later upload
            // step sees the compressed files plus any dumps that failed to compress.
            var t = new Thread(() =>
            {
                // remove dump files older than seven days
                DumpFilesHelper.RemoveOlderDumps();

                // When SendCrashData is false, all four sending steps are skipped and the files
                // stay in dumpfiles. Old dumps are still pruned above.
                if (ConfigManager.AppSettings.SendCrashData)
                {
                    FindAndCompressDumpFiles();
                    FindAndSendAirbrakes();
                    FindAndSendHockeyAppLogs();
                    FindAndUploadDumpFiles();
                }
            });
            // Marked as a background thread so it never keeps the process alive after the UI has
            // exited.
            t.IsBackground = true;
            t.Start();

            // Look for EVMEVO URI's
            string relaySessionData = string.Empty;

            // Both values stay empty unless a matching URI argument is found. A later URI of the
            // same kind overwrites an earlier one.
            string meeting_pin = string.Empty;

            // Iterate through command line args looking for parameters.
            for (int i = 0; i < e.Args.Length; i++)
            {
                // Only absolute URIs whose scheme matches after ToLower are considered, so the
                // scheme test ignores case. Other arguments, such as the slash switches, are
                // skipped by this loop.
                Uri uri = null;
                if (Uri.TryCreate(e.Args[i], UriKind.Absolute, out uri) &&
                    uri.Scheme.ToLower() == "evmevo")
                {
                    // Extract and decrypt params
                    var host = uri.Host;

                    // The URI host selects the action, and unknown hosts are ignored.
                    switch (host)
                    {
                        // We're pinging evmevo to setup a relay session

                        // Pick evmevo://sso_session?sso_SESSIONDATA
                        case "sso_session":
                            // Grab the session data from the query params
                            relaySessionData = uri.Query.TrimStart(new char[] { '?' });
                            // Example: a URI with host sso_session and query "?abc" has Query
                            // "?abc". Trimming the '?' leaves relaySessionData as "abc", which
                            // later selects the SSO login instead of saved credentials.
                            LogManager.Instance.LogInfo("relay_session received");
                            break;

                        // Pick evmevo://meeting?pin=PINVALUE
                        case "meeting":
                            // Query parameters are read through the GetParams extension. A query
                            // of "?pin=123" yields a pin entry of "123".
                            var paramsForMeeting = uri.GetParams();

                            if (paramsForMeeting.ContainsKey("pin"))
                            {
                                meeting_pin = paramsForMeeting["pin"];
                                // An empty pin is logged but still stored, and every later check
                                // treats an empty pin as no pin.
                                if (String.IsNullOrEmpty(meeting_pin))
                                {
                                    LogManager.Instance.LogError("Meeting url has no pin value.");
                                }
                                LogManager.Instance.LogInfo("meeting: " + meeting_pin);
                            }
                            else
                            {
                                LogManager.Instance.LogError("Meeting url has no PIN parameter.");
                            }

                            break;

                        default:
                            break;
                    }
                }
            }

            // Only allow one instance of this app at once.
            if (!e.Args.Contains("/NOMUTEX"))
            {
                // Find the mutex
                var createdNew = false;
                // The mutex is named after the relay_url setting, so only launches pointed at the
                // same relay URL collide. createdNew is false when another process already holds a
                // mutex with that name.
                evmevoMutex = new Mutex(true, ConfigManager.AppSettings.relay_url, out createdNew);
                // Launch a secondary instance after logout
                if (!createdNew)
                {
                    // The three cases have a set priority. A meeting PIN is handed to the running
                    // instance. Otherwise, a launch without SSO data just brings the running
                    // instance forward. SSO data makes this launch ask the running instance to
                    // quit so this one can log in.
                    if (!string.IsNullOrEmpty(meeting_pin))
                    {
                        LogManager.Instance.LogInfo("An instance of Evmevo connected to this environment is already running. Shutting down this instance and bringing the previous one to foreground and passing meeting pin.");
                        // The PIN travels over the named pipe that the first instance opened in
                        // SetupIPC. A failure is only logged, and this process exits either way.
                        SendIPCMessageToJoinByPIN(meeting_pin);

                        LogManager.Instance.LogInfo("Shutting down app");
                        // Both the dispatcher and the application are told to shut down, and the
                        // return skips the rest of startup, including base.OnStartup.
                        Current.Dispatcher.InvokeShutdown();
                        Current.Shutdown();
                        return;
                    }
                    else if (string.IsNullOrEmpty(relaySessionData))
                    {
                        LogManager.Instance.LogInfo("An instance of Evmevo connected to this environment is already running. Shutting down this instance and bringing the previous one to foreground.");

                        // Bring the app window with the existing instance of Evmevo to the foreground
                        // HWND_BROADCAST = 0xffff
                        NativeHelper.PostMessage((IntPtr)0xffff, NativeHelper.WM_SHOWMAINWINDOW, 0, 0);

                        LogManager.Instance.LogInfo("Shutting down app");
                        Current.Dispatcher.InvokeShutdown();
                        Current.Shutdown();
                        return;
                    }
                    else
                    {
                        // After posting the forced-quit message, this instance carries on with
                        // startup. SetupIPC is not called on this path.
                        LogManager.Instance.LogInfo("An instance of Evmevo connected to this environment is already running. Sending a message to shut it down");

                        // Enforce the close of the previous instance
                        // HWND_BROADCAST = 0xffff
                        NativeHelper.PostMessage((IntPtr)0xffff, NativeHelper.WM_QUIT_EVMEVO_FORCE, 0, 0);
                    }
                }
                else
                {
                    // This is the first instance, so it hosts the pipe service that later launches
                    // use to pass a PIN.
                    SetupIPC();
                }
            }
            else
            {
                // With /NOMUTEX no single-instance check is made, and the pipe host is opened
                // directly.
                SetupIPC();
            }


            // Make sure we have .net 4 installed
            if (!SystemHelper.Instance.IsDotNetInstalled(4, 0, false))
            {
                #region Error Dialog

                // The message is built in three pieces: the missing full-profile text, an extra
                // sentence when only the client profile is present, and then the install
                // instructions.
                var msg = RenveDex.Properties.Resources.App_OnStartup_You_do_not_have__Net_4_0_Full_Profile_installed__;
                if (SystemHelper.Instance.IsDotNetInstalled(4, 0, true))
                {
                    msg += RenveDex.Properties.Resources.App_OnStartup_You_do_have__Net_4_0_Client_Profile_installed_though__;
                }
                msg += RenveDex.Properties.Resources.App_OnStartup_Evmevo_needs__Net_4_0_Full_installed_to_be_fully_functional__Click_the__Install_from_here__butoon_to_go_to_the_download_page__Please_install_it_and_relaunch_the_application_;

                LogManager.Instance.LogError(msg);

                DialogHelper.Instance.ShowDialogEx(null, RenveDex.Properties.Resources.App_OnStartup_Prerequisite_Check, RenveDex.Properties.Resources.App_OnStartup__Net_4_0_not_found_, msg, new string[] { RenveDex.Properties.Resources.App_OnStartup_Install_from_here, RenveDex.Properties.Resources.App_OnStartup_Cancel }, SystemIcons.Error, (ret) =>
                {
                    // The callback treats 0 as the first button in the array, the install button,
                    // which opens the download page.
                    if (ret == 0)
                    {
                        // Invoke the browser
                        ProcessStartHelper.StartProcess(RenveDex.Properties.Resources.App_OnStartup_, "Error load browser...");
                    }
                });

                // Startup ends here when the framework check fails, so no windows, clients or
                // login are created.
                Current.Shutdown();
                return;

                #endregion
            }

            // Reached only after the instance check and the framework check pass. base.OnStartup
            // raises the Startup event.
            base.OnStartup(e);

            // Remove out of date logs
            var logDuplicationThreadStart = new ThreadStart(() =>
            {
                // Old-log cleanup also runs on a background thread so it does not hold up login.
                LogHelper.RemoveOutOfDateLogs();
            });
            var logDuplicationThread = new Thread(logDuplicationThreadStart) { IsBackground = true };
            logDuplicationThread.Start();

            // Views must be registered with the window manager before any ShowWindow call below,
            // which is why registration comes before login.
            var windowManager = WindowManager.Instance;

            // Register view-model mapping at the runtime
            ReigsterAllWindows(windowManager);

            // Create the Onboarding Tasks manager if an instance doesn't already exist
            var opm = Managers.OnboardingTasksManager.Instance;

            // Add the GetEvmevoMobileTask
            opm.Add(new GetEvmevoMobileTask());

            // Add the GetSuggestedContactsTask
            opm.Add(new SuggestedContactsTask());

            // Init runs after both tasks are added, so the manager starts with the full task list.
            opm.Init();

            // Initalise screen client
            ScreenClient.Init();

            // Initalise video client
            VideoClient.Init();

            // Non-empty SSO data takes the SSO path, which skips the reachability check and the
            // saved-credentials login. The meeting PIN is not used on this path.
            if (!(relaySessionData == string.Empty))
            {
                // On success, a LoginCompletedEvent is sent. On failure, an error dialog is shown
                // and the app shuts down.
                UserManager.Instance.SSOLogin(relaySessionData,
                    (session) =>
                    {
                        LogManager.Instance.LogInfo("Successfully created a session using SSO");
                        Managers.EventManager.Instance.Send<LoginCompletedEvent>(new LoginCompletedEvent());
                    },
                    (error) =>
                    {
                        // IsAuthError separates rejected tokens from other failures. Only the log
                        // text and the dialog title differ between the two.
                        if (error.IsAuthError())
                        {
                            LogManager.Instance.LogError("Auth error while trying to use Ping relay session");
                            
                            DialogHelper.Instance.ShowDialogEx(null, RenveDex.Properties.Resources.App_OnStartup_Auth_error, RenveDex.Properties.Resources.App_OnStartup_Error_authenticating_with_Evmevo, RenveDex.Properties.Resources.App_OnStartup_Failed_to_authenticate_using_the_token_provided_by_ping, new string[] { RenveDex.Properties.Resources.App_OK }, SystemIcons.Error);
                        }
                        else
                        {
                            LogManager.Instance.LogError("Unknown error trying to use Ping relay session");
                            
                            DialogHelper.Instance.ShowDialogEx(null, RenveDex.Properties.Resources.App_OnStartup_Unknown_error, RenveDex.Properties.Resources.App_OnStartup_Error_authenticating_with_Evmevo, RenveDex.Properties.Resources.App_OnStartup_Failed_to_authenticate_using_the_token_provided_by_ping, new string[] { RenveDex.Properties.Resources.App_OK }, SystemIcons.Error);
                        }

                        // Any SSO failure closes the app; there is no fall back to the login
                        // window.
                        Current.Shutdown();
                    });
            }
            else
            {

                // check to see if we have internet access before attempting to login
                var Quit = false;

                // Repeats until the reachability check succeeds or the user picks a button other
                // than Retry. Each failed check shows the dialog again.
                while (!Quit)
                {
                    // Checked once per pass. Success leaves the loop without showing a dialog.
                    if (Managers.Reachability.NetworkReachability.Instance.Reachability().isSuccess)
                    {
                        break;
                    }
                    else
                    {
                        // With explicit shutdown mode, closing the dialog or the last window no
                        // longer ends the app. Only a Shutdown call does, so the loop and the
                        // login below keep control.
                        UIRunner.Instance.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                            {
                                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                            }));


                        DialogHelper.Instance.ShowDialogEx(null, RenveDex.Properties.Resources.App_OnStartup_No_Internet_Connection, RenveDex.Properties.Resources.App_OnStartup_There_is_no_Internet_connection_at_this_time__Would_you_like_to_try_to_connect_again_, string.Empty, new string[] { RenveDex.Properties.Resources.App_OnStartup_Retry, RenveDex.Properties.Resources.App_OnStartup_Quit }, SystemIcons.Error, (result) =>
                        {
                            // Result 0 is the first button, Retry, so the loop runs again. Any
                            // other result sets Quit, which ends the loop at its next check.
                            if (result != 0)
                            {
                                Quit = true;
                            }
                        });
                    }
                } //end while

                // Quit is true only when the user chose to stop. Windows are closed before the
                // dispatcher and the application shut down.
                if (Quit)
                {
                    LogManager.Instance.LogInfo("Shutting down app");
                    windowManager.CloseAllWindows();
                    if (Current != null)
                    {
                        Current.Dispatcher.InvokeShutdown();
                        Current.Shutdown();
                    }
                    return;
                }

                // bybass the login window to try logging in with the saved credentials
                LoginHelper.TryLogin(null, () =>
                {
                    // On success, the LoginCompletedEvent is sent before any PIN from the URI is
                    // used to join that meeting with the new session.
                    LogManager.Instance.LogInfo("Saved credentials are good. Login in complete.");

                    Managers.EventManager.Instance.Send(new LoginCompletedEvent());

                    if (!String.IsNullOrEmpty(meeting_pin))
                    {
                        MeetingPinHelper.JoinMeetingUsingPin(meeting_pin, null);
                    }
                    
                },
                (err) =>
                {
                    // Show UI based on error that results from login
                    windowManager.CreateTaskBarIcon(true);

                    // For any errors, clear the password
                    CredentialsManager.Instance.ClearPassword();

                    // On failure with a PIN, the meeting can still be joined without an account.
                    // The app either joins directly under the configured default name or opens the
                    // login window set up for a PIN join.
                    if (!String.IsNullOrEmpty(meeting_pin))
                    {
                        // When DefaultJoinByPinName is set in settings, joinByPin logs in
                        // anonymously without asking for a name.
                        string DefaultJoinByPinName = ConfigManager.AppSettings.DefaultJoinByPinName;
                        if (!String.IsNullOrEmpty(DefaultJoinByPinName))
                        {
                            joinByPin(meeting_pin, DefaultJoinByPinName);
                        }
                        else
                        {
                            // The login window model is prepared for this PIN: the PIN is
                            // prefilled, NeedDisplayPIN is false and NeedQuitAppAfterLeaveCall is
                            // true.
                            var viewModel = new LoginWindowViewModel();
                            viewModel.Title = RenveDex.Properties.Resources.App_OnStartup_Join_Meeting;
                            viewModel.IsJoinByPINVisible = true;
                            viewModel.PIN = meeting_pin;
                            viewModel.NeedDisplayPIN = false;
                            viewModel.NeedQuitAppAfterLeaveCall = true;
                            windowManager.ShowWindow(typeof(LoginWindowViewModel), viewModel);
                        }
                    }
                    else if (err.AreCredentialsMissing() || Session.IsEmailNeedsVerificationError(err))
                    {
                        // Show the initial login window
                        windowManager.ShowWindow(typeof(LoginWindowViewModel));

                        // This only happens when VerifyEmail is set and both stored credentials
                        // are non-empty. A CreateAccountProcessEvent is then sent at the
                        // VerifyEmail step, carrying those credentials.
                        if (ConfigManager.AppSettings.VerifyEmail && !String.IsNullOrEmpty(ProtectedStorageHelper.UserName) && !String.IsNullOrEmpty(ProtectedStorageHelper.Password))
                        {
                            Managers.EventManager.Instance.Send<CreateAccountProcessEvent>(new CreateAccountProcessEvent
                            {
                                CreateAccountStep = CreateAccountStep.VerifyEmail,
                                Email = ProtectedStorageHelper.UserName,
                                Password = ProtectedStorageHelper.Password
                            });

                            // Clearing and saving the flag makes the verification event a one-time
                            // step across restarts.
                            ConfigManager.AppSettings.VerifyEmail = false;
                            ConfigManager.Save();
                        }
                    }
                    else
                    {
                        // For any other failure, the dialog shows a generic title plus effect and
                        // cause texts chosen by the kind of error.
                        var loginFailed = RenveDex.Properties.Resources.ResourceManager.GetString("LoginFailed");
                        string errorEffect;
                        string errorCause;
                        // Auth errors use fixed texts about invalid saved credentials. Other
                        // errors run the reachability tests, and the result of those tests
                        // supplies the two texts.
                        if (err.IsAuthError())
                        {
                            LogManager.Instance.LogError("Saved Credentials are not good. Login in could not be completed.  Showing Login screen.");
                            errorEffect = RenveDex.Properties.Resources.ResourceManager.GetString("UnableToAuth");
                            errorCause = RenveDex.Properties.Resources.App_OnStartup_Saved_Credentials_are_invalid__Please_login_using_valid_username_and_password;
                        }
                        else
                        {
                            // executeTestsAfterFailedLogin receives the login error and returns an
                            // object whose getErrorEffect and getErrorCause give the dialog texts.
                            var result = Managers.Reachability.ReachabilityManager.Instance.executeTestsAfterFailedLogin(err);
                            errorEffect = result.getErrorEffect();
                            errorCause = result.getErrorCause();
                        }
                        // The login window is opened before the error dialog, so it is already
                        // there when the dialog is dismissed.
                        windowManager.ShowWindow(typeof(LoginWindowViewModel));

                        DialogHelper.Instance.ShowDialogEx(null, loginFailed, errorEffect, errorCause, new string[] { RenveDex.Properties.Resources.App_OnStartup_Dismiss }, SystemIcons.Error);
                    }
                });
            }
        }
        #endregion

        #region Exception Handling

        /// <summary>
        /// Wrapper to allow us to catch "dangerous" exceptions.
        /// </summary>
        /// <param name="sender">The dispatcher with the unhandled exception</param>
        /// <param name="e">The exception arguments</param>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void HandleDispatcherExceptionWrapper(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Forwards to Handle_Dispatcher_Exceptions. The attributes on this wrapper let it run
            // even for corrupted-state exceptions.
            Handle_Dispatcher_Exceptions(e);
        }

        /// <summary>
        /// Wrapper to allow us to catch "dangerous" exceptions.
        /// </summary>
        /// <param name="sender">The dispatcher with the unhandled exception</param>
        /// <param name="e">The exception arguments</param>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void HandleExceptionWrapper(object sender, UnhandledExceptionEventArgs e)
        {
            // Same forwarding, for exceptions raised at the AppDomain level.
            Handle_Domain_Exceptions(e);
        }

        /// <summary>
        /// Return the last 300 lines of the debug log in addition to the mini dump file path.
        /// </summary>
        private string GetLogData()
        {
            // Example: with dumpFileName "X" and log lines "a" and "b", the result is
            // "X\r\na\r\nb". A null dumpFileName gives an empty first line.
            var lastFewLines = LogHelper.GetLastFewLines(300);
            var logData = dumpFileName + "\r\n" + string.Join("\r\n", lastFewLines);

            return logData;
        }

        /// <summary>
        /// Sends an IPC message to open pin join meeting window for another renvedex instance
        /// </summary>
        /// <param name="message"></param>
        private void SendIPCMessageToJoinByPIN(String message)
        {
            try
            {
                // Setup a make a connection on the Named Pipe
                ChannelFactory<IIPCHelper> pipeFactory =
                  new ChannelFactory<IIPCHelper>(
                    new NetNamedPipeBinding(), new EndpointAddress(NAMEDPIPEBASEURL + "/" + WCFSERVICENAME));

                // Each call builds a new factory and channel. The call reaches the IPCHelper
                // service hosted by the first instance.
                IIPCHelper pipeProxy = pipeFactory.CreateChannel();

                // Any failure, such as no listener on the pipe, is caught below and only logged.
                pipeProxy.JoinMeetingByPIN(message);
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogError("Failed to send IPC message to join by pin. " + ex.Message);
            }
        }

        /// <summary>
        /// Sets up a IPC server to recieve calls from other instances of Evmevo after the mutex fails.
        /// </summary>
        private void SetupIPC()
        {
            try
            {
                // Setup the IPC connection - so if a second instance launches, the person gets focus on the original instance
                host = new ServiceHost(typeof(IPCHelper), new Uri(NAMEDPIPEBASEURL));
                // The relative endpoint name WCFSERVICENAME is resolved against the base address
                // NAMEDPIPEBASEURL, giving the same address that SendIPCMessageToJoinByPIN builds.
                host.AddServiceEndpoint
                    (typeof(IIPCHelper),
                     new NetNamedPipeBinding(),
                     WCFSERVICENAME);
                // If Open throws, the error is logged and the app runs on without IPC.
                host.Open();
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogError("Failed to create IPC host. " + ex.Message);
            }
        }

        /// <summary>
        /// Anonymous user login
        /// Takes PIN and Name
        /// On Success will open Roster Window
        /// on failure deals with error codes
        /// </summary>
        /// <param name="PIN"></param>
        /// <param name="DisplayName"></param>
        private void joinByPin(string PIN, string DisplayName)
        {
            // Success only logs. On failure, the error goes to HandleAnonymousLoginError with a
            // retry callback that calls joinByPin again with the same PIN and name, so each retry
            // is a fresh anonymous login.
            UserManager.Instance.AnonymousLogin(PIN, DisplayName,
                (session) =>
                {
                    LogManager.Instance.LogInfo(String.Format("Successfull anonymous login with PIN : {0}.", PIN));
                },
                (err) =>
                {

                    LoginHelper.HandleAnonymousLoginError(err, PIN, () =>
                    {
                        joinByPin(PIN, DisplayName);
                    });
                }, true);
        }

        /// <summary>
        /// Sends each .exp exception file left by earlier crashes and moves it to dumparchives. A
        /// send failure leaves the file in dumpfiles so the next start tries again.
        /// </summary>
        private void FindAndSendAirbrakes()
        {
            var dir = new DirectoryInfo(System.IO.Directory.GetCurrentDirectory() + "\\dumpfiles");
            var archiveDir = new DirectoryInfo(System.IO.Directory.GetCurrentDirectory() + "\\dumparchives");

            foreach (var file in dir.EnumerateFiles("*.exp", SearchOption.TopDirectoryOnly))
            {
                LogManager.Instance.LogInfo("Sending airbrake: " + file.Name);

                Exception ex = new Exception("Test Exception");

                try
                {
                    // Proxy address and credentials from ProxyHelper are passed so the report goes
                    // out through the configured proxy.
                    AirbrakeHelper.SendPreBuiltAirbrake(ex, file.FullName, ProxyHelper.WebProxy, ProxyHelper.ProxyUserName, ProxyHelper.ProxyPassword);
                }
                catch
                {
                    LogManager.Instance.LogError("Failed to send airbrake. Will try on the next restart");
                    // continue skips archiving, so the unsent file stays for the next start.
                    continue;
                }

                var targetFileName = Path.Combine(archiveDir.FullName, file.Name);

                try
                {
                    // An archive copy with the same name is deleted first, because File.Move
                    // throws when the destination exists.
                    if (File.Exists(targetFileName))
                    {
                        File.Delete(targetFileName);
                    }

                    // The move happens only if the source still exists. IOExceptions from the
                    // delete or the move are logged and the loop goes on.
                    if (File.Exists(file.FullName))
                    {
                        File.Move(file.FullName, targetFileName);
                        LogManager.Instance.LogInfo("Successfully archived file: " + file.Name);
                    }
                }
                catch (IOException ioex)
                {
                    LogManager.Instance.LogError("Failed to Delete/Move File. " + ioex.Message);
                }
            }
        }

        /// <summary>
        /// Sends each .halog file left by earlier crashes and moves the sent ones to dumparchives.
        /// Files that fail to send stay for the next start.
        /// </summary>
        private void FindAndSendHockeyAppLogs()
        {
            var dirFiles = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "dumpfiles"));
            var dirArchives = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "dumparchives"));

            foreach (var file in dirFiles.EnumerateFiles("*.halog", SearchOption.TopDirectoryOnly))
            {
                LogManager.Instance.LogInfo("Sending HockeyApp log: " + file.Name);

                // result records whether the send threw, and only a successful send leads to
                // archiving.
                bool result = true;
                try
                {
                    HockeyAppHelper.SendFileToHockey(file.FullName);
                    result = true;
                }
                catch (Exception ex)
                {
                    LogManager.Instance.LogError("Failed to send HockeyApp log. Will try on the next restart" + ex.Message);
                    result = false;
                }

                // Move the files
                if (result)
                {
                    LogManager.Instance.LogInfo("Upload succeeded. Trying to archive file.");

                    var targetFileName = Path.Combine(dirArchives.FullName, file.Name);
                    try
                    {
                        // Same delete-then-move as for the .exp files, since File.Move does not
                        // overwrite.
                        if (File.Exists(targetFileName))
                        {
                            File.Delete(targetFileName);
                        }

                        File.Move(file.FullName, targetFileName);
                    }
                    catch (IOException ex)
                    {
                        LogManager.Instance.LogError("Failed to Delete/Move File. " + ex.Message);
                    }

                    LogManager.Instance.LogInfo("Successfully archived file: " + file.Name);
                }
            }
        }

        /// <summary>
        /// Compresses each leftover .dmp file and deletes the original once compression returns. A
        /// failure leaves the .dmp in place, and FindAndUploadDumpFiles later uploads it
        /// uncompressed.
        /// </summary>
        private void FindAndCompressDumpFiles()
        {
            var dirFiles = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "dumpfiles"));
            var dirArchives = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "dumparchives"));

            foreach (var file in dirFiles.EnumerateFiles("*.dmp", SearchOption.TopDirectoryOnly))
            {
                try
                {
                    LogManager.Instance.LogInfo("Compressing: " + file.Name);

                    // compress the file
                    CompressionHelper.CompressToFile(file);

                    LogManager.Instance.LogInfo("Successfully compressed: " + file.Name);

                    // delete out the uncompressed file
                    File.Delete(file.FullName);

                }
                catch (Exception ex)
                {
                    // Errors are logged per file, so one bad dump does not stop the rest.
                    LogManager.Instance.LogError(string.Format("Failed to Compress: {0}, error: {1}", file.Name, ex.Message));
                }
            }
        }

        /// <summary>
        /// Runs after FindAndCompressDumpFiles. It uploads raw .dmp files first, then .dmp.gz
        /// files, both through UploadFile.
        /// </summary>
        private void FindAndUploadDumpFiles()
        {
            var dirFiles = new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(),"dumpfiles"));
            var dirArchives= new DirectoryInfo(Path.Combine(Directory.GetCurrentDirectory(), "dumparchives"));

            // upload uncompressed dump files. These could exist because of previous update failures
            foreach (var file in dirFiles.EnumerateFiles("*.dmp", SearchOption.TopDirectoryOnly))
            {
                UploadFile(dirArchives, file);
            }

            // upload the compressed files
            foreach (var file in dirFiles.EnumerateFiles("*.dmp.gz", SearchOption.TopDirectoryOnly))
            {
                UploadFile(dirArchives, file);
            }
        }

        /// <summary>
        /// Uploads one file under the key "crashdumps/" plus its name, for example
        /// crashdumps/a.dmp.gz. The file moves to the archive only on a true result; a false result
        /// or any exception leaves it in dumpfiles for the next start.
        /// </summary>
        private static void UploadFile(DirectoryInfo archiveDir, FileInfo dumpFile)
        {
            try
            {
                LogManager.Instance.LogInfo("Uploading: " + dumpFile.Name);

                if (AWSHelper.UploadToS3("crashdumps/" + dumpFile.Name, dumpFile.FullName))
                {
                    LogManager.Instance.LogInfo("Successfully uploaded: " + dumpFile.Name);

                    // move them to the archive
                    var targetFileName = Path.Combine(archiveDir.FullName, dumpFile.Name);
                    // Deleting an archive file with the same name first keeps File.Move from
                    // failing.
                    if (File.Exists(targetFileName))
                    {
                        File.Delete(targetFileName);
                    }
                    File.Move(dumpFile.FullName, targetFileName);

                    LogManager.Instance.LogInfo("Successfully archived file: " + dumpFile.Name);
                }
                else
                {
                    LogManager.Instance.LogError("Failed to upload: " + dumpFile.Name);
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogError(string.Format("Failed to upload: {0}, error: {1}", dumpFile.Name, ex.Message));
            }
        }

        /// <summary>
        /// Called by Windows Error Reporting when the app stops responding. It writes only a .halog
        /// report, with no minidump, and returns 0.
        /// </summary>
        private int HandleWERCallback(object state)
        {
            LogManager.Instance.LogError("WER called back to inform us that we stopped responding. Restarting the app.");

            // If an unhandled exception was already reported, nothing more is written.
            if (crashReported)
            {
                return 0;
            }

            try
            {
                // Tell WER that we are taking care of the error.
                ApplicationRestartRecoveryManager.ApplicationRecoveryInProgress();

                // Name the Dump File
                NameDumpFile();

                // Create a dump files
                CreateHockeyLog(new Exception("WER called back to inform us that we stopped responding. Restarting the app."));

                // Tell WER that we are finished with the recovery.
                ApplicationRestartRecoveryManager.ApplicationRecoveryFinished(true);
            }
            finally
            {
                // Runs on every exit from the try block, including when NameDumpFile or
                // CreateHockeyLog throws.
                ApplicationRestartRecoveryManager.ApplicationRecoveryFinished(false);
            }

            return 0;
        }

        /// <summary>
        /// Writes the crash files named by dumpFileName: an optional minidump, then an exception
        /// report through AirbrakeHelper. A null exception is replaced by a generic one so that a
        /// report is still sent.
        /// </summary>
        private void CreateMiniDumpAndCreateExceptionFile(string type = "", Exception ex = null)
        {
            // Example: with working directory C:\App and dumpFileName N, FileName is
            // C:\App\dumpfiles\N and the minidump goes to C:\App\dumpfiles\N.dmp.
            var FileName = string.Format("{0}\\{1}\\{2}", Directory.GetCurrentDirectory(), "dumpfiles", dumpFileName);
            var tempException = ex ?? new Exception("Application crashed without generating a managed exception");

            if (ConfigManager.AppSettings.EnableMiniDump)
            {
                var miniDumpFileName = FileName + ".dmp";
                ApplicationManagement.WINAPI.Dbghelp.MINIDUMP_TYPE minidumpType;

                LogManager.Instance.LogInfo("Creating Mini Dump");

                // MiniDumpType is parsed from settings without regard to case. An empty or unknown
                // value falls back to MiniDumpWithDataSegs.
                if (!Enum.TryParse(ConfigManager.AppSettings.MiniDumpType, true, out minidumpType))
                {
                    minidumpType = ApplicationManagement.WINAPI.Dbghelp.MINIDUMP_TYPE.MiniDumpWithDataSegs;
                }

                LogManager.Instance.LogInfo("Writing dump file: " + miniDumpFileName);

                // Write out the MiniDump
                try
                {
                    MiniDump.MiniDumpToFile(miniDumpFileName, minidumpType, IntPtr.Zero);
                }
                catch (Exception dex)
                {
                    // A dump failure is logged, and the exception report below is still sent.
                    LogManager.Instance.LogInfo(String.Format("Failed to write dump file: {0}, error: {1}", miniDumpFileName, dex.Message));
                }
            }

            var path = FileName;

            // Pending log entries are flushed before the report is written.
            LogManager.Instance.Flush();

            try
            {
                // The report receives the bare dump name and the full path without an extension.
                AirbrakeHelper.SendAirbrakeException(tempException, dumpFileName, path);
            }
            catch (Exception aex)
            {
                LogManager.Instance.LogError("Failed to write exception to file: " + aex.Message);
            }
        }

        /// <summary>
        /// When the UpgradeSettings flag is true, Upgrade is tried, with Reset as the fallback if
        /// it throws. Read errors raised here are the ConfigurationErrorsException that OnStartup
        /// catches.
        /// </summary>
        private void UpgradeSettings()
        {
            if (ConfigManager.AppSettings.UpgradeSettings)
            {
                LogManager.Instance.LogInfo("Settings upgrade needed. Being upgraded.");
                try
                {
                    ConfigManager.AppSettings.Upgrade();
                }
                catch
                {
                    LogManager.Instance.LogWarning("Failed to upgrade settings, fall back to default settings");
                    ConfigManager.AppSettings.Reset();
                }
                // The flag is cleared after either outcome and saved, so later starts skip this
                // block even when the upgrade failed.
                ConfigManager.AppSettings.UpgradeSettings = false;
                ConfigManager.Save();
            }
        }

        /// <summary>
        /// Setups all windows mapping with corresponding ViewModel Type. *
        /// Should Call Before ShowWindow to be called.
        /// </summary>
        private static void ReigsterAllWindows(IWindowManager windowManager)
        {
            // Each Register call pairs a view type with its view-model type. MeetingWindowView is
            // registered twice, once for JoinByPinViewModel and once for RosterViewModel.
            LogManager.Instance.LogInfo("Registering Windows");

            windowManager.Register(typeof(RenveDex.Views.LoginWindow), typeof(RenveDex.ViewModels.LoginWindowViewModel));
            windowManager.Register(typeof(RenveDex.Views.AppWindow), typeof(RenveDex.ViewModels.AppWindowViewModel));
            windowManager.Register(typeof(TaskbarIcon), typeof(RenveDex.ViewModels.TrayIconViewModel));
            windowManager.Register(typeof(RenveDex.Views.ContactView), typeof(RenveDex.ViewModels.ContactsViewModel));
            windowManager.Register(typeof(RenveDex.Views.ScreenClientView), typeof(RenveDex.ViewModels.ScreenClientViewModel));
            windowManager.Register(typeof(RenveDex.Views.About), typeof(RenveDex.ViewModels.AboutViewModel));
            windowManager.Register(typeof(RenveDex.Views.RoomsPickerView), typeof(RenveDex.ViewModels.RoomsPickerViewModel));
            windowManager.Register(typeof(RenveDex.Views.PresenterControlsView), typeof(RenveDex.ViewModels.PresenterControlsViewModel));
            windowManager.Register(typeof(RenveDex.Views.InviteView), typeof(RenveDex.ViewModels.InviteViewModel));
            windowManager.Register(typeof(RenveDex.Views.CreateRoomView), typeof(RenveDex.ViewModels.CreateRoomViewModel));
            windowManager.Register(typeof(RenveDex.Views.ContactsSelectorView), typeof(RenveDex.ViewModels.ContactsSelectorViewModel));
            windowManager.Register(typeof(RenveDex.Views.FeedbackView), typeof(RenveDex.ViewModels.FeedbackViewModel));
            windowManager.Register(typeof(RenveDex.Views.CallFeedbackView), typeof(RenveDex.ViewModels.CallFeedbackViewModel));
            windowManager.Register(typeof(RenveDex.Views.EditMembersView), typeof(RenveDex.ViewModels.EditMembersViewModel));
            windowManager.Register(typeof(RenveDex.Views.EditRoomView), typeof(RenveDex.ViewModels.EditRoomViewModel));
            windowManager.Register(typeof(RenveDex.Views.NetworkDiagnosticView), typeof(RenveDex.ViewModels.NetworkDiagnosticViewModel));
            windowManager.Register(typeof(RenveDex.Views.SettingsView), typeof(RenveDex.ViewModels.SettingsViewModel));
            windowManager.Register(typeof(RenveDex.Views.WindowsImageViewer), typeof(RenveDex.ViewModels.WindowsImageViewerViewModel));
            windowManager.Register(typeof(RenveDex.Views.SaveAttachmentView), typeof(RenveDex.ViewModels.SaveAttachmentViewModel));
            windowManager.Register(typeof(RenveDex.Views.GetEvmevoMobileView), typeof(RenveDex.ViewModels.GetEvmevoMobileViewModel));
            windowManager.Register(typeof(RenveDex.Views.ScheduleMeetingView), typeof(RenveDex.ViewModels.ScheduleMeetingViewModel));
            windowManager.Register(typeof(RenveDex.Views.EnableMeetAtEvmevoComView), typeof(RenveDex.ViewModels.EnableMeetAtEvmevoComViewModel));
            windowManager.Register(typeof(RenveDex.Views.SuggestedContacts), typeof(RenveDex.ViewModels.SuggestedContactsViewModel));
            windowManager.Register(typeof(RenveDex.Views.MeetingWindowView), typeof(RenveDex.ViewModels.JoinByPinViewModel));
            windowManager.Register(typeof(RenveDex.Views.ScheduleDialogView), typeof(RenveDex.ViewModels.ScheduleDialogViewModel));
            windowManager.Register(typeof(RenveDex.Views.SignInWithPingIdentityView), typeof(RenveDex.ViewModels.SignInWithPingIdentityViewModel));
            windowManager.Register(typeof(RenveDex.Views.StartNewMeetingView), typeof(RenveDex.ViewModels.StartNewMeetingViewModel));
            windowManager.Register(typeof(RenveDex.Views.JoinMeetingView), typeof(RenveDex.ViewModels.JoinMeetingViewModel));
            windowManager.Register(typeof(RenveDex.Views.ScreenSharePausedView), typeof(RenveDex.ViewModels.ScreenSharePausedViewModel));
            windowManager.Register(typeof(RenveDex.Views.MeetingWindowView), typeof(RenveDex.ViewModels.RosterViewModel));
            windowManager.Register(typeof(RenveDex.Views.AudioAndVideoSettingsView), typeof(RenveDex.ViewModels.AudioAndVideoSettingsViewModel));
            windowManager.Register(typeof(RenveDex.Views.VideoSideBarView), typeof(RenveDex.ViewModels.VideoClientViewModel));
            windowManager.Register(typeof(RenveDex.Views.UpdatePersonalizedLinkView), typeof(RenveDex.ViewModels.UpdatePersonalizedLinkViewModel));
            windowManager.Register(typeof(RenveDex.Views.SearchView), typeof(RenveDex.ViewModels.SearchViewModel));
            windowManager.Register(typeof(RenveDex.Views.ContactCustomerCareView), typeof(RenveDex.ViewModels.ContactCustomerCareViewModel));
            windowManager.Register(typeof(RenveDex.Views.PasswordRequiredView), typeof(RenveDex.ViewModels.PasswordRequiredViewModel));
            windowManager.Register(typeof(RenveDex.Views.ContactSelectView), typeof(RenveDex.ViewModels.ContactSelectViewModel));
            windowManager.Register(typeof(RenveDex.Views.ProxySettings), typeof(RenveDex.ViewModels.ProxySettingsViewModel));
        }

        #endregion

        /// <summary>
        /// Releases UserManager handles, terminates the screen and video clients and releases the
        /// idle-timeout system action. It then closes the pipe host if one was created, before the
        /// base class finishes the exit.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            //clear composite handles
            UserManager.Instance.ReleaseHandles();

            //release video and screen client
            ScreenClient.Terminate();
            VideoClient.Terminate();

            SystemHelper.Instance.ReleaseSystemActionWhenIdleTimeout();

            // host is null whenever SetupIPC never ran, such as on the forced-quit path.
            if (host != null)
            {
                host.Close();
            }
            base.OnExit(e);
        }

        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void Handle_Dispatcher_Exceptions(DispatcherUnhandledExceptionEventArgs ex)
        {
            // Logs a marker line, then passes the dispatcher's exception to LogAndSendException.
            LogManager.Instance.LogError("Dispatcher UnHandled Exception");

            // log and send the exception
            LogAndSendException(ex.Exception);
        }

        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        void Handle_Domain_Exceptions(UnhandledExceptionEventArgs e)
        {
            LogManager.Instance.LogError("Dispatcher UnHandled Exception");

            // ExceptionObject is typed as object and may not be an Exception. In that case nothing
            // is reported.
            var ex = e.ExceptionObject as Exception;
            if (ex == null)
            {
                return;
            }

            // log and send the exception
            LogAndSendException(ex);
        }

        /// <summary>
        /// Reports one crash per run. The first call logs process details and the exception, names
        /// the dump and writes the minidump, the exception report and the .halog file. It then sets
        /// crashReported, so later calls return at once.
        /// </summary>
        private void LogAndSendException(Exception ex)
        {
            if (crashReported)
            {
                return;
            }

            // A BadImageFormatException also shows a dialog asking the user to reinstall, before
            // the normal reporting.
            var badImageFormatException = ex as BadImageFormatException;

            if (badImageFormatException != null)
            {
                DialogHelper.Instance.ShowDialogEx(null, RenveDex.Properties.Resources.App_LogAndSendException_Bad_file, badImageFormatException.Message, RenveDex.Properties.Resources.App_LogAndSendException_Please_uninstall_and_reinstall_Evmevo__If_that_does_not_solve_your_problem__please_contact_Evmevo_Support, new string[] { RenveDex.Properties.Resources.App_LogAndSendException_Ok }, SystemIcons.Error);
            }

            // The idle-timeout system action is released before the crash work, just as on a
            // normal exit.
            SystemHelper.Instance.ReleaseSystemActionWhenIdleTimeout();

            // The working set, handle count and the two GetGuiResources results are captured for
            // the process-details log line below, where they appear as the GDI and User counts.
            Process currentProcess = Process.GetCurrentProcess();

            var currentProcessMemory = currentProcess.WorkingSet64;
            var processHandles = currentProcess.HandleCount;
            var currentProcessGDIResources = (int)NativeHelper.GetGuiResources(currentProcess.Handle, 0u);
            var currentProcessUserResources = (int)NativeHelper.GetGuiResources(currentProcess.Handle, 1u);

            LogManager.Instance.LogInfo("****Modules****");

            // Enumerating modules or reading their version info can throw. Such an error is logged
            // and reporting continues.
            try
            {
                foreach (ProcessModule module in currentProcess.Modules)
                {
                    LogManager.Instance.LogInfo(String.Format("Name: {0}, Version: {1}", module.FileName, module.FileVersionInfo.FileVersion));
                }
            }
            catch (Exception modEx)
            {
                LogManager.Instance.LogError(String.Format("Exception while getting loaded modules: {0}.", modEx.Message));
            }

            LogManager.Instance.LogInfo("****Modules****");

            LogManager.Instance.LogInfo(string.Format("****** Current Process details: Memory - {0}, Process Handles - {1}, GDI Handles - {2}, User GUI objects - {3} *****", currentProcessMemory, processHandles, currentProcessGDIResources, currentProcessUserResources));

            LogManager.Instance.LogError("******** Evmevo encountered an unhandled exception **********");
            LogManager.Instance.LogError(ex.ToString());

            // Name the Dump File
            NameDumpFile();

            // Only the first inner exception gets its own log entry. ex.ToString above already
            // includes the inner chain.
            if (ex.InnerException != null)
            {
                LogManager.Instance.LogError("******Inner exception*********");
                LogManager.Instance.LogError(ex.InnerException.ToString());
            }

            // Create a dump files
            CreateMiniDumpAndCreateExceptionFile("Exception", ex);
            // Runs after NameDumpFile and the minidump step, so all the crash files share one base
            // name.
            CreateHockeyLog(ex);

            // Set last, after all writers have run, so only a completed report blocks later ones.
            crashReported = true;
        }

        /// <summary>
        /// Creates the display name for the generated dump file
        /// </summary>
        private void NameDumpFile()
        {
            // The name is a UTC timestamp in yyyyMMddTHHmmss form, then "_Exception_", then a GUID
            // as 32 hex digits without hyphens. The GUID keeps names unique even within the same
            // second.
            dumpFileName = string.Format("{0}_{1}_{2}", DateTime.UtcNow.ToString("yyyyMMddTHHmmss"), "Exception", Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Creates the HockeyApp log file
        /// </summary>
        /// <param name="e">the exception</param>
        private void CreateHockeyLog(Exception e)
        {
            // Example: with working directory C:\App and dumpFileName N, the file is
            // C:\App\dumpfiles\N.halog, which FindAndSendHockeyAppLogs picks up on a later start.
            var FileName = string.Format("{0}\\{1}\\{2}.{3}", Directory.GetCurrentDirectory(), "dumpfiles", dumpFileName, "halog");

            try
            {
                LogManager.Instance.LogInfo("Inside HockeyAppLogcreate");
                // The text from GetLogData, the dump name plus the last 300 log lines, is saved
                // along with the exception. Failures are logged and not rethrown, since this runs
                // while handling a crash.
                HockeyAppHelper.SaveToFile(e, GetLogData(), FileName);
            }
            catch (Exception exp)
            {
                LogManager.Instance.LogError("Failed to write exception to file: " + exp.Message);
            }
        }
    }
}
