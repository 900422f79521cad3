using System.IO;

namespace RenveDex.Helpers
{
    public static class StreamHelper
    {
        /// <summary>
        /// Returns a new stream that holds the bytes followed by the contents of the stream; the stream is disposed.
        /// </summary>
        public static MemoryStream PrependToStream(MemoryStream stream, byte[] bytes)
        {
            var result = new MemoryStream();
            result.Write(bytes, 0, bytes.Length);
            // WriteTo copies the whole buffer whatever its Position. The returned stream is left
            // positioned at its end.
            stream.WriteTo(result);
            stream.Dispose();
            return result;
        }
    }
}
