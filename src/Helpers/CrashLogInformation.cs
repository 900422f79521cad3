/*
 * Gathers environment details and formats them as "Key: value" lines for a crash log header. The
 * details are the package namespace, entry assembly version, OS name and Windows version. Each
 * property is computed again on every read. CreateString reads them all, skips blank ones, adds
 * the current UTC time, and adds ProductID only if other code has set it.
 */
using System;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace RenveDex.Helpers
{
    /// <summary>
    /// Encapuslates information/metadata about the environment 
    /// </summary>
    public class CrashLogInformation
    {
        /// <summary>
        /// Public mutable static that is set from outside; CreateString includes it only when it is
        /// not blank.
        /// </summary>
        public static String ProductID;

        /// <summary>
        /// Name of the package using HockeyApp
        /// </summary>
        public static string PackageName
        {
            get
            {
                // Uses the namespace of the running WPF Application subclass, so reading it throws
                // when Application.Current is null.
                return System.Windows.Application.Current.GetType().Namespace;
            }
        }

        /// <summary>
        /// Version of the package using HockeyApp
        /// </summary>
        public static string Version
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); }
        }

        public static string OperatingSystem
        {
            get { return "Windows"; }
        }

        public static string Windows
        {
            get
            {
                try
                {
                    // Joins CurrentVersion and CurrentBuild and appends ".0", e.g. 6.3 and 9600
                    // give "6.3.9600.0". If the key cannot be opened, registry is null and the
                    // exception from GetValue is swallowed, so the fallback below is used.
                    using (RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                    {
                        return registry.GetValue("CurrentVersion") + "." +
                               registry.GetValue("CurrentBuild") + ".0";
                    }
                }
                catch
                {
                }
                // Fallback value: the Environment OS version, then a space, then the service pack
                // text.
                return Environment.OSVersion.Version.ToString() + " " + Environment.OSVersion.ServicePack;
            }
        }

        public static string CreateString()
        {
            // Each property getter runs twice below, once for the blank check and once for the
            // value, so the registry is read twice for the Windows line.
            var builder = new StringBuilder();

            if (!String.IsNullOrWhiteSpace(PackageName))
                builder.AppendFormat("Package: {0}\n", PackageName);
            if (!String.IsNullOrWhiteSpace(Version))
                builder.AppendFormat("Version: {0}\n", Version);
            if (!String.IsNullOrWhiteSpace(OperatingSystem))
                builder.AppendFormat("OS: {0}\n", OperatingSystem);
            if (!String.IsNullOrWhiteSpace(Windows))
                builder.AppendFormat("Windows: {0}\n", Windows);

            // The date line is always written, unlike the other lines, and uses the round-trip "o"
            // format.
            builder.AppendFormat("Date: {0}\n", DateTime.UtcNow.ToString("o"));

            if (!String.IsNullOrWhiteSpace(ProductID))
                builder.AppendFormat("Product-ID: {0}\n", ProductID);

            return builder.ToString();
        }
    }
}
