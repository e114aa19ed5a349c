using System;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// Motion tracking changed its status at the given timeline position.
    /// </summary>
    public class MotionTrackerChangedEventArgs : EventArgs
    {
        public MotionTrackerChangedEventArgs(MotionTrackerStatus status, long position)
        {
            Status = status;
            Position = position;
        }

        public MotionTrackerStatus Status { get; private set; }

        public long Position { get; private set; }
    }
}
