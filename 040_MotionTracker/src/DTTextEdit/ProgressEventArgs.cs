using System;

namespace DTTextEdit
{
    /// <summary>
    /// The state a ProgressEventHandler reports.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(ProgressState state)
        {
            this.State = state;
        }

        public ProgressState State { get; private set; }
    }
}
