/*
 * Wraps a parsed iTunes playlist as a playlist view model, taking its name and track count and
 * keeping the info so the import task can later read the track IDs.
 */
using System;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class ITunesPlaylistViewModel : ExternalPlaylistViewModel
    {
        public ITunesPlaylistInfo Info { get; private set; }
        public override PlaylistKind PlaylistKind
        {
            get { return PlaylistKind.ITunes; }
        }

        public ITunesPlaylistViewModel(ITunesPlaylistInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.Info = info;
            this.PlaylistName = info.Name;
            this.PlaylistExternalKind = PlaylistExternalKind.ITunes;
            // A playlist counts as automatic when its SmartInfo text is non-empty; null or ""
            // marks a plain playlist.
            this.IsAutoPlaylist = !string.IsNullOrEmpty(info.SmartInfo);
            this.Count = this.Info.Tracks.Count;
        }
    }
}
