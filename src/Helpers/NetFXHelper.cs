/*
 * Decides whether the portable class library update is present. It counts as present either
 * through .NET Framework 4.5 or later, or through a separately installed update found under fixed
 * registry paths. CheckIfPCLUpdateInstalled checks the 4.5+ Release value first and falls back to
 * the update keys only when that fails. Both steps log their outcome.
 */
using System;
using Microsoft.Win32;
using RenveDex.Managers;
using System.Windows;

namespace RenveDex.Helpers
{
    public class NetFXHelper
    {
        private static string PCLPATCHNAME = "KB2468871";
        private static string REG32BITCLI = @"SOFTWARE\Microsoft\Updates\Microsoft .NET Framework 4 Client Profile\KB2468871\";
        private static string REG32BITEXT = @"SOFTWARE\Microsoft\Updates\Microsoft .NET Framework 4 Extended\KB2468871\";
        private static string REG64BITCLI = @"SOFTWARE\wow6432node\Microsoft\Updates\Microsoft .NET Framework 4 Client Profile\KB2468871\";
        private static string REG64BITEXT = @"SOFTWARE\wow6432node\Microsoft\Updates\Microsoft .NET Framework 4 Extended\KB2468871\";
        
        public static bool CheckIfPCLUpdateInstalled()
        {
            // Short-circuits: the update keys are read only when the Release value check returns
            // false.
            return IsNet45PlusInstalled() || IsKBInstalled();
        }

        private static bool IsKBInstalled()
        {
            bool bInstalled = false;

            try
            {
                // On 64-bit systems only the wow6432node paths are checked; on other systems only
                // the plain paths are checked. Either the Extended key or the Client Profile key
                // is enough.
                if (SystemHelper.Instance.Is64BitSystem())
                {
                    if (Registry.LocalMachine.OpenSubKey(REG64BITEXT) != null ||
                        Registry.LocalMachine.OpenSubKey(REG64BITCLI) != null)
                    {
                        bInstalled = true;
                    }
                }
                else //assume 32bit
                {
                    if (Registry.LocalMachine.OpenSubKey(REG32BITEXT) != null ||
                        Registry.LocalMachine.OpenSubKey(REG32BITCLI) != null)
                    {
                        bInstalled = true;
                    }
                }
            }
            catch (Exception e)
            {
                // A registry error is logged and the update is then treated as not installed.
                LogManager.Instance.LogError("Registry lookup caused an exception: " + e.Message);
            }

            LogManager.Instance.LogInfo("KB installed?: " + bInstalled);
            return bInstalled;
        }

        private static bool IsNet45PlusInstalled()
        {
            bool bInstalled = false;
            LogManager.Instance.LogInfo("Checking if .net 4.5+ is installed");
            // The 32-bit registry view is opened explicitly, so the same location is read on
            // 32-bit and 64-bit systems.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // A missing key or a missing Release value both give -1; any other value, even 0,
                // counts as installed.
                int releaseKey = ndpKey != null ? Convert.ToInt32(ndpKey.GetValue("Release", -1)) : -1;
                LogManager.Instance.LogInfo("ReleaseKey: " + releaseKey);
                if (releaseKey != -1) //Means it's greater than 4.0 which contains PCL updates
                {
                    bInstalled = true;
                }
            }

            LogManager.Instance.LogInfo(".net 4.5+ installed?: " + bInstalled);
            return bInstalled;
        }
    }
}
