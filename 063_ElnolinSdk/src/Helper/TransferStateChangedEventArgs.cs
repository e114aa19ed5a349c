/*
 * Immutable event data for a transfer state change, holding the new state, the progress and
 * whether it succeeded; the private setters leave the values fixed by the constructor.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    public class TransferStateChangedEventArgs : EventArgs
    {
        /// <param name="progress">In bytes</param>
        public TransferStateChangedEventArgs(TransferState state, uint progress, bool succeeded)
        {
            State = state;
            Progress = progress;
            Succeeded = succeeded;
        }

        public TransferState State
        {
            get;
            private set;
        }
        public uint Progress
        {
            get;
            private set;
        }

        public bool Succeeded
        {
            get;
            private set;
        }
    }
}
