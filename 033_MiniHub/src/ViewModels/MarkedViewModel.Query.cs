using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public partial class MarkedViewModel
    {
        /// <summary>
        /// The items of the marked list (CurrentPlaylist) of the shown media kinds, visible files
        /// only, movies and TV show episodes as their view models (read at once); null while no
        /// marked list is known. Runs on the library's thread.
        /// </summary>
        protected IQueryable<LibraryItemViewModel> MainQuery(MediaLibrary mediaLibrary)
        {
            var playlist = CurrentPlaylist;
            if (playlist == null || MediaKinds == null)
            {
                return null;
            }

            var playlistKey = playlist.PKPlaylist;
            var kinds = MediaKinds.Select(kind => kind.ToString()).ToList();
            var entities = mediaLibrary.Entities;
            var fileKeys = entities.PlaylistFile.Where(entry => entry.FKPlaylist == playlistKey).Select(entry => entry.FKFile);
            var visibleKeys = entities.File.Where(file => fileKeys.Contains(file.PKFile) && file.IsHidden != true).Select(file => file.PKFile);
            var items = TimelineBrowsingViewModelBase.BaseQuery(entities)
                .Where(item => visibleKeys.Contains(item.FileKey) && kinds.Contains(item.MediaKindString));
            return MovieAndTVShowItems.Convert(mediaLibrary, items).AsQueryable();
        }
    }
}
