/*
 * Loads the TV show album list from smart albums of one media kind plus playlists of one type, all
 * wrapped as AlbumStub entries. Execute first refreshes the playlist entities from the store, then
 * queries and converts both sets. It moves up to five TV show smart album types to the front in a
 * fixed order before passing the list to OnFinished.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public class TVShowAlbumQuery : AlbumsQuery
    {
        public TVShowAlbumQuery (LibraryAdapter libraryAdapter, ICoreSettings coreSettings, MediaKind mediaKind)
            : base(libraryAdapter, coreSettings, mediaKind)
        {
            ;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override void Execute(MediaLibrary mediaLibrary)
        {
            // Keeps only smart albums whose MediaKindType equals this value, excludes rows with
            // AlbumType 2 and orders the rest by AlbumType.
            long tVShowMediaKind = 3L;
            // Store values overwrite cached ones, so tracked playlists carry current names and
            // types when queried below.
            mediaLibrary.Entities.Refresh(RefreshMode.StoreWins, (System.Collections.IEnumerable)mediaLibrary.Entities.Playlist);
            var dt = mediaLibrary.Entities.SmartAlbum.Where(smartAlbum => smartAlbum.MediaKindType == tVShowMediaKind && smartAlbum.AlbumType != 2).OrderBy(smartAlbum => smartAlbum.AlbumType);

            // ToList runs the database query here, fetching only key, type and name. The AlbumStub
            // constructor call below therefore runs in memory, where LINQ to Entities translation
            // does not apply.
            var list = (from z in dt
                       select new { z.PKSmartAlbum, z.AlbumType, z.Name }).ToList();

            // The stored type is shifted by 4000, so a stored 5 becomes (AlbumType)4005. This
            // sequence is lazy and is evaluated by the ToList after Concat.
            IEnumerable<AlbumStub> smart = from a in list
                                           select new AlbumStub(a.PKSmartAlbum, a.Name, (AlbumType)(a.AlbumType + 4000));


            // Loads only playlists whose TypeAsNumber equals 8; through the same 4000 offset each
            // becomes AlbumStub type 4008.
            int playlistType = 8;
            List<Playlist> playLists = (
                             from playlist in mediaLibrary.Entities.Playlist.Where(playlist => playlistType == playlist.TypeAsNumber)
                             select playlist).ToList<Playlist>();

            List<IAlbum> playlistAlbums = new List<IAlbum>();

            playlistAlbums.AddRange(from m in playLists
                                    select new AlbumStub(m.PKPlaylist, m.Name, (AlbumType)(4000 + m.TypeAsNumber)));

            // Smart albums precede playlists and keep the AlbumType order from the query.
            var sortedResult = smart.Concat(playlistAlbums).ToList();

            // put some smart albums first
            var AlbumOrder = new AlbumType[] {
                AlbumType.TVShowMarked,
                AlbumType.TVShowRated,
                AlbumType.TVShowRecentlyViewed,
                AlbumType.TVShowRecentlyAdded,
                AlbumType.TVShowLatelyReleased
            };

            // Only the first match of each listed type is moved. Types with no match are skipped,
            // and later albums of the same type stay in place. For example, [TVShowRated,
            // TVShowMarked, playlist] becomes [TVShowMarked, TVShowRated, playlist].
            List<IAlbum> toBeFront = new List<IAlbum>();
            foreach (AlbumType type in AlbumOrder)
            {
                IAlbum smartAlbum = sortedResult.FirstOrDefault(item => item.Type == type);
                if (smartAlbum != null)
                { 
                    toBeFront.Add(smartAlbum);
                }
            }
            // AlbumStub does not override Equals, so Remove matches by reference and takes out
            // exactly the collected instances. They are then reinserted at index 0 in AlbumOrder
            // order.
            foreach (IAlbum albumItem in toBeFront)
            {
                sortedResult.Remove(albumItem);
            }
            sortedResult.InsertRange(0, toBeFront);

            OnFinished(sortedResult);
        }
    }
}
