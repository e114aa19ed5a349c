/*
 * Process-wide broadcaster of playlist changes. Callers report additions, removals, renames, sorts
 * and file changes. Every subscriber to the two events is notified synchronously, on the caller's
 * thread, with an argument object naming the kind of change, the playlist and, for file changes,
 * the affected items.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections.Generic;

namespace Elnolin.Sdk.Helper
{
    public class PlaylistChangeReporter
    {
        /// <summary>
        /// Created eagerly on type initialisation, so every caller shares one set of subscribers.
        /// </summary>
        private static PlaylistChangeReporter instance = new PlaylistChangeReporter();

        public static PlaylistChangeReporter Instance => instance;

        public event EventHandler<PlaylistChangedEventArgs> PlaylistChanged;
        public event EventHandler<PlaylistFilesChangedEventArgs> PlaylistFilesChanged;

        /// <summary>
        /// Each reporting method raises PlaylistChanged with this instance as sender and does
        /// nothing when no handler is attached; it only notifies and does not alter the playlist.
        /// </summary>
        public void AddPlaylist(IPlaylistViewModel playlist)
        {
            if (this.PlaylistChanged != null)
            {
                this.PlaylistChanged.Invoke(this, new PlaylistChangedEventArgs(PlaylistChangedEvent.Added, playlist));
            }
        }

        public void RemovePlaylist(IPlaylistViewModel playlist)
        {
            if (this.PlaylistChanged != null)
            {
                this.PlaylistChanged.Invoke(this, new PlaylistChangedEventArgs(PlaylistChangedEvent.Removed,playlist));
            }
        }

        public void RenamePlaylist(IPlaylistViewModel playlist)
        {
            if (this.PlaylistChanged != null)
            {
                this.PlaylistChanged.Invoke(this, new PlaylistChangedEventArgs(PlaylistChangedEvent.Renamed, playlist));
            }
        }

        public void SortPlaylist(IPlaylistViewModel playlist)
        {
            if (this.PlaylistChanged != null)
            {
                this.PlaylistChanged.Invoke(this, new PlaylistChangedEventArgs(PlaylistChangedEvent.Sorted, playlist));
            }
        }

        /// <summary>
        /// Raises PlaylistFilesChanged; files is passed through as given, so handlers see the
        /// caller's own sequence.
        /// </summary>
        public void AddFilesToPlaylist(IPlaylistViewModel playlist, IEnumerable<IPlaylistItem> files)
        {
            if (this.PlaylistFilesChanged != null)
            {
                this.PlaylistFilesChanged.Invoke(this, new PlaylistFilesChangedEventArgs(PlaylistFilesChangedEvent.Added, playlist, files));
            }
        }

        public void RemoveFilesFromPlaylist(IPlaylistViewModel playlist, IEnumerable<IPlaylistItem> files)
        {
            if (this.PlaylistFilesChanged != null)
            {
                this.PlaylistFilesChanged.Invoke(this, new PlaylistFilesChangedEventArgs(PlaylistFilesChangedEvent.Removed, playlist, files));
            }
        }
    }

    /// <summary>
    /// Payload of PlaylistChanged; both values are fixed at construction and readable only.
    /// </summary>
    public class PlaylistChangedEventArgs : EventArgs
    {
        public PlaylistChangedEvent Action { get; private set; }

        public IPlaylistViewModel Playlist { get; private set; }

        public PlaylistChangedEventArgs(PlaylistChangedEvent action, IPlaylistViewModel playlist)
        {
            this.Action = action;
            this.Playlist = playlist;
        }
    }

    /// <summary>
    /// Payload of PlaylistFilesChanged, carrying the change kind, the playlist and the affected
    /// items, all set once in the constructor.
    /// </summary>
    public class PlaylistFilesChangedEventArgs : EventArgs
    {
        public PlaylistFilesChangedEvent Action { get; private set; }

        public IPlaylistViewModel Playlist { get; private set; }

        public IEnumerable<IPlaylistItem> Files { get; private set; }

        public PlaylistFilesChangedEventArgs(PlaylistFilesChangedEvent action, IPlaylistViewModel playlist, IEnumerable<IPlaylistItem> files)
        {
            this.Action = action;
            this.Playlist = playlist;
            this.Files = files;
        }
    }
}
