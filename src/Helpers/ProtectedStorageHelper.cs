/*
 * Reads and writes credential and conversation settings through ConfigManager, encrypting each
 * value on set and decrypting it on get. Every setter saves the settings at once, and reads never
 * return null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    /// <summary>
    /// Keeps credentials in the settings encrypted with DPAPI for the current Windows user.
    /// </summary>
    public static class ProtectedStorageHelper
    {
        /// <summary>
        /// Like ProxyUserName and ProxyPassword, this value is encrypted even though its setting
        /// name has no Protected prefix.
        /// </summary>
        public static string UserName
        {
            get { return Unprotect(ConfigManager.AppSettings.UserName); }
            set { ConfigManager.AppSettings.UserName = Protect(value); ConfigManager.Save(); }
        }

        public static string Password
        {
            get { return Unprotect(ConfigManager.AppSettings.ProtectedPassword); }
            set { ConfigManager.AppSettings.ProtectedPassword = Protect(value); ConfigManager.Save(); }
        }

        public static string AuthToken
        {
            get { return Unprotect(ConfigManager.AppSettings.ProtectedAuthToken); }
            set { ConfigManager.AppSettings.ProtectedAuthToken = Protect(value); ConfigManager.Save(); }
        }

        public static string ActiveConversations
        {
            get { return Unprotect(ConfigManager.AppSettings.ProtectedActiveConversations); }
            set { ConfigManager.AppSettings.ProtectedActiveConversations = Protect(value); ConfigManager.Save(); }
        }

        public static string ProxyUserName
        {
            get { return Unprotect(ConfigManager.AppSettings.ProxyUserName); }
            set { ConfigManager.AppSettings.ProxyUserName = Protect(value); ConfigManager.Save(); }
        }

        public static string ProxyPassword
        {
            get { return Unprotect(ConfigManager.AppSettings.ProxyPassword); }
            set { ConfigManager.AppSettings.ProxyPassword = Protect(value); ConfigManager.Save(); }
        }

        private static string Protect(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Null and empty are both stored as empty and read back as empty, so the two can't
                // be told apart.
                return string.Empty;
            }
            // DPAPI output is binary, so it is stored as Base64 text; no extra entropy is used.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser));
        }

        private static string Unprotect(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            try
            {
                // Fails when the text isn't Base64 or was encrypted under another Windows user, as
                // with a plain value or a settings file copied from another account.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                // The error is logged and empty returned, so an unreadable setting reads like one
                // never set.
                LogManager.Instance.LogError("Failed to read a protected setting: " + ex.Message);
                return string.Empty;
            }
        }
    }
}
