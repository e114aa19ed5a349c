using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The shown time of the movie moved from OldTime to NewTime.
    /// </summary>
    public class MovieTimeShowChangedEventArgs : EventArgs
    {
        public MovieTimeShowChangedEventArgs(long oldTime, long newTime)
        {
            OldTime = oldTime;
            NewTime = newTime;
        }

        public long OldTime { get; private set; }

        public long NewTime { get; private set; }
    }
}
