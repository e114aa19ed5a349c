using System;

namespace PlaybackLibrary
{
    /// <summary>
    /// Tells whether an eject succeeded.
    /// </summary>
    public class EjectCompletedEventArgs : EventArgs
    {
        public EjectCompletedEventArgs(bool isSuccessful)
        {
            this.IsSuccessful = isSuccessful;
        }

        public bool IsSuccessful { get; private set; }
    }
}
