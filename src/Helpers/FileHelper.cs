/*
 * Small file utilities: the user's Downloads path, and a file's MIME type looked up by its
 * extension.
 */
using System;
using System.IO;
using System.Web;

namespace RenveDex.Helpers
{
    public static class FileHelper
    {
        public static string GetDownloadFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }

        public static string GetMimeType(string path)
        {
            // Unknown extensions map to application/octet-stream.
            return MimeMapping.GetMimeMapping(path);
        }
    }
}
