using System;
using System.Diagnostics;
using System.Management;
using System.Security.Principal;
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    public static class ProcessStartHelper
    {
        /// <summary>
        /// Starts the file, url or program; a failure is logged with the error message.
        /// </summary>
        public static void StartProcess(string fileName, string errorMessage = null)
        {
            try
            {
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                // No exception leaves this method; the prefix, target and message go to the log. A
                // null errorMessage formats as an empty prefix.
                LogManager.Instance.LogError(string.Format("{0} {1}: {2}", errorMessage, fileName, ex.Message));
            }
        }

        /// <summary>
        /// Returns false when a running process of that name belongs to another user than this one.
        /// </summary>
        public static bool CheckIfSameUser(string processName)
        {
            var currentUser = WindowsIdentity.GetCurrent().Name;
            // ".exe" is appended to the name, so processName is given without the extension. With
            // no matching process the loop is skipped and the result is true.
            using (var searcher = new ManagementObjectSearcher(string.Format("SELECT * FROM Win32_Process WHERE Name = '{0}.exe'", processName)))
            {
                foreach (ManagementObject process in searcher.Get())
                {
                    var owner = new string[2];
                    process.InvokeMethod("GetOwner", owner);
                    if (!string.Equals(owner[1] + "\\" + owner[0], currentUser, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
