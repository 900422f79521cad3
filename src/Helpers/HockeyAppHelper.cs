/*
 * Builds crash reports, saves them as JSON, and posts them to a crash-upload endpoint keyed by the
 * configured app id, along with an optional dump file and the client log. Init fills the shared
 * static crashObject from an exception. SaveToFile calls Init and serializes the result.
 * SendFileToHockey reads a saved file back into crashObject and then calls SendData. SendData
 * sends whatever crashObject holds at that moment and returns silently when nothing has been
 * loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using RenveDex.Managers;
using RestSharp;

namespace RenveDex.Helpers
{
    public class HockeyAppHelper
    {
        private const int MAXLOGFILESIZE = 10000000;
        /// <summary>
        /// The endpoint is built once, at type initialization, from the configured app id.
        /// </summary>
        private static readonly string HockeyUrl = String.Format("https://rink.hockeyapp.net/api/2/apps/{0}/crashes/upload", ConfigManager.AppSettings.HockeyAppId);

        /// <summary>
        /// Shared by Init, SendFileToHockey and SendData; each load or Init replaces the report
        /// that SendData will send.
        /// </summary>
        private static CrashObject crashObject;

        /// <summary>
        /// The log is laid out as the environment header from CrashLogInformation, a blank line,
        /// then the exception text from StackTraceToString. UserID falls back to a fixed text when
        /// no user is signed in. Contact is never set here, so SendData omits it for reports built
        /// this way.
        /// </summary>
        public static void Init(Exception ex, string description)
        {
            LogManager.Instance.LogInfo("HockeyAppHelper: Init");
            var message = new StringBuilder();
            message.Append(CrashLogInformation.CreateString());
            message.AppendLine();
            message.Append(StackTraceToString(ex));

            LogManager.Instance.LogInfo("HockeyAppHelper: Creating new Crashobject");

            crashObject = new CrashObject();
            crashObject.Log = message.ToString();

            crashObject.Description = description;

            var user = UserManager.Instance.GetUser();
            crashObject.UserID = user == null ? "No user logged in" : user.Id.ToString();
        }

        /// <summary>
        /// Serializes the crash object and saves it to a file
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="description"></param>
        /// <param name="fileName"></param>
        public static void SaveToFile(Exception ex, string description, string fileName)
        {
            LogManager.Instance.LogInfo("SaveToFile: FileName: " + fileName);

            // Init replaces the shared crash object before it is written, so the file holds this
            // exception's report.
            Init(ex, description);

            // FileMode.Create overwrites any existing file with the same name.
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                LogManager.Instance.LogInfo("SaveToFile: Serializing");
                var jsonSerializer = new DataContractJsonSerializer(typeof(CrashObject));
                jsonSerializer.WriteObject(stream, crashObject);
            }
        }

        public static void SendFileToHockey(string fileName)
        {
            LogManager.Instance.LogInfo("SendFileToHockey: FileName: " + fileName);
            using (var stream = new FileStream(fileName, FileMode.Open))
            {
                var jsonSerializer = new DataContractJsonSerializer(typeof(CrashObject));
                // If the file deserializes to null, crashObject becomes null and SendData returns
                // without sending.
                crashObject = jsonSerializer.ReadObject(stream) as CrashObject;
                LogManager.Instance.LogInfo("SendFileToHockey: About to send data to hockey");
                // The report's path is passed on so SendData can look for a dump with the same
                // base name. This call runs inside the using block, so the report file stays open
                // during the upload.
                SendData(fileName);
            }
        }

        public static void SendData(string fullDumpFilePath)
        {
            if (crashObject == null)
            {
                return;
            }

            StringBuilder body =
                new StringBuilder("raw=" + Uri.EscapeDataString(crashObject.Log));

            if (crashObject.UserID != null)
            {
                body.Append("&userID=" + Uri.EscapeDataString(crashObject.UserID));
            }

            if (crashObject.Contact != null)
            {
                body.Append("&contact=" + Uri.EscapeDataString(crashObject.Contact));
            }

            if (crashObject.Description != null)
            {
                body.Append("&description=" + Uri.EscapeDataString(crashObject.Description));
            }

            LogManager.Instance.LogInfo("SendData: Creating request");
            var client = new RestClient(HockeyUrl);
            // The ProxyHelper proxy and its credentials are set only when proxy credentials are
            // available; otherwise no proxy is assigned to the client.
            if (ProxyHelper.ProxyAuthAvailable())
            {
                client.Proxy = ProxyHelper.WebProxy;
                client.Proxy.Credentials = new NetworkCredential(ProxyHelper.ProxyUserName, ProxyHelper.ProxyPassword);
            }

            RestRequest request = new RestRequest(Method.POST);
            // The log and the description are sent as file parts; a null description becomes an
            // empty file.
            request.AddFile("log", System.Text.Encoding.UTF8.GetBytes(crashObject.Log), "crash.log");
            request.AddFile("description", System.Text.Encoding.UTF8.GetBytes(crashObject.Description ?? String.Empty), "description.txt");
            // Path.ChangeExtension replaces only the last extension. For C:\d\crash.json it first
            // tries C:\d\crash.dmp.gz, then C:\d\crash.dmp. If neither exists, no dump part is
            // sent.
            var file = Path.ChangeExtension(fullDumpFilePath, "dmp.gz");
            if (!File.Exists(file))
            {
                file = Path.ChangeExtension(fullDumpFilePath, "dmp");
            }

            LogManager.Instance.LogInfo("SendData: Check if this file exists..." + file);
            if (File.Exists(file))
            {
                LogManager.Instance.LogInfo("SendData: File exists" + file);
                request.AddFile("attachment0", File.ReadAllBytes(file), Path.GetFileName(file) ?? ("DumpFile.dmp." + Path.GetExtension(file)));
            }

            LogManager.Instance.LogInfo("SendData: Collecting logs");
            // The client log is attached only when the collector returns content.
            var logfileContent = LogHelper.CollectClientLog();
            if (logfileContent != null)
            {
                LogManager.Instance.LogInfo("SendData: Attaching logs to request");
                request.AddFile("attachment1", logfileContent, "Logfile.log.gz");
            }

            // userID is also sent as a plain parameter, alongside any file parts.
            request.AddParameter("userID", crashObject.UserID);
            LogManager.Instance.LogInfo("SendData: About to exectute request");
            // The outcome is only logged; nothing is returned to the caller and nothing is
            // retried.
            var response = client.Execute(request);
            string statusString = String.Format("{0}", response.ResponseStatus);
            // The error message is appended only when the status is Error and an exception is
            // attached to the response.
            if (response.ResponseStatus == ResponseStatus.Error && response.ErrorException != null)
            {
                statusString = String.Format("{0} {1}", statusString, response.ErrorException.Message);
            }

            LogManager.Instance.LogInfo("SendData: Rest response." + statusString);
        }

        /// <summary>
        /// Output order: any causes come first, deepest cause first, then the outer exception last.
        /// The outer exception shows its type, its message or "No reason", and its stack trace or
        /// "at unknown location". The whole result is trimmed. For an AggregateException, each
        /// inner exception's causes and entry are written before the outer lines.
        /// </summary>
        private static string StackTraceToString(Exception ex)
        {
            var builder = new StringBuilder();
            if (ex is AggregateException)
            {
                HandleAggregateException(ex as AggregateException, builder);
            }
            else
            {
                HandleInnerExceptionHierarchy(ex.InnerException, builder);
            }

            // we have an exception object
            builder.Append(ex.GetType() + ": ");
            builder.Append(String.IsNullOrEmpty(ex.Message) ? "No reason" : ex.Message);
            builder.AppendLine();
            builder.AppendLine(String.IsNullOrEmpty(ex.StackTrace) ? "  at unknown location" : ex.StackTrace);

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Recurses down to the innermost exception before appending, so causes come out deepest
        /// first, e.g. for A→B→C it writes C and then B. It stops at the first exception with no
        /// stack trace, which also leaves out every exception beneath it.
        /// </summary>
        private static void HandleInnerExceptionHierarchy(Exception inner, StringBuilder builder)
        {
            if (inner != null && !String.IsNullOrEmpty(inner.StackTrace))
            {
                HandleInnerExceptionHierarchy(inner.InnerException, builder);
                builder.AppendLine("Caused by: " + inner.GetType() + ": " + inner.Message);
                builder.AppendLine(inner.StackTrace);
            }
        }

        /// <summary>
        /// Each inner exception gets a zero-based index, e.g. "Aggregated Exception [0]", and its
        /// own cause chain is written just before its entry.
        /// </summary>
        private static void HandleAggregateException(AggregateException ex, StringBuilder builder)
        {
            int num = 0;
            foreach (Exception inner in ex.InnerExceptions)
            {
                HandleInnerExceptionHierarchy(inner.InnerException, builder);
                builder.AppendLine();
                builder.AppendLine("Aggregated Exception [" + (num++) + "]: " + inner.GetType() + ": " + inner.Message);
                builder.AppendLine(String.IsNullOrEmpty(inner.StackTrace) ? "  at unknown location" : inner.StackTrace);
            }
        }
    }
}
