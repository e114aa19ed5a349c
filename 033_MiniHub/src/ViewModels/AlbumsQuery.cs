/*
 * Builds the album list for a photo or video view and returns it through an event. It reads smart
 * albums and playlists from a media library, and also face groups when the license and image
 * browsing checks pass. Refresh schedules Execute through the library adapter and raises Started.
 * Execute turns each source row into an AlbumStub, merges them, sorts by grouping index and name,
 * and then moves one album of each special type to the front in a fixed order. OnFinished then
 * raises Finished, and subclasses can override Execute and reuse OnFinished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Threading;
using MiniHub.ViewModels.Item;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.License;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public class AlbumsQuery
    {
        /// <summary>
        /// Both events start with an empty handler, so Started and Finished can be raised with no
        /// null check even when nothing has subscribed.
        /// </summary>
        public event EventHandler Started = delegate
                                            { };

        public event EventHandler<ResultEventArgs<IAlbum>> Finished = delegate
                                                                      { };

        private readonly LibraryAdapter libraryAdapter;
        private readonly ICoreSettings coreSettings;
        /// <summary>
        /// Chooses photo or video for the queries below; in the media kind filter and the base
        /// playlist type, any value other than Photo is treated as video.
        /// </summary>
        private readonly MediaKind mediaKind;

        /// <summary>
        /// Rejects a null adapter or null settings here, so Execute can use both without checking
        /// them again.
        /// </summary>
        public AlbumsQuery(LibraryAdapter libraryAdapter, ICoreSettings coreSettings, MediaKind mediaKind)
        {
            if (libraryAdapter == null)
            {
                throw new ArgumentNullException("libraryAdapter");
            }

            if (coreSettings == null)
            {
                throw new ArgumentNullException("coreSettings");
            }

            this.libraryAdapter = libraryAdapter;
            this.coreSettings = coreSettings;
            this.mediaKind = mediaKind;
        }

        /// <summary>
        /// Queues Execute at background dispatcher priority through the adapter and raises Started
        /// right away without waiting for the query; the album list arrives later, only through
        /// Finished.
        /// </summary>
        public void Refresh()
        {
            libraryAdapter.BeginInvoke(DispatcherPriority.Background, Execute);

            Started(this, EventArgs.Empty);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected virtual void Execute(MediaLibrary mediaLibrary)
        {
            // Converts the view's kind into the library's numeric media kind, so smart albums of
            // the other kind are filtered out.
            long albumMediaKind = mediaKind == MediaKind.Photo ? MediaKindTypes.Picture : MediaKindTypes.Video;

            // Only these smart album types are shown; other smart albums of the same media kind
            // are left out.
            var smartAlbumTypes = new[] { AlbumTypes.PreviewSelection, AlbumTypes.RecentlyAdded, AlbumTypes.RecentlyModified, AlbumTypes.Rated };

            // Only the key, type and name are projected, and ToList runs the database query here,
            // once.
            var smartAlbums = mediaLibrary.Entities.SmartAlbum
                                          .Where(smartAlbum => smartAlbumTypes.Contains(smartAlbum.AlbumType) && (smartAlbum.MediaKindType == albumMediaKind))
                                          .Select(smartAlbum => new { smartAlbum.PKSmartAlbum, smartAlbum.AlbumType, smartAlbum.Name })
                                          .ToList();

            // This stays lazy until the concatenation below enumerates it; the stored album type
            // number is cast straight to AlbumType.
            var smartAlbumItems = smartAlbums.Select(a => new AlbumStub(a.PKSmartAlbum, a.Name, (AlbumType)a.AlbumType));

            // The simple playlist type of the current kind is always included; Automatic is added
            // only when the matching marked setting is on, so a marked album never appears while
            // its setting is off.
            var playlistTypes = new List<int>();

            if (mediaKind == MediaKind.Photo)
            {
                playlistTypes.Add((int)PlaylistType.SimplePhoto);
            }
            else
            {
                playlistTypes.Add((int)PlaylistType.SimpleVideo);
            }

            if (mediaKind == MediaKind.Photo && coreSettings.IsPhotoMarkedAvailable)
            {
                playlistTypes.Add((int)PlaylistType.Automatic);
            }

            if (mediaKind == MediaKind.Video && coreSettings.IsVideoMarkedAvailable)
            {
                playlistTypes.Add((int)PlaylistType.Automatic);
            }

            List<Playlist> simplePlaylists = mediaLibrary.Entities.Playlist.Where(
                playlist => playlistTypes.Contains(playlist.TypeAsNumber)
                ).ToList();
            // Converts Automatic playlists before the stubs below read TypeAsNumber from the same
            // loaded objects.
            foreach (var pl in simplePlaylists)
            {
                if (pl.TypeAsNumber == (int)PlaylistType.Automatic)
                {
                    // Marked album special handling. Altering the type from a playlist type to a marked playlist type.
                    pl.SetPlaylistType(
                            mediaKind == MediaKind.Photo ? (int)PlaylistType.MarkPhoto : (int)PlaylistType.MarkVideo
                        );
                }
            }

            var items = new List<IAlbum>();

            // The stub type is AlbumType.SimpleAlbum plus the playlist's numeric type, so each
            // playlist type maps to its own AlbumType value.
            items.AddRange(simplePlaylists.Select(m => new AlbumStub(m.PKPlaylist, m.Name, AlbumType.SimpleAlbum + m.TypeAsNumber)));

            List<IAlbum> smartGroupItems = new List<IAlbum>();

            // When either check fails, smartGroupItems stays empty and the result holds only
            // playlists and smart albums.
            if (IsFacePluginLicensed  && MiniHub.Helper.ArgumentProcessor.Instance.IsImageBrowsingSupported)
            {
                long groupingType = mediaKind == MediaKind.Photo ? GroupingTypes.Image : GroupingTypes.Video;

                // Day-based groups come from FaceGroup and folder-based groups come from
                // FaceGroup2; both project to the same anonymous shape, which lets AddRange merge
                // them.
                var faceGroups1 = mediaLibrary.Entities.FaceGroup.Where(
                    faceGroup =>
                            faceGroup.GroupType == groupingType &&
                        (faceGroup.SortingMode == GroupingSortingModes.ByDayByMonth ||
                         faceGroup.SortingMode == GroupingSortingModes.ByDayByEventYear)
                    ).Select(faceGroup => new
                                          {
                                              faceGroup.PKGroup,
                                              faceGroup.GroupName,
                                              faceGroup.SortingMode
                                          }).ToList();

                var faceGroups2 = mediaLibrary.Entities.FaceGroup2.Where(
                    faceGroup =>
                            faceGroup.GroupType == groupingType &&
                        (faceGroup.SortingMode == GroupingSortingModes.ByFolderRootFolder ||
                         faceGroup.SortingMode == GroupingSortingModes.ByFolderSubFolder)
                    ).Select(faceGroup => new
                                          {
                                              faceGroup.PKGroup,
                                              faceGroup.GroupName,
                                              faceGroup.SortingMode
                                          }).ToList();
                
                faceGroups1.AddRange(faceGroups2);


                // Modes at or above ByDayByMonth become the history album of the current kind; any
                // lower mode becomes Folder.
                smartGroupItems.AddRange(faceGroups1.Select(g => new AlbumStub(g.PKGroup,
                                                                               g.GroupName,
                                                                               g.SortingMode >= GroupingSortingModes.ByDayByMonth
                                                                                   ? mediaKind == MediaKind.Photo
                                                                                         ? AlbumType.PhotoHistory
                                                                                         : AlbumType.VideoHistory
                                                                                   : AlbumType.Folder)));
            }

            // Sorts all sources together by GroupingIndex and then by name; this is the final
            // order for every item that is not moved to the front below.
            List<IAlbum> unsortedItems = items.Concat(smartAlbumItems).Concat(smartGroupItems).OrderBy(item => item.GroupingIndex).ThenBy(item => item.Name).ToList();

            // Sets the front order for special albums; only the first item of each type is moved,
            // later items of the same type keep their sorted place, and missing types are skipped.
            AlbumType[] specialAlbumOrder = new[]
                                        {
                                    AlbumType.Marked,
                                    AlbumType.PhotoMarked,
                                    AlbumType.VideoMarked,
                                    AlbumType.Rated,
                                    AlbumType.RecentlyModified,
                                    AlbumType.RecentlyAdded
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

            // Example: the sorted list A, Rated, B, Marked becomes A, B after removal, and Marked,
            // Rated, A, B after the insert below.
            foreach (IAlbum ia in specialItems)
            {
                unsortedItems.Remove(ia);
            }

            unsortedItems.InsertRange(0, specialItems);

            // Hands the reordered list to subscribers through Finished.
            OnFinished(unsortedItems);
        }

        protected void OnFinished(IList<IAlbum> items)
        {
            Finished(this, new ResultEventArgs<IAlbum>(items));
        }

        /// <summary>
        /// Asks LicenseHelper on every read, so nothing is cached between queries.
        /// </summary>
        private static bool IsFacePluginLicensed
        {
            get
            {
                bool licensed = LicenseHelper.GetLimitation(LicenseLimitationId.FACES_PLUGIN, GetLimitation_Flag.Is) ||
                                LicenseHelper.IsTrialPluginExpired(LicenseLimitationId.FACES_PLUGIN, EllemexProductId.MediaHome);
                return licensed;
            }
        }
    }
}
