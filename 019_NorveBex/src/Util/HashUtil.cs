/*
 * Computes SHA-256-based fingerprints of files as hex strings, either for one file or for every
 * file under a folder. Errors are swallowed: an unreadable file yields an empty string, and a
 * failure while walking the tree returns the entries gathered so far.
 */
using NorveBex.Model;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace NorveBex.Util
{
    public static class HashUtil
    {
        /// <summary>
        /// Keys are new FileInfo objects, which compare by reference, so lookups need the same
        /// instances this method returns.
        /// </summary>
        public static Dictionary<FileInfo, string> CalculateSha256Dictionary(DirectoryInfo root)
        {
            var retVal = new Dictionary<FileInfo, string>();
            try
            {
                using (var sha256 = SHA256.Create())
                {
                    var files = FileUtil.RecursiveGetFiles(root);
                    foreach (var fileInfo in files)
                    {
                        var hv = GetHashValue(fileInfo);
                        retVal.Add(fileInfo, hv);
                    }
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Files larger than memorySize are fingerprinted from their first and last bufferSize
        /// bytes only. Both fields are public and mutable, so changing either changes every later
        /// result.
        /// </summary>
        public static int memorySize = 6*1024*1024;
        public static int bufferSize = 3*1024*1024;
        public static string GetHashValue(FileInfo file)
        {
            string retVal = string.Empty;
            try
            {
                using (var sha256 = SHA256.Create())
                {
                    using (var fileStream = file.OpenRead())
                    if (file.Length > memorySize)
                    {
                        // Example: a 10 MiB file has bytes 0 to 3 MiB and 7 MiB to 10 MiB hashed
                        // as one 6 MiB stream. Because the file exceeds 6 MiB, the two ranges
                        // never overlap. The result therefore differs from the plain SHA-256 of
                        // the file, and it does not change when only the middle of the file
                        // changes.
                        fileStream.Seek(0, SeekOrigin.Begin);
                        byte[] buffer = new byte[bufferSize];
                        fileStream.Read(buffer, 0, bufferSize);

                        MemoryStream memStreamToHash = new MemoryStream(memorySize);
                        memStreamToHash.Write(buffer, 0, bufferSize);

                        long limit = file.Length;
                        var startIndex = limit - bufferSize;
                        fileStream.Seek(startIndex, SeekOrigin.Begin);
                        fileStream.Read(buffer, 0, bufferSize);
                        memStreamToHash.Write(buffer, 0, bufferSize);
                        // Rewinds so ComputeHash reads the stream from its start instead of from
                        // its end.
                        memStreamToHash.Position = 0;
                        retVal = sha256.ComputeHash(memStreamToHash).ToHexString();
                    }
                    else
                    {
                        retVal = sha256.ComputeHash(fileStream).ToHexString();
                    }
                }
            }
            catch
            {
            }
            return retVal;
        }
    }
}
