namespace MotionTracker.EditingView
{
    /// <summary>
    /// A stretch of the timeline: a start time and a duration.
    /// </summary>
    public class TimelineRange
    {
        public TimelineRange(long startTime, long duration)
        {
            StartTime = startTime;
            Duration = duration;
        }

        public long StartTime { get; private set; }

        public long Duration { get; private set; }
    }
}
