using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    /// <summary>
    /// Reports exceptions to Airbrake (notifier API v2, XML notices). A crash writes its notice beside the
    /// dump file (*.exp) and the next start sends it with SendPreBuiltAirbrake.
    /// </summary>
    public static class AirbrakeHelper
    {
        private const string AirbrakeUrl = "https://api.airbrake.io/notifier_api/v2/notices";

        /// <summary>
        /// Writes the notice to path.exp, or sends it at once when no path is given.
        /// </summary>
        public static void SendAirbrakeException(Exception ex, string dumpFileName, string path)
        {
            // The notice is built before the branch, so a saved .exp holds the same XML that would
            // be sent now.
            var notice = CreateNotice(ex, dumpFileName);
            if (!string.IsNullOrEmpty(path))
            {
                // For example, path C:\dumps\a.dmp is saved as C:\dumps\a.dmp.exp.
                notice.Save(path + ".exp");
                return;
            }

            // Send failures are logged, not rethrown.
            try
            {
                Send(notice.ToString(), ProxyHelper.WebProxy, ProxyHelper.ProxyUserName, ProxyHelper.ProxyPassword);
            }
            catch (Exception sendEx)
            {
                LogManager.Instance.LogError("Failed to send airbrake: " + sendEx.Message);
            }
        }

        /// <summary>
        /// Sends a notice written earlier by SendAirbrakeException; throws when it can't be sent.
        /// </summary>
        public static void SendPreBuiltAirbrake(Exception ex, string fileName, IWebProxy proxy, string proxyUserName, string proxyPassword)
        {
            // Posts the file's text unchanged; a missing or unreadable file throws from
            // ReadAllText.
            Send(File.ReadAllText(fileName), proxy, proxyUserName, proxyPassword);
        }

        private static void Send(string notice, IWebProxy proxy, string proxyUserName, string proxyPassword)
        {
            using (var client = new WebClient())
            {
                client.Proxy = proxy;
                // Credentials are set on the proxy object itself, so a proxy must be given
                // whenever a user name is.
                if (!string.IsNullOrEmpty(proxyUserName))
                {
                    client.Proxy.Credentials = new NetworkCredential(proxyUserName, proxyPassword);
                }
                client.Headers[HttpRequestHeader.ContentType] = "text/xml";
                client.UploadString(AirbrakeUrl, notice);
            }
        }

        private static XDocument CreateNotice(Exception ex, string dumpFileName)
        {
            // GetFrames can return null for an exception with no trace, so an empty array stands
            // in.
            var frames = new StackTrace(ex, true).GetFrames() ?? new StackFrame[0];
            var backtrace = new XElement("backtrace", frames.Select(frame => new XElement("line",
                new XAttribute("method", frame.GetMethod() == null ? "unknown" : frame.GetMethod().DeclaringType + "." + frame.GetMethod().Name),
                new XAttribute("file", frame.GetFileName() ?? string.Empty),
                new XAttribute("number", frame.GetFileLineNumber()))));
            // The notice always carries at least one backtrace line, a placeholder when no frames
            // exist.
            if (!backtrace.HasElements)
            {
                backtrace.Add(new XElement("line", new XAttribute("method", "unknown"), new XAttribute("file", string.Empty), new XAttribute("number", 0)));
            }

            // The assembly version fills both the notifier version and app-version.
            var version = typeof(AirbrakeHelper).Assembly.GetName().Version.ToString();
            // The request url names the dump file, linking the notice to its dump.
            var notice = new XElement("notice", new XAttribute("version", "2.3"),
                new XElement("api-key", ConfigManager.AppSettings.AirbrakeApiKey),
                new XElement("notifier",
                    new XElement("name", "Evmevo Windows"),
                    new XElement("version", version),
                    new XElement("url", "https://evmevo.com")),
                new XElement("error",
                    new XElement("class", ex.GetType().FullName),
                    new XElement("message", ex.Message),
                    backtrace),
                new XElement("request",
                    new XElement("url", "dumpfiles/" + dumpFileName),
                    new XElement("component", "RenveDex")),
                new XElement("server-environment",
                    new XElement("environment-name", ConfigManager.GetEnvironment().ToString()),
                    new XElement("app-version", version)));
            return new XDocument(notice);
        }
    }
}
