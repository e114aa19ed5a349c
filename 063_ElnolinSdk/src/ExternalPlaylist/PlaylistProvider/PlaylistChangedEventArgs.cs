/*
 * Carries the playlist that was added or removed to the handlers of those provider events.
 */
using System;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist.PlaylistProvider
{
    public class PlaylistChangedEventArgs : EventArgs
    {
        public IPlaylistViewModel Playlist { get; private set; }

        public PlaylistChangedEventArgs(IPlaylistViewModel playlist)
        {
            this.Playlist = playlist;
        }
    }
}
