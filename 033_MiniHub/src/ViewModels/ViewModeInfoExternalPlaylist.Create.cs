using System.Threading;
using Elnolin.Sdk.ExternalPlaylist;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public partial class ViewModeInfoExternalPlaylist
    {
        /// <summary>
        /// The entry of a playlist of another player (Windows Media Player, iTunes): it opens the
        /// playlist view with the playlist; each entry gets its own key.
        /// </summary>
        public ViewModeInfoExternalPlaylist(ExternalPlaylistViewModel playlistItem)
            : base(playlistItem == null ? null : playlistItem.PlaylistName, "MainViewMode.PlaylistEdit", playlistItem,
                   "ExternalPlaylist" + Interlocked.Increment(ref key))
        {
            this.playlistItem = playlistItem;
            IsPlaylist = true;
            if (playlistItem != null)
            {
                IsWMPPlaylist = playlistItem.PlaylistExternalKind == PlaylistExternalKind.WMP;
                IsITunesPlaylist = playlistItem.PlaylistExternalKind == PlaylistExternalKind.ITunes;
            }
        }
    }
}
