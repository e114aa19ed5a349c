/*
 * Supplies the movie variant of the shared albums screen: video media only, a movie content type,
 * a movie-specific album query and a list view that groups the albums. On activation it runs the
 * base logic first, then records an analytics screen event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MiniHubSpecificViewMode.MovieAlbums")]
    public class MovieAlbumsViewModel : PhotoVideoAlbumsViewModel
    {
        /// <summary>
        /// MEF picks this constructor and injects the settings, which are passed straight to the
        /// base class.
        /// </summary>
        [ImportingConstructor]
        public MovieAlbumsViewModel(ICoreSettings coreSettings)
            : base(coreSettings) {}

        /// <summary>
        /// Video is the only kind yielded, so the content type and the query are what set movies
        /// apart from the other video screens.
        /// </summary>
        override protected IEnumerable<MediaKind> MediaKinds { get { yield return MediaKind.Video; } }
        override protected string ContentType { get { return "ContentType.Movie"; } }

        override protected AlbumsQuery GetAlbumQuery(LibraryAdapter libraryAdapter, ICoreSettings coreSettings, MediaKind mediaKind)
        {
            return new MovieAlbumsQuery(libraryAdapter, coreSettings, mediaKind);
        }

        override protected void CreateCollectionView(ObservableCollection<IAlbum> albums)
        {
            ListCollectionView collectionView = new ListCollectionView(albums);
            // The view does the grouping, so the albums collection passed in is not reordered.
            collectionView.GroupDescriptions.Add(new MovieAndTVShowGroupDescription());
            CollectionView = collectionView;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] {
                "General",
                "Manage Movies",
                "Browsing movies in Watchlists"
            });
        }
    
    }
}
