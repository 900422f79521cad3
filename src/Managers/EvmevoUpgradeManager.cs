/*
 * Checks an appcast feed through NetSparkle for a newer build, downloads the installer into the
 * temp folder, verifies it, and starts it before exiting the app. One lazily created instance
 * holds the Sparkle client, whose URL comes from settings along with the current environment name.
 * CheckIsUpdateRequired stores the latest appcast item in _latestVersion, which DownloadFile then
 * uses for the link and the verification. DownloadFile therefore runs the check itself before
 * downloading. Progress, the saved file path or an error go back to the caller through callbacks.
 */
using AppLimit.NetSparkle;
using RenveDex.Helpers;
using RenveDex.Properties;
using System;
using System.Diagnostics;
using System.Net;
using SysDiag = System.Drawing;

namespace RenveDex.Managers
{
    public class EvmevoUpgradeManager : IDisposable
    {
        private Sparkle _sparkle;
        private NetSparkleAppCastItem _latestVersion;

        private EvmevoUpgradeManager()
        {
            _sparkle = new Sparkle(ConfigManager.AppSettings.SparkleUrl, ConfigManager.GetEnvironment().ToString())
            {
                ShowDiagnosticWindow = true,
                EnableServiceMode = true,
                EnableSilentMode = true,
                Proxy = ProxyHelper.WebProxy
            };
        }

        #region Singleton

        private static EvmevoUpgradeManager _instance;

        public static EvmevoUpgradeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EvmevoUpgradeManager();
                }
                return _instance;
            }
        }

        #endregion Singleton

        /// <summary>
        /// Returns false without asking whether an update is required when the application config
        /// cannot be read; otherwise it logs the installed and appcast versions and returns
        /// Sparkle's answer.
        /// </summary>
        public bool CheckIsUpdateRequired()
        {
            var config = _sparkle.GetApplicationConfig();
            if (config == null)
            {
                LogManager.Instance.LogWarning("Failed to get sparkle application config, skip upgrading.");
                return false;
            }

            var isUpdateRequired = _sparkle.IsUpdateRequired(config, out _latestVersion);

            if (_latestVersion == null)
            {
                LogManager.Instance.LogError("Failed to get the appcast version, skip upgrading.");
            }
            else
            {
                LogManager.Instance.LogInfo(string.Format("local installed version is {0}, appcast version to install is {1}, update required is {2}",
                                            config.InstalledVersion, _latestVersion.Version, isUpdateRequired));
            }

            return isUpdateRequired;
        }

        /// <summary>
        /// The bool passed to error is true for a cancelled download or failed verification, and
        /// false when no update is needed or setup throws. The default timeout of zero means no
        /// limit.
        /// </summary>
        public void DownloadFile(Action<int> process, Action<String> success, Action<bool, Exception> error, TimeSpan timeout = default(TimeSpan))
        {
            if (!CheckIsUpdateRequired())
            {
                error(false, new InvalidOperationException("No latest version found"));
                return;
            }

            try
            {
                // The local name is the last segment of the link: a link ending in
                // /files/setup.exe is saved as setup.exe under the expanded %temp% folder.
                var nameItems = _latestVersion.DownloadLink.Split(new[] { '/' });
                var plainFileName = nameItems[nameItems.Length - 1];
                var fileName = Environment.ExpandEnvironmentVariables("%temp%\\" + plainFileName);

                var client = new WebClient();
                client.Proxy = ProxyHelper.WebProxy;
                // The timeout is only checked when a progress event arrives, so a download that
                // stops reporting progress is not cancelled by it.
                var clock = timeout == default(TimeSpan) ? null : Stopwatch.StartNew();
                client.DownloadProgressChanged += (o, e) =>
                {
                    if (clock != null && clock.Elapsed > timeout)
                    {
                        // Cancelling makes DownloadFileCompleted fire with Cancelled set, which
                        // reports through error; the progress callback is skipped for this event.
                        client.CancelAsync();
                        return;
                    }
                    process(e.ProgressPercentage);
                };
                client.DownloadFileCompleted += (o, e) =>
                {
                    if (e.Cancelled || e.Error != null)
                    {
                        error(e.Cancelled, e.Error);
                    }
                    else
                    {
                        // The file reaches success only after NetSparkle's DSA check against the
                        // appcast item passes.
                        if (NetSparkleCheckAndInstall.CheckDSA(_sparkle, _latestVersion, fileName))
                            success(fileName);
                        else
                            error(true, new ApplicationException("CheckDSA failed"));
                    }

                    // Disposed here after every completed outcome, since the client is not in a
                    // using block.
                    client.Dispose();
                };
                client.DownloadFileAsync(new Uri(_latestVersion.DownloadLink), fileName);
            }
            catch (Exception exception)
            {
                // Catches failures while starting the download, such as a bad link; later failures
                // arrive through DownloadFileCompleted.
                error(false, exception);
            }
        }

        public void InstallUpgrade(string fileName, bool autoStart = true)
        {
            LogManager.Instance.LogInfo("Start installing the upgrade...");
            try
            {
                // When autoStart is false, /nas is added before /silent; the installer runs hidden
                // and without the shell.
                Process.Start(new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = autoStart ? "/silent" : "/nas /silent",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false
                });
            }
            catch (Exception e)
            {
                LogManager.Instance.LogError("Failed to install the upgrade..." + e.Message);
                DialogHelper.Instance.ShowDialogEx(null, 
                                                    Resources.EvmevoUpgradeManager_InstallUpgrade_Install_Upgrade_Error,
                                                    Resources.EvmevoUpgradeManager_InstallUpgrade_Failed_to_Install_the_Upgrade,
                                                     Resources.EvmevoUpgradeManager_InstallUpgrade_Evmevo_has_been_blocked_by_group_policy__For_more_information__contact_your_system_administrator_,
                                                     new string[] { Resources.EvmevoUpgradeManager_InstallUpgrade_OK }, SysDiag.SystemIcons.Error);
            }
            // Runs after a successful launch and after the failure dialog alike, so the app exits
            // here on both paths.
            Environment.Exit(0);
        }

        public void Dispose()
        {
            _sparkle.Dispose();
        }
    }
}
