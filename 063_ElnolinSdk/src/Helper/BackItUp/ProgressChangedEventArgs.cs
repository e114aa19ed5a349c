/*
 * Reports progress for one file: bytes transferred so far against the total length, both fixed at
 * construction, plus a RemainedCount that listeners or senders can set.
 */
using System;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class ProgressChangedEventArgs : EventArgs
    {
        public File File { get; private set; }

        public long DownloadedSize { get; private set; }

        public long TotalLength { get; private set; }

        public int RemainedCount { get; set; }

        public ProgressChangedEventArgs(File file, long downloadedSize, long totalLength)
        {
            this.File = file;
            DownloadedSize = downloadedSize;
            TotalLength = totalLength;
        }
    }
}
