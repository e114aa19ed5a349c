/*
 * Supplies the TV show variant of the shared albums screen: video media only, a TV show content
 * type and a TV-show-specific album query. Its list view groups albums with the same group
 * description the movie screen uses. On activation it runs the base logic, then records an
 * analytics screen event.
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
    [ExportViewModel("MiniHubSpecificViewMode.TVShowAlbums")]
    public class TVShowAlbumsViewModel : PhotoVideoAlbumsViewModel
    {
        [ImportingConstructor]
        public TVShowAlbumsViewModel(ICoreSettings coreSettings)
            : base(coreSettings) {}

        override protected IEnumerable<MediaKind> MediaKinds { get { yield return MediaKind.Video; } }
        override protected string ContentType { get { return "ContentType.TVShow"; } }

        /// <summary>
        /// Returns a TV show query, built from the given adapter, settings and kind, in place of
        /// the base query.
        /// </summary>
        override protected AlbumsQuery GetAlbumQuery(LibraryAdapter libraryAdapter, ICoreSettings coreSettings, MediaKind mediaKind)
        {
            return new TVShowAlbumQuery(libraryAdapter, coreSettings, mediaKind);
        }

        override protected void CreateCollectionView(ObservableCollection<IAlbum> albums)
        {
            ListCollectionView collectionView = new ListCollectionView(albums);
            collectionView.GroupDescriptions.Add(new MovieAndTVShowGroupDescription());
            // CollectionView exposes the grouped view only after this assignment.
            CollectionView = collectionView;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] {
                "General",
                "Manage TV Shows",
                "Browsing TV Shows in Watchlists"
            });
        }
    
    }
}
