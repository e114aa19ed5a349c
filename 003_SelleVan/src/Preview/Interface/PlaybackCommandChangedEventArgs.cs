/*
 * Event data holding one playback command, assigned only by the constructor and read-only to
 * handlers afterwards.
 */
using System;

namespace SelleVan.Preview.Interface
{
    /// <summary>
    /// A playback command was given.
    /// </summary>
    public class PlaybackCommandChangedEventArgs : EventArgs
    {
        public PlaybackCommandChangedEventArgs(PlaybackCommand command)
        {
            Command = command;
        }

        public PlaybackCommand Command { get; private set; }
    }
}
