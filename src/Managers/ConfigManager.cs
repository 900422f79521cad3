/*
 * Holds one static Settings object, defaulting to Settings.Default, that callers read through
 * AppSettings; SetMock swaps it for a test double and ResetMock restores the default. Save writes
 * the settings, then reloads them, and logs any failure rather than rethrowing it. GetEnvironment
 * maps the first host label of relay_url to an environment.
 */
using RenveDex.Properties;
using System;

namespace RenveDex.Managers
{
    public class ConfigManager
    {
        internal static Settings AppSettings
        {
            get { return settings; }
        }

        internal static void SetMock(Settings mock)
        {
            settings = mock;
        }
        internal static void ResetMock()
        {
            settings = Settings.Default;
        }
        internal static void Save()
        {
            try
            {
                settings.Save();
                settings.Reload();
            }
            catch (Exception ex)
            {
                LogManager.Instance.LogError("Encountered an error trying to save Config. Exception details. " + ex.Message); 
            }
        }
        private static Settings settings = Settings.Default;

        public enum Environment { Unknown, Production, Staging, Integration }
        public static Environment GetEnvironment()
        {
            var relayUrlSettings = ConfigManager.AppSettings.relay_url;
            
            // A host whose first label is stage maps to Staging below, in any letter case since
            // the label is upper-cased first.
            var relayUrl = new Uri(relayUrlSettings).Host.Split('.')[0];
            switch (relayUrl.ToUpper())
            {
                case "API":
                    return Environment.Production;
                case "STAGE":
                    return Environment.Staging;
                case "INTEGRATION":
                    return Environment.Integration;
                default:
                    return Environment.Unknown;
            }
        }
    }
}
