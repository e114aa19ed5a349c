/*
 * Builds the album list for the movie view, replacing the photo and video logic of the base query.
 * It first reloads playlists from the store, then reads movie smart albums and simple video
 * playlists into AlbumStubs. It moves one album of each special movie type to the front in a fixed
 * order and returns the list through the base OnFinished. The constructor only forwards its
 * arguments, so the base null checks still apply, while this Execute never reads the media kind it
 * was given.
 */
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MiniHub.ViewModels.Item;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public class MovieAlbumsQuery : AlbumsQuery
    {
        public MovieAlbumsQuery(LibraryAdapter libraryAdapter, ICoreSettings coreSettings, MediaKind mediaKind)
            :
                base(libraryAdapter, coreSettings, mediaKind)
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override void Execute(MediaLibrary mediaLibrary)
        {
            // Fixed to movies no matter which mediaKind was given to the constructor.
            long albumMediaKind = MediaKindTypes.Movie;

            // StoreWins reloads Playlist entities from the database and overwrites in-memory
            // values, so the query below sees the stored state.
            mediaLibrary.Entities.Refresh(RefreshMode.StoreWins, mediaLibrary.Entities.Playlist);

            // Includes every movie smart album except PreviewSelection, ordered by its stored
            // album type.
            var smartAlbums = mediaLibrary.Entities.SmartAlbum.Where(
                                    smartAlbum =>
                                            smartAlbum.MediaKindType == albumMediaKind &&
                                        smartAlbum.AlbumType != AlbumTypes.PreviewSelection
                                    ).OrderBy(smartAlbum => smartAlbum.AlbumType)
                                          .Select(
                                                  smartAlbum =>
                                                  new
                                                  {
                                                      smartAlbum.PKSmartAlbum,
                                                      smartAlbum.AlbumType,
                                                      smartAlbum.Name
                                                  })
                                          .ToList();

            // Adds 3000 to the stored type before the cast, so the stored number by itself is not
            // the AlbumType value compared below.
            var smartAlbumItems =
                smartAlbums.Select(a => new AlbumStub(a.PKSmartAlbum, a.Name, (AlbumType)(a.AlbumType + 3000)));

            const int playlistType = (int)PlaylistType.SimpleVideo;

            // Reads only simple video playlists; there is no handling of Automatic or marked
            // playlists here.
            List<Playlist> simplePlaylists = mediaLibrary.Entities.Playlist.Where(
                                   playlist => playlistType == playlist.TypeAsNumber
                                   ).ToList();
            var items = new List<IAlbum>();

            items.AddRange(
                           simplePlaylists.Select(
                                   m =>
                                   new AlbumStub(m.PKPlaylist, m.Name, AlbumType.SimpleVideoAlbum + m.TypeAsNumber)));

            // Unlike the base query this does no name sort: smart albums keep their type order and
            // playlists follow in query order.
            List<IAlbum> unsortedItems = smartAlbumItems.Concat(items).ToList();

            // Uses the same front-moving pass as the base query: the first album of each listed
            // type moves to the front in this order, and missing types are skipped.
            AlbumType[] specialAlbumOrder = {
                                                AlbumType.MovieMarked,
                                                AlbumType.MovieRated,
                                                AlbumType.MovieRecentlyViewed,
                                                AlbumType.MovieRecentlyAdded,
                                                AlbumType.MovieLatelyReleased,
                                            };
            IList<IAlbum> specialItems = new List<IAlbum>();

            foreach (AlbumType type in specialAlbumOrder)
            {
                IAlbum ia = unsortedItems.FirstOrDefault(item => item.Type == type);
                if (ia != null)
                {
                    specialItems.Add(ia);
                }
            }

            foreach (IAlbum ia in specialItems)
            {
                unsortedItems.Remove(ia);
            }

            unsortedItems.InsertRange(0, specialItems);

            OnFinished(unsortedItems);
        }
    }
}
