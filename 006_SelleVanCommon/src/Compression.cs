using System;
using System.IO;
using System.IO.Compression;

namespace SelleVan.Common
{
    /// <summary>
    /// Packs data into a string that can be stored in text (GZip, then Base64), and back.
    /// </summary>
    public static class Compression
    {
        /// <summary>
        /// Compresses the stream from its current position to its end.
        /// </summary>
        public static string CompressStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            using (MemoryStream packed = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress, true))
                {
                    stream.CopyTo(zip);
                }
                return Convert.ToBase64String(packed.ToArray());
            }
        }

        public static byte[] DecompressStringToBytes(string compressed)
        {
            if (compressed == null)
            {
                throw new ArgumentNullException("compressed");
            }
            using (MemoryStream packed = new MemoryStream(Convert.FromBase64String(compressed)))
            using (GZipStream zip = new GZipStream(packed, CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream())
            {
                zip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
