/*
 * Finds two folders next to the executing assembly, creating them if they are missing: one for
 * dump files and one for dump archives. RemoveOlderDumps prunes both folders by file creation
 * time.
 */
using System;
using System.IO;
using System.Linq;

namespace RenveDex.Helpers
{
    internal class DumpFilesHelper
    {
        public static string GetDumpFolder()
        {
            // Directory.CreateDirectory returns the existing folder when it is already there, so
            // each call both makes sure the folder exists and returns its full path.
            return Directory.CreateDirectory(Path.Combine(
                Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location),
                "dumpfiles")).FullName;
        }

        public static string GetDumpArchiveFolder()
        {
            return Directory.CreateDirectory(Path.Combine(
                Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location),
                "dumparchives")).FullName;
        }

        public static void RemoveOlderDumps()
        {
            // remove dumps older than 60 days
            var timeUtcNow = DateTime.UtcNow;
            var dumpFolderInfo = new DirectoryInfo(GetDumpFolder());
            // Only top-level files are checked. A file is old when it was created more than 60
            // days before the single "now" taken above, e.g. a file created 61 days ago is
            // deleted.
            foreach (FileInfo info in dumpFolderInfo.EnumerateFiles("*", SearchOption.TopDirectoryOnly).Where(info => timeUtcNow - info.CreationTimeUtc > TimeSpan.FromDays(60)))
            {
                info.Delete();
            }

            var archiveFolderInfo = new DirectoryInfo(GetDumpArchiveFolder());
            // Archives use a shorter 14-day window. A failing Delete throws out of the method,
            // leaving the remaining files for a later call.
            foreach (FileInfo info in archiveFolderInfo.EnumerateFiles("*", SearchOption.TopDirectoryOnly).Where(info => timeUtcNow - info.CreationTimeUtc > TimeSpan.FromDays(14)))
            {
                info.Delete();
            }
        }
    }
}
