/*
 * Event data for a duration change: the kind of change, plus the duration before it and after it.
 */
using System;

namespace SelleVan.Editing
{
    public class DurationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves Action at its default value and both durations at 0 until they are set.
        /// </summary>
        public DurationChangedEventArgs()
        {
        }

        public DurationChangedEventArgs(DurationChangedAction action, long oldDuration, long newDuration)
        {
            Action = action;
            OldDuration = oldDuration;
            NewDuration = newDuration;
        }

        public DurationChangedAction Action
        {
            get;
            set;
        }

        public long OldDuration
        {
            get;
            set;
        }

        public long NewDuration
        {
            get;
            set;
        }
    }
}
