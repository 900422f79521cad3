/*
 * Maps the configured build environment to two string forms: a dash-led suffix for file and folder
 * names, and a dot-terminated prefix. Staging and Integration get their own values; every other
 * environment gets an empty string.
 */
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    public static class EnvironmentHelper
    {
        /// <summary>
        /// Get the files/folder suffix for the build current environment
        /// </summary>
        public static string GetEnvironmentSuffix()
        {
            switch (ConfigManager.GetEnvironment())
            {
                case ConfigManager.Environment.Staging:
                    return "-stage";
                case ConfigManager.Environment.Integration:
                    return "-integration";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the suffix, this form has no leading dash and ends with a dot, e.g. "stage." for
        /// Staging.
        /// </summary>
        public static string GetCurrentEnvironment()
        {
            switch (ConfigManager.GetEnvironment())
            {
                case ConfigManager.Environment.Staging:
                    return "stage.";
                case ConfigManager.Environment.Integration:
                    return "integration.";
                default:
                    return string.Empty;
            }
        }
    }
}
