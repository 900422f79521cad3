using System;
using Microsoft.Win32;
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    public class SpellCheckHelper
    {
        private static readonly SpellCheckHelper _instance;

        /// <summary>
        /// Indicates if the spell check feature is enabled or disabled.
        /// </summary>
        private static bool _enabled = true;

        public static SpellCheckHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Singleton constructor.
        /// </summary>
        static SpellCheckHelper()
        {
            // The flag is computed once per process here, and Enabled never changes afterwards.
            _instance = new SpellCheckHelper();

            // determine if we need to turn spell check off or not
            _enabled = CalcEnabled();
        }

        /// <summary>
        /// Checks if the spell check is disabled in config and
        /// the platform where we are is the one configured in config.
        /// </summary>
        private static bool CalcEnabled()
        {
            float configVersion;

            // Spell check is disabled only when the setting parses and the installed version is at
            // or above it. With a setting of "6.2", an installed "6.3" disables it and "6.1"
            // leaves it on. Parsing uses the current culture.
            return (
                       // the version to disable spell checking was not found or could not be parsed
                       float.TryParse(ConfigManager.AppSettings.DisableSpellCheckVersionAndAbove, out configVersion) == false ||
                       // the installed version is less that configVersion
                       InstalledGreaterThanOrEqualTo(configVersion) == false
                   );
        }

        /// <summary>
        /// Checks if the installed OS version is greater than or equal to the specified one.
        /// </summary>
        /// <param name="configVersion">Version to check, parsed from the configuration.</param>
        /// <returns>True if installed version is greater or equal than configVersion, false otherwise.</returns>
        private static bool InstalledGreaterThanOrEqualTo(float configVersion)
        {
            RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
            float installedVersion;
            // The registry value holds major.minor as text, so only those two parts are compared,
            // as a float.
            if (float.TryParse((string) reg.GetValue("CurrentVersion"), out installedVersion))
            {
                LogManager.Instance.LogInfo(string.Format("SpellCheckHelper installed version {0}, config version {1}", installedVersion.ToString(), configVersion.ToString()));
                return (installedVersion >= configVersion);
            }
            // An unparsable installed version counts as at or above the setting, so spell check is
            // then disabled.
            return true;
        }

        /// <summary>
        /// Exposes the enabled state.
        /// </summary>
        public static bool Enabled
        {
            get { return _enabled; }
        }
    }
}
