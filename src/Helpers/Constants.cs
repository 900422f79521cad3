/*
 * Shared values: two localized strings taken from the resources, and the set of file extensions
 * refused as attachments.
 */
using System.Collections.Generic;
using RenveDex.Properties;

namespace RenveDex.Helpers
{
    public static class Constants
    {
        /// <summary>
        /// Static readonly, so the string is read once at type initialization and keeps the UI
        /// culture of that moment.
        /// </summary>
        public static readonly string SAMEASSYSTEM = Resources.Constants_SAMEASSYSTEM;

        public static readonly string NOWEBCAMDETECTED = Resources.Constants_NOWEBCAMDETECTED;

        /// <summary>
        /// Upper-case extensions of the files that can't be sent as attachments.
        /// </summary>
        public static readonly HashSet<string> UPLOAD_BLACKLIST = new HashSet<string>
        {
            ".BAT", ".CMD", ".COM", ".CPL", ".DLL", ".EXE", ".HTA", ".JS", ".JSE", ".LNK", ".MSI",
            ".MSP", ".PIF", ".PS1", ".REG", ".SCR", ".VB", ".VBE", ".VBS", ".WSF", ".WSH"
        };
    }
}
