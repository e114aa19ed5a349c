/*
 * Supplies a context-menu container that the composition system can place into many different
 * views. The class is exported under one mode string for each ExportMenuContainer attribute, so
 * the same container type answers every view mode listed on it. Because its creation policy is
 * NonShared, MEF builds a separate instance for each import rather than handing out one shared
 * object. Each new instance then loads its own XAML content through the constructor. The menu's
 * visual content is declared in the accompanying XAML, and its composition behaviour comes from
 * the CompositionItemsContainer base class.
 */
namespace Elnolin.Views
{
    using System.Windows;
    using System.ComponentModel.Composition;
    using Elnolin.Sdk;
    using Elnolin.Sdk.Composition;
    using Elnolin.Sdk.Attributes;
    using Elnolin.ViewModels;
    using Ellemex.Framework.MediaLibrary.Filter;
    using Ellemex.Framework.MediaLibrary.Data;

    /// <summary>
    /// Interaction logic for ImageVideoBrowsingContextMenu.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("ImageVideoLibraryViewMode.ImageVideoBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.ImageBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.VideoBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.ImageVideoTags")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.ImageTags")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.VideoTags")]
    [ExportMenuContainer("MainViewMode.PlacesBrowsing")]
    [ExportMenuContainer("MainViewMode.ImagePlacesBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoPlacesBrowsing")]
    [ExportMenuContainer("MainViewMode.ImageSceneTagBrowsing")]
    [ExportMenuContainer("MiniHubSpecificViewMode.ImageVideoAlbums")]
    [ExportMenuContainer("MiniHubSpecificViewMode.MusicPlaylists")]
    [ExportMenuContainer("MainViewMode.AccountHandling")]
    [ExportMenuContainer("MainViewMode.ImageAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.CDBrowsing")]
    [ExportMenuContainer("MainViewMode.CDPlayback")]
    [ExportMenuContainer("MainViewMode.CDRipping")]
    [ExportMenuContainer("MainViewMode.DiscBrowsing")]
    [ExportMenuContainer("MainViewMode.DiscDataDiscBrowsing")]
    [ExportMenuContainer("MainViewMode.DiscPlayback")]
    [ExportMenuContainer("MainViewMode.FaceBrowsing")]
    [ExportMenuContainer("MainViewMode.FacesGroup")]
    [ExportMenuContainer("MainViewMode.ImpagePlacesGroup")]
    [ExportMenuContainer("MainViewMode.VideoPlacesGroup")]
    [ExportMenuContainer("MainViewMode.FullScreenQuickSlideshowPlayback")]
    [ExportMenuContainer("MainViewMode.ImageEdit")]
    [ExportMenuContainer("MainViewMode.ImageSearch")]
    [ExportMenuContainer("MainViewMode.VideoSearch")]
    [ExportMenuContainer("MainViewMode.ImageVideoLibrary")]
    [ExportMenuContainer("MainViewMode.ImageMarked")]
    [ExportMenuContainer("MainViewMode.VideoMarked")]
    [ExportMenuContainer("MainViewMode.ImageVideoMarked")]
    [ExportMenuContainer("MainViewMode.KwikConnectBrowsing")]
    [ExportMenuContainer("MainViewMode.MusicBrowsing")]
    [ExportMenuContainer("MainViewMode.MusicMarked")]
    [ExportMenuContainer("MainViewMode.MusicMarkedPlayback")]
    [ExportMenuContainer("MainViewMode.MusicPlayback")]
    [ExportMenuContainer("MainViewMode.MusicRated")]
    [ExportMenuContainer("MainViewMode.MusicRecentlyAdded")]
    [ExportMenuContainer("MainViewMode.MusicRecentlyPlayed")]
    [ExportMenuContainer("MainViewMode.MusicSearch")]
    [ExportMenuContainer("MainViewMode.MusicSmartPlaylist")]
    [ExportMenuContainer("MainViewMode.MusicSmartPlaylistPlayback")]
    [ExportMenuContainer("MainViewMode.PhotoAlbum")]
    [ExportMenuContainer("MainViewMode.VideoAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.VideoNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.VideoRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRecentlyAddedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRecentlyModifiedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.VideoRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieBrowsing")]
    [ExportMenuContainer("MainViewMode.MovieAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.MovieAlbum")]
    [ExportMenuContainer("MainViewMode.MovieNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieRecentlyAddedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieRecentlyModifiedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieRecentlyPlayedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.MovieMarked")]
    [ExportMenuContainer("MainViewMode.MovieSearch")]
    [ExportMenuContainer("MainViewMode.TVShowBrowsing")]
    [ExportMenuContainer("MainViewMode.TVShowAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.TVShowAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowRecentlyAddedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowRecentlyModifiedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowRecentlyPlayedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.TVShowMarked")]
    [ExportMenuContainer("MainViewMode.TVShowSearch")]
    [ExportMenuContainer("MainViewMode.PlaylistEdit")]
    [ExportMenuContainer("MainViewMode.PlaylistPlayback")]
    [ExportMenuContainer("MainViewMode.ProjectBrowsing")]
    [ExportMenuContainer("MainViewMode.Publish")]
    [ExportMenuContainer("MainViewMode.SaveAs")]
    [ExportMenuContainer("MainViewMode.SlideshowBrowsing")]
    [ExportMenuContainer("MainViewMode.SlideshowDetails")]
    [ExportMenuContainer("MainViewMode.SlideshowEdit")]
    [ExportMenuContainer("MainViewMode.SlideshowPlayback")]
    [ExportMenuContainer("MainViewMode.ImageSmartAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoSmartAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.SongBrowsing")]
    [ExportMenuContainer("MainViewMode.Upload")]
    [ExportMenuContainer("MainViewMode.VideoPlayback")]
    [ExportMenuContainer("MainViewMode.ImagePlaceGroupBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoPlaceGroupBrowsing")]
    public partial class ImageVideoBrowsingCompositeContextMenu : CompositionItemsContainer
    {
        // MEF creates this part through its public parameterless constructor, since no importing
        // constructor is declared. With the NonShared policy this runs once for each view that
        // imports the container.
        public ImageVideoBrowsingCompositeContextMenu()
        {
            // Loads the elements declared in the matching XAML file into this instance. Without
            // this call the container would have none of its markup-defined content, and any named
            // elements from the XAML would stay null.
            this.InitializeComponent();
        }
    }
}
