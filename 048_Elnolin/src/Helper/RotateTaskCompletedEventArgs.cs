namespace Elnolin.Helper
{
    using System;
    using System.Collections.Generic;
    using Ellemex.MediaLibrary;

    /// <summary>
    /// Result passed to ImageRotateTask's Completed subscribers (as FlipTaskCompletedEventArgs for
    /// the flip); raised on the task's background thread.
    /// </summary>
    internal class RotateTaskCompletedEventArgs : EventArgs
    {
        public RotateTaskCompletedEventArgs(RotateTaskCompletedCode completedCode, RotateFailedReason failedReason,
            IEnumerable<IUIMediaItem> failedFiles, bool isSingleFile)
        {
            this.CompletedCode = completedCode;
            this.FailedReason = failedReason;
            this.FailedFiles = failedFiles;
            this.IsSingleFile = isSingleFile;
        }

        public IEnumerable<IUIMediaItem> FailedFiles { get; set; }

        public bool IsSingleFile { get; set; }

        public RotateTaskCompletedCode CompletedCode { get; set; }

        public RotateFailedReason FailedReason { get; set; }
    }
}
