using SelleVan.Common;
using System;

namespace SelleVan.Preview.Interface
{
    /// <summary>
    /// The playback state changed, at the given position.
    /// </summary>
    public class PlaybackStateChangedEventArgs : EventArgs
    {
        public PlaybackStateChangedEventArgs(PlaybackState state, long position)
        {
            State = state;
            Position = position;
        }

        public PlaybackState State { get; private set; }

        public long Position { get; private set; }
    }
}
