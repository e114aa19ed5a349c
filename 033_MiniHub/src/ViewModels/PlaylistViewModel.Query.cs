using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public partial class PlaylistViewModel
    {
        /// <summary>
        /// The items of the shown playlist (CurrentPlaylist), visible files only, movies and TV show
        /// episodes as their view models (read at once); none while no playlist is shown. Runs on the
        /// library's thread.
        /// </summary>
        protected IQueryable<LibraryItemViewModel> PlaylistQuery(MediaLibrary mediaLibrary)
        {
            var entities = mediaLibrary.Entities;
            var playlistKey = CurrentPlaylist == null ? -1L : CurrentPlaylist.PKPlaylist;
            var fileKeys = entities.PlaylistFile.Where(entry => entry.FKPlaylist == playlistKey).Select(entry => entry.FKFile);
            var visibleKeys = entities.File.Where(file => fileKeys.Contains(file.PKFile) && file.IsHidden != true).Select(file => file.PKFile);
            var items = TimelineBrowsingViewModelBase.BaseQuery(entities).Where(item => visibleKeys.Contains(item.FileKey));
            return MovieAndTVShowItems.Convert(mediaLibrary, items).AsQueryable();
        }
    }
}
