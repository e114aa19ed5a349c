using System.IO;
using System.Threading;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.Utils.WebRequest
{
    /// <summary>
    /// Copies a transfer in blocks and reports each block through the progress callback.
    /// </summary>
    public static class TransferHelper
    {
        private const int BlockSize = 64 * 1024;

        /// <summary>
        /// Returns false when the callback asks to stop or the token is cancelled.
        /// </summary>
        public static bool Copy(Stream source, Stream target, long totalBytes, HttpProgressType type, EllemexAPI_HttpProgressCallback progressCallback, CancellationToken token)
        {
            var buffer = new byte[BlockSize];
            var status = new HTTPPROGRESSSTATUS { TotalBytes = totalBytes };
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (token.IsCancellationRequested)
                {
                    return false;
                }

                target.Write(buffer, 0, read);
                status.CompletedBytes += read;
                if (progressCallback != null && progressCallback(0, type, 0, ref status) != 0)
                {
                    return false;
                }
            }

            return !token.IsCancellationRequested;
        }
    }
}
