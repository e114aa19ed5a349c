/*
 * Reports how a segment download ended; the parameterless constructor sets the result to
 * Successful.
 */
using System;
namespace NetworkFileTransferLibrary.Download
{
    internal sealed class DownloadFinishedEventArgs : EventArgs
    {
        public DownloadFinishedEventArgs()
            : this(DownloadResult.Successful)
        {
        }

        public DownloadFinishedEventArgs(DownloadResult result)
        {
            this.Result = result;
        }

        public DownloadResult Result { get; private set; }
    }
}
