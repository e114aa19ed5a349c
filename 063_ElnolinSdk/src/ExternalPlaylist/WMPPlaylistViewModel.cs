/*
 * Wraps a Windows Media Player playlist as a playlist view model, taking its name and item count
 * and keeping the info so the import task can enumerate its media.
 */
using System;
using Elnolin.Sdk.ExternalPlaylist.PlaylistProvider;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class WMPPlaylistViewModel : ExternalPlaylistViewModel
    {
        public WMPPlaylistInfo Info { get; private set; }

        public override PlaylistKind PlaylistKind
        {
            get { return PlaylistKind.WMP; }
        }

        public WMPPlaylistViewModel(WMPPlaylistInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.Info = info;
            this.PlaylistName = info.Name;
            this.PlaylistExternalKind = PlaylistExternalKind.WMP;
            // The type is compared with "auto" ignoring case, so "Auto" also marks an automatic
            // playlist.
            this.IsAutoPlaylist = info.PlaylistType.Equals("auto", StringComparison.OrdinalIgnoreCase);
            this.Count = this.Info.Count;
        }
    }
}
