using SelleVan.Common;
using System;

namespace SelleVan.Preview.Interface
{
    /// <summary>
    /// The playback position moved, in the given playback state.
    /// </summary>
    public class PlaybackTimeChangedEventArgs : EventArgs
    {
        public PlaybackTimeChangedEventArgs(PlaybackState state, long position)
        {
            State = state;
            Position = position;
        }

        public PlaybackState State { get; private set; }

        public long Position { get; private set; }
    }
}
