/*
 * Wraps an iTunes playlist COM object, read through dynamic binding, copying its name, smart flag
 * and track count into the base view model and keeping the raw tracks collection.
 */
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.ExternalPlaylist
{
    public class ITunesCOMPlaylistViewModel : ExternalPlaylistViewModel
    {
        /// <summary>
        /// Tracks of the iTunes playlist.
        /// Do not manipulate this COM object directly.
        /// </summary>
        public object Tracks { get; private set; }
        public override PlaylistKind PlaylistKind => PlaylistKind.ITunes;

        public ITunesCOMPlaylistViewModel(dynamic info)
        {
            if (info == null)
                throw new System.ArgumentNullException("info");

            // These members resolve at run time, so a missing member throws here.
            PlaylistName = info.Name;
            PlaylistExternalKind = PlaylistExternalKind.ITunes;
            IsAutoPlaylist = info.Smart;
            Count = info.Tracks.Count;
            Tracks = info.Tracks;
        }

    }
}
