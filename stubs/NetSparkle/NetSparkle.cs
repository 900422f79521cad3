// Stand-in for NetSparkle (namespace AppLimit.NetSparkle), the auto-updater, which no registry
// here serves. Sparkle reads the appcast (an RSS feed whose items carry a sparkle:version and an
// enclosure with the download URL and its sparkle:dsaSignature) at the URL it is given, compares
// the newest version with the running program's, and NetSparkleCheckAndInstall.CheckDSA checks a
// downloaded file against the item's DSA signature with the public key NetSparkle_DSA.pub that
// ships beside the program. It holds only the members EvmevoUpgradeManager calls.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace AppLimit.NetSparkle
{
    public class NetSparkleConfiguration
    {
        public NetSparkleConfiguration(string installedVersion)
        {
            InstalledVersion = installedVersion;
        }

        public string InstalledVersion { get; private set; }
    }

    public class NetSparkleAppCastItem
    {
        public string Version { get; set; }
        public string DownloadLink { get; set; }
        public string DSASignature { get; set; }
    }

    public class Sparkle : IDisposable
    {
        private static readonly XNamespace SparkleNs = "http://www.andymatuschak.org/xml-namespaces/sparkle";

        private readonly string appcastUrl;

        public Sparkle(string appcastUrl, string channel)
        {
            this.appcastUrl = appcastUrl;
        }

        public bool ShowDiagnosticWindow { get; set; }
        public bool EnableServiceMode { get; set; }
        public bool EnableSilentMode { get; set; }
        public IWebProxy Proxy { get; set; }

        public NetSparkleConfiguration GetApplicationConfig()
        {
            var assembly = Assembly.GetEntryAssembly();
            if (assembly == null) return null;
            return new NetSparkleConfiguration(assembly.GetName().Version.ToString());
        }

        public bool IsUpdateRequired(NetSparkleConfiguration config, out NetSparkleAppCastItem latestVersion)
        {
            latestVersion = null;
            try
            {
                string xml;
                using (var client = new WebClient { Proxy = Proxy })
                {
                    xml = client.DownloadString(appcastUrl);
                }
                latestVersion = XDocument.Parse(xml).Descendants("item")
                    .Select(item => item.Element("enclosure"))
                    .Where(enclosure => enclosure != null)
                    .Select(enclosure => new NetSparkleAppCastItem
                    {
                        Version = (string)enclosure.Attribute(SparkleNs + "version"),
                        DownloadLink = (string)enclosure.Attribute("url"),
                        DSASignature = (string)enclosure.Attribute(SparkleNs + "dsaSignature")
                    })
                    .Where(item => item.Version != null && item.DownloadLink != null)
                    .OrderByDescending(item => new Version(item.Version))
                    .FirstOrDefault();
            }
            catch (Exception)
            {
                return false;
            }
            return latestVersion != null && new Version(latestVersion.Version) > new Version(config.InstalledVersion);
        }

        /// <summary>
        /// Does nothing here, since this stub starts no background update loop; NetSparkle's
        /// Sparkle stops its loop when disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class NetSparkleCheckAndInstall
    {
        public static bool CheckDSA(Sparkle sparkle, NetSparkleAppCastItem item, string fileName)
        {
            var keyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetSparkle_DSA.pub");
            if (string.IsNullOrEmpty(item.DSASignature) || !File.Exists(keyFile) || !File.Exists(fileName))
            {
                return false;
            }
            try
            {
                using (var dsa = new DSACryptoServiceProvider())
                {
                    dsa.FromXmlString(File.ReadAllText(keyFile));
                    return dsa.VerifyData(File.ReadAllBytes(fileName), Convert.FromBase64String(item.DSASignature));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
