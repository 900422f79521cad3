/*
 * Turns launch at Windows sign-in on or off through a value under the current user's Run key, and
 * turns it on once for a first run, recorded by a marker value under the application's own key.
 * Registry write failures are logged and reported in an error dialog.
 */
using System;
using System.Drawing;
using System.Reflection;
using Microsoft.Win32;
using RenveDex.Managers;
using RenveDex.Properties;

namespace RenveDex.Helpers
{
    public static class StartAtLoginHelper
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string EvmevoKey = @"Software\Evmevo";
        private const string ValueName = "Evmevo";
        private const string FirstTimeValueName = "StartAtLoginSet";

        public static bool GetStartAtLogin()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKey, false))
            {
                // Only the value's presence counts, so a path pointing elsewhere still reads as
                // on; a missing Run key reads as off.
                return key != null && key.GetValue(ValueName) != null;
            }
        }

        public static void UpdateStartAtLogin(bool startAtLogin)
        {
            try
            {
                // CreateSubKey opens the key for writing, creating it when absent.
                using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    if (startAtLogin)
                    {
                        // Quoted so a path with spaces is read as one command.
                        key.SetValue(ValueName, "\"" + Assembly.GetExecutingAssembly().Location + "\"");
                    }
                    else
                    {
                        // false stops an exception when the value is already gone.
                        key.DeleteValue(ValueName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleSetRegistryKeyException(ex);
            }
        }

        /// <summary>
        /// Turns start at login on once, the first time a user signs in on this computer.
        /// </summary>
        public static void SetStartAtLoginForFirstTime()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(EvmevoKey))
                {
                    // The marker, not the Run value, decides, so a user who later turned start at
                    // login off isn't turned back on.
                    if (key.GetValue(FirstTimeValueName) == null)
                    {
                        UpdateStartAtLogin(true);
                        // UpdateStartAtLogin handles its own errors, so the marker is written even
                        // when registering failed, and the attempt isn't repeated.
                        key.SetValue(FirstTimeValueName, 1, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleSetRegistryKeyException(ex);
            }
        }

        private static void HandleSetRegistryKeyException(Exception ex)
        {
            LogManager.Instance.LogError("Failed to modify the registry: " + ex.Message);
            DialogHelper.Instance.ShowDialogEx(null,
                Resources.StartAtLoginHelper_HandleSetRegistryKeyException_Unable_to_Modify_Registry,
                Resources.StartAtLoginHelper_HandleSetRegistryKeyException_Evmevo_has_been_blocked_from_modifying_the_registry__Contact_your_system_administrator_,
                string.Empty,
                new[] { Resources.StartAtLoginHelper_HandleSetRegistryKeyException_OK },
                SystemIcons.Error,
                null);
        }
    }
}
