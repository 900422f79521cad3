namespace RenveDex.Converters
{
    /// <summary>
    /// Formats a number of bytes for display ("512 B", "1.5 MB").
    /// </summary>
    public static class BytesToStringConverter
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        public static string Convert(long bytes)
        {
            double size = bytes;
            var unit = 0;
            // Divides by 1024 until below 1024 or at TB; 1536 gives "1.5 KB", and negative values
            // stay in B.
            while (size >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format("{0:0.#} {1}", size, Units[unit]);
        }
    }
}
