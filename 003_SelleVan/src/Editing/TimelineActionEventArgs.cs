/*
 * Event argument types for timeline notifications: an action with an optional parameter, a mark
 * change with its new position, a new duration, and a change action. Apart from the settable
 * Parameter and TimelineChangedEventArgs.Type, each value is fixed by its constructor.
 */
using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// Arguments for timeline action.
    /// </summary>
    public class TimelineActionEventArgs : EventArgs
    {
        TimelineAction _timelineAction;

        public TimelineAction TimelineAction
        {
            get { return _timelineAction; }
            private set { _timelineAction = value; }
        }

        /// <summary>
        /// Null after the one-argument constructor and reassignable after construction.
        /// </summary>
        public Object Parameter { get; set; }

        public TimelineActionEventArgs(TimelineAction action)
        {
            _timelineAction = action;
        }

        public TimelineActionEventArgs(TimelineAction action, Object parameter)
        {
            _timelineAction = action;
            Parameter = parameter;
        }
    }


    public class TimelineMarkChangeEventArgs : EventArgs
    {
        TimelineMarkChangeType _type;
        /// <summary>
        /// Stored as given, with no range check on the new mark.
        /// </summary>
        long _newMark;

        public TimelineMarkChangeEventArgs(TimelineMarkChangeType type, long newMark)
        {
            _type = type;
            _newMark = newMark;
        }       

        public TimelineMarkChangeType Type
        {
            get { return _type; }
        }

        public long NewMark
        {
            get { return _newMark; }
        }
    }

    public class TimelineDurationChangeEventArgs : EventArgs
    {
        long _duration;

        /// <summary>
        /// Stored without validation, so zero or negative durations pass through unchanged.
        /// </summary>
        public TimelineDurationChangeEventArgs(long duration)
        {
            _duration = duration;
        }

        public long Duration
        {
            get { return _duration; }
        }
    }

    public class TimelineChangedEventArgs : EventArgs
    {
        public TimelineChangedEventArgs(TimelineChangeAction type)
        {
            Type = type;
        }

        public TimelineChangeAction Type { get; set; }
    }
}
