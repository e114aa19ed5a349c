/*
 * Carries one chunk received by a download segment: the buffer, how many of its bytes are valid,
 * and the file offset where they belong.
 */
using System;
namespace NetworkFileTransferLibrary.Download
{
    internal sealed class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(byte[] buffer, int length, long changedPosition)
        {
            this.Data = buffer;
            this.UsageLength = length;
            this.ChangedPosition = changedPosition;
        }

        public byte[] Data { get; private set; }

        public int UsageLength { get; private set; }

        public long ChangedPosition { get; private set; }
    }
}
