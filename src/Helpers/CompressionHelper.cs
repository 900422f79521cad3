/*
 * Gzip-compresses a byte array into a new array, or a file into a sibling named with ".gz"
 * appended to its full name.
 */
using System.IO;
using System.IO.Compression;

namespace RenveDex.Helpers
{
    public static class CompressionHelper
    {
        public static byte[] Compress(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                // The array is taken only after the GZipStream is disposed, which flushes its last
                // block and footer; that also closes output, but a closed MemoryStream still
                // returns its bytes.
                return output.ToArray();
            }
        }

        /// <summary>
        /// Writes the gzipped file beside the file, named file.gz.
        /// </summary>
        public static void CompressToFile(FileInfo file)
        {
            using (var input = file.OpenRead())
            using (var output = File.Create(file.FullName + ".gz"))
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
            {
                input.CopyTo(gzip);
            }
        }
    }
}
