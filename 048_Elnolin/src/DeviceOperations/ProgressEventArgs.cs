namespace Elnolin.DeviceOperations
{
    using System;

    /// <summary>
    /// Bytes copied of the current item so far, of its total.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(long elapsed, long total)
        {
            this.Elapsed = elapsed;
            this.Total = total;
        }

        public long Elapsed { get; private set; }

        public long Total { get; private set; }
    }
}
