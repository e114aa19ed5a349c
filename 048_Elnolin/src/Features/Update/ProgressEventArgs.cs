/*
 * Carries one progress report as event data: a progress kind plus a lower bound, an upper bound
 * and a current value. All of them are fixed at construction because the setters are private.
 */
using EllemexUpdate.Interop;
using System;

namespace Elnolin.Features.Update
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(ProgressType progressType, int lowerBound, int upperBound, int current)
        {
            this.ProgressType = progressType;
            this.LowerBound = lowerBound;
            this.UpperBound = upperBound;
            this.Current = current;
        }

        public ProgressType ProgressType { get; private set; }
        public int LowerBound { get; private set; }
        public int UpperBound { get; private set; }
        public int Current { get; private set; }
    }
}
