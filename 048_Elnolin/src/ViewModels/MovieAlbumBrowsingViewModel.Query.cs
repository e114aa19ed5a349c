using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public partial class MovieAlbumBrowsingViewModel
    {
        /// <summary>
        /// The files of the album shown (none while no album is chosen); BaseFilter narrows them to
        /// the movies of the movie folders.
        /// </summary>
        private IQueryable<LibraryItemViewModel> BaseQuery(Entities entities, MovieAlbumViewModel movieAlbum)
        {
            var playlistKey = movieAlbum == null ? -1 : movieAlbum.PlaylistKey;
            return MovieQueries.AlbumMovies(entities, playlistKey);
        }
    }
}
