/*
 * Event data carrying a stop cause, which the constructor sets once and which is read-only
 * afterwards.
 */
using System;

namespace Elnolin.Features.Update
{
    public class StoppedEventArgs : EventArgs
    {
        public StoppedEventArgs(StoppedCause cause)
        {
            this.Cause = cause;
        }

        public StoppedCause Cause { get; private set; }
    }
}
