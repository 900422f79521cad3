/*
 * Locates, prunes and reads the application's log files and bundles them into a compressed
 * diagnostic payload. GetLogFolder anchors the log scans to a logs folder beside the running
 * assembly. GetLatestLogFiles, ordered newest-written first, feeds both GetCurrentLogFile's
 * fallback and CollectClientLog. CollectClientLog reads log tails under the MaxLogSize budget,
 * adds the hardware string from GetHardWareInfo and then the install logs gathered by
 * GetAllInstallLogs, and compresses the result. GetLastFewLines uses GetCurrentLogFile to return
 * the tail of the active log as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RenveDex.Managers;
using System.Text;

namespace RenveDex.Helpers
{
    /// <summary>
    /// log helper
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Get Log folder
        /// </summary>
        /// <returns></returns>
        public static string GetLogFolder() 
        {
            // Resolves against the executing assembly's file location rather than the working
            // directory, so the folder does not depend on where the process was started from; the
            // install-log readers below use the working directory instead.
            return Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "logs");
        }

        /// <summary>
        /// Remove out of date logs
        /// </summary>
        public static void RemoveOutOfDateLogs() 
        {
            // Captured once so every file is compared against the same instant. Age is measured
            // from creation time in UTC, so a file written yesterday but created 15 days ago is
            // still removed.
            DateTime timeUtcNow = DateTime.UtcNow;
            DirectoryInfo logDir = new DirectoryInfo(LogHelper.GetLogFolder());
            // Only *.log files directly in the folder are considered, and only those whose age
            // exceeds 14 days are kept by the filter.
            foreach (var file in logDir.EnumerateFiles("*.log", SearchOption.TopDirectoryOnly).Where(info => timeUtcNow - info.CreationTimeUtc > TimeSpan.FromDays(14)))
            {
                try
                {
                    file.Delete();
                }
                catch (IOException ex)
                {
                    // An IOException is logged and the loop moves on to the next file, so one
                    // failed delete does not stop the others.
                    LogManager.Instance.LogError("Failed to delete log file. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Get latest log file
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static IEnumerable<FileInfo> GetLatestLogFiles(int number)
        {
            DirectoryInfo logDir = new DirectoryInfo(LogHelper.GetLogFolder());
            // The query is lazy: the directory is scanned each time the result is enumerated, so a
            // caller that calls Count() and then iterates reads the folder twice. Files are
            // ordered by local LastWriteTime, newest first, and asking for more files than exist
            // returns only those found.
            return logDir.EnumerateFiles("*.log", SearchOption.TopDirectoryOnly).OrderByDescending(x => x.LastWriteTime).Take(number);
        }

        /// <summary>
        /// Get current log file
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentLogFile() 
        {
            Microsoft.VisualBasic.Logging.FileLogTraceListener fileLogListener = null;
            // There is no break, so if several FileLogTraceListener instances are registered, the
            // last one in listener order wins.
            foreach (object listener in LogManager.Instance.GetListeners())
            {
                if (listener is Microsoft.VisualBasic.Logging.FileLogTraceListener)
                {
                    fileLogListener = listener as Microsoft.VisualBasic.Logging.FileLogTraceListener;
                }
            }
            // A listener whose FullLogFileName is null or empty counts as absent, and the newest
            // .log file on disk is used instead.
            if (fileLogListener != null && !string.IsNullOrEmpty(fileLogListener.FullLogFileName))
            {
                return fileLogListener.FullLogFileName;
            }
            else
            {
                string logFile = string.Empty;
                IEnumerable<FileInfo> logFiles = LogHelper.GetLatestLogFiles(1);
                // When the folder holds no .log files the empty string is returned, which
                // GetLastFewLines treats as having no file.
                if (logFiles.Count() == 1)
                {
                    logFile = logFiles.First().FullName;
                }
                return logFile;
            }
        }

        /// <summary>
        /// Get Hardware info
        /// </summary>
        /// <returns></returns>
        public static byte[] GetHardWareInfo()
        {
            // Values are visited in the order Enum.GetValues returns them and concatenated with no
            // separator between keys; the whole string is then encoded as UTF-8.
            Array values = Enum.GetValues(typeof(HardwareKeyEnum));
            string hardwareInfo = string.Empty;
            foreach (HardwareKeyEnum key in values)
            {
                hardwareInfo += SystemHelper.Instance.GetHardwareInformation(key);
            }
            byte[] byteInfo = System.Text.Encoding.UTF8.GetBytes(hardwareInfo);
            return byteInfo;
        }

        /// <summary>
        /// Collect client log
        /// </summary>
        /// <returns></returns>
        public static byte[] CollectClientLog() 
        {
            // Disposed in the finally block on both the success path and the exception path; only
            // the compressed array leaves the method.
            MemoryStream logContents = new MemoryStream();
            try
            {
                // MaxLogSize caps the log-file bytes plus the hardware info. The install logs
                // appended later are not counted against it.
                var maxLogSize = ConfigManager.AppSettings.MaxLogSize;
                LogManager.Instance.LogInfo("Start getting hardware information...");
                var hardwareInfo = GetHardWareInfo();
                // At most the ten most recently written log files are taken, newest first.
                var logFiles = LogHelper.GetLatestLogFiles(10);
                int bytesLeft, fileSize;
                byte[] logFileContent;
                if (logFiles.Count() > 0)
                {
                    foreach (var fileInfo in logFiles)
                    {
                        // FileShare.ReadWrite allows opening a log that the logger is still
                        // writing to.
                        FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        try
                        {
                            // If the whole file fits in the remaining budget, bytesLeft below is
                            // its full size; otherwise bytesLeft is the budget left after the
                            // hardware info and the bytes already collected. Example: MaxLogSize
                            // 1000, hardware 100 bytes, 600 bytes already in logContents and a
                            // 500-byte file give 1200 > 1000, so bytesLeft = 1000 - 100 - 600 =
                            // 300.
                            fileSize = (int)fs.Length;
                            LogManager.Instance.LogInfo(string.Format("Start reading log file {0}", fileInfo.FullName));
                            //deal with bytes left
                            bytesLeft = ((logContents.Length + hardwareInfo.Length + fileSize) > maxLogSize) ? (maxLogSize - hardwareInfo.Length - (int)logContents.Length) : fileSize;
                            logFileContent = new byte[bytesLeft];
                            // Seeking to fileSize - bytesLeft reads the tail of the file, where
                            // the latest entries are. In the example above, reading starts at
                            // offset 200 and takes the last 300 bytes.
                            fs.Position = fileSize - bytesLeft;
                            fs.Read(logFileContent, 0, bytesLeft);
                        }
                        finally
                        {
                            if (fs != null)
                            {
                                fs.Dispose();
                            }
                        }
                        // The stream returned by StreamHelper.PrependToStream replaces
                        // logContents, and its length is what the next iteration's budget check
                        // uses.
                        logContents = StreamHelper.PrependToStream(logContents, logFileContent);
                        // A truncated read means the budget is used up, so any older files are
                        // skipped.
                        if (bytesLeft < fileSize) 
                        {
                            break;
                        }
                    }
                }
                LogManager.Instance.LogInfo(string.Format("Writing hardware info contents to stream {0} bytes", hardwareInfo.Length));
                // The hardware bytes are written at the stream's current position, after the log
                // data and before the install logs.
                logContents.Write(hardwareInfo, 0, hardwareInfo.Length);
                GetAllInstallLogs(logContents);
                LogManager.Instance.LogInfo(string.Format("Pre-compressed file content is {0} bytes", logContents.Length));
                // Compression works on a full copy of the buffer taken by ToArray.
                byte[] compressedBytes = CompressionHelper.Compress(logContents.ToArray());
                logContents.Dispose();
                LogManager.Instance.LogInfo(string.Format("Total compressed contents {0} bytes", compressedBytes.Length));
                return compressedBytes;
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and the method then returns null instead of
                // compressed bytes, so callers must handle null.
                LogManager.Instance.LogError(string.Format("Exception collecting client log files.  Exception: {0}.", ex.Message));
            }
            finally 
            {
                logContents.Dispose();
            }
            return null;
        }

        private static void GetAllInstallLogs(MemoryStream target) 
        {
            try
            {
                // The install logs go into the output in a fixed order: the newest setup log from
                // the temp folder, then PluginHelper.log, then InstallHelper.log. A null or empty
                // result is skipped.
                byte[] evmevoInstallLog = GetEvmevoInstallLog();
                if (evmevoInstallLog != null && evmevoInstallLog.Length > 0)
                {
                    target.Write(evmevoInstallLog, 0, evmevoInstallLog.Length);
                }
                byte[] pluginHelperLog = GetPluginHelperLog();
                if (pluginHelperLog != null && pluginHelperLog.Length > 0)
                {
                    target.Write(pluginHelperLog, 0, pluginHelperLog.Length);
                }
                byte[] installHelperLog = GetInstallHelperLog();
                if (installHelperLog != null && installHelperLog.Length > 0)
                {
                    target.Write(installHelperLog, 0, installHelperLog.Length);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining reads but keeps whatever was already written to
                // target. It is not rethrown, so CollectClientLog still compresses and returns.
                LogManager.Instance.LogError(string.Format("Exception while getting all install logs: {0}.", ex.Message));
            }
        }

        private static byte[] GetPluginHelperLog() 
        {
            byte[] logContent = null;
            // Looked up in the process's current working directory, not beside the assembly; if
            // the file is absent, null is returned.
            string logFile = Path.Combine(Directory.GetCurrentDirectory(), "PluginHelper.log");
            if (File.Exists(logFile))
            {
                FileInfo fileInfo = new FileInfo(logFile);
                // The buffer is sized from the length FileInfo reports before the file is opened,
                // and is filled by a single Read call.
                logContent = new byte[fileInfo.Length];
                using (FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    LogManager.Instance.LogInfo(string.Format("Start reading log file {0}", fileInfo.FullName));
                    fs.Read(logContent, 0, logContent.Length);
                }
            }
            return logContent;
        }

        private static byte[] GetInstallHelperLog()
        {
            byte[] logContent = null;
            // Same lookup and read pattern as GetPluginHelperLog, applied to InstallHelper.log in
            // the working directory.
            string logFile = Path.Combine(Directory.GetCurrentDirectory(), "InstallHelper.log");
            if (File.Exists(logFile))
            {
                FileInfo fileInfo = new FileInfo(logFile);
                logContent = new byte[fileInfo.Length];
                using (FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    LogManager.Instance.LogInfo(string.Format("Start reading log file {0}", fileInfo.FullName));
                    fs.Read(logContent, 0, logContent.Length);
                }
            }
            return logContent;
        }

        private static byte[] GetEvmevoInstallLog()
        {
            byte[] logContent = null;
            var tempFolderInfo = new DirectoryInfo(Path.GetTempPath());

            // Matches Setup*.txt directly in the user's temp folder and picks the most recently
            // written one; null is returned when nothing matches.
            var logFiles = tempFolderInfo.GetFiles(@"Setup*.txt")
                .OrderByDescending(f => f.LastWriteTime);

            var logFile = logFiles.FirstOrDefault();
            if (logFile != null)
            {
                logContent = new byte[logFile.Length];
                using (FileStream fs = new FileStream(logFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    LogManager.Instance.LogInfo(string.Format("Start reading log file {0}", logFile.FullName));
                    fs.Read(logContent, 0, logContent.Length);
                }
            }
            return logContent;
            }

        public static string[] GetLastFewLines(int lineCount = 50)
        {
            // The log chosen by GetCurrentLogFile is read line by line in full. It is opened with
            // read-write sharing so an active logger is not blocked.
            string logFileName = GetCurrentLogFile();
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(logFileName))
            {
                FileInfo info = new FileInfo(logFileName);
                using (FileStream fs = new FileStream(info.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        while (!reader.EndOfStream)
                        {
                            lines.Add(reader.ReadLine());
                        }
                    }
                }
            }
            if (lines.Count > 0)
            {
                // Keeps the last lineCount lines. With fewer lines than that, Skip receives zero
                // or a negative count and returns every line. Example: 30 lines and the default 50
                // give Skip(-20), so all 30 lines are returned.
                return lines.Skip(lines.Count - lineCount).ToArray();
            }
            // Having no log file and having an empty file both yield a single placeholder line
            // instead of an empty array.
            return new string[] { "empty" };
        }

        private static string GenerateFormatText(string text) 
        {
            string formattedText = string.Empty;
            var length = text.Length;
            string topText = string.Empty;
            for (int i = 0; i < length; i++) 
            {
                topText += "-";
            }

            // Frames the text with dash rules as long as the text itself, joined by CRLF; "abc"
            // becomes ---, abc and --- on three lines.
            formattedText = topText + "\r\n" + text + "\r\n" + topText;
            return formattedText;
        }
    }
}
