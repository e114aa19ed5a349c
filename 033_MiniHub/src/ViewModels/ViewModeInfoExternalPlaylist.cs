/*
 * Part of the view-mode entry for an external playlist; activating the entry passes activation on
 * to its playlist view model.
 */
using MiniHub.Views;
using Elnolin.Sdk;
using Elnolin.Sdk.ExternalPlaylist;

namespace MiniHub.ViewModels
{
    public partial class ViewModeInfoExternalPlaylist : ViewModeInfo
    {
        private static long key;
        private ExternalPlaylistViewModel playlistItem;

        public override void OnActivated()
        {
            // With no playlist item set, activation does nothing.
            if (playlistItem != null)
            {
                playlistItem.OnActivated();
            }
        }
    }
}
