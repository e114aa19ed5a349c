/*
 * Exposes a fixed set of music last views as named MEF exports, each backed by a static property
 * that builds its view on first read and caches it in a private static field. Album, Artist, Genre
 * and Title share CreateByGroupingModeLastView, which pulls a ByGroupingModeLastView from the
 * global composition container and sets its name, browsing view mode and grouping mode. Marked is
 * a plain SimpleLastView. Rated, RecentlyAdded and RecentlyPlayed are SmartPlaylistLastView
 * instances that differ only in Name and SmartPlaylistType. Each entry's contract name constant is
 * used both as the export contract and as the view's Name, so an import by that contract receives
 * a view that identifies itself the same way.
 */
#region Using Directives

using System.ComponentModel.Composition;

#endregion

namespace Elnolin.Features.LastView
{
    /// <summary>
    /// Provides <see cref="global::Elnolin.Sdk.Features.LastView.ILastView"/>s to access music content in the main application.
    /// </summary>
    internal static class MusicLastViews
    {
        #region Album

        /// <summary>
        /// The same string is the export contract on Album and the Name given to the created view,
        /// so changing it changes both.
        /// </summary>
        public const string AlbumContractName = "Music.Album";

        /// <summary>
        /// Holds the cached Album view; it is null until Album is first read, and every later read
        /// returns this same instance.
        /// </summary>
        private static ByGroupingModeLastView albumLastView;

        [Export(AlbumContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        public static global::Elnolin.Sdk.Features.LastView.ILastView Album
        {
            // The ?? operator assigns the field only while it is still null, so the container is
            // queried once and later reads skip CreateByGroupingModeLastView.
            get { return albumLastView ?? (albumLastView = CreateByGroupingModeLastView(AlbumContractName, global::Elnolin.Sdk.Helper.MediaItemGroupingMode.Album)); }
        }

        #endregion

        #region Artist

        public const string ArtistContractName = "Music.Artist";
        
        private static ByGroupingModeLastView artistLastView;

        [Export(ArtistContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        public static global::Elnolin.Sdk.Features.LastView.ILastView Artist
        {
            get { return artistLastView ?? (artistLastView = CreateByGroupingModeLastView(ArtistContractName, global::Elnolin.Sdk.Helper.MediaItemGroupingMode.Artist)); }
        }

        #endregion

        #region Genre

        public const string GenreContractName = "Music.Genre";

        private static ByGroupingModeLastView genreLastView;

        [Export(GenreContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        public static global::Elnolin.Sdk.Features.LastView.ILastView Genre
        {
            get { return genreLastView ?? (genreLastView = CreateByGroupingModeLastView(GenreContractName, global::Elnolin.Sdk.Helper.MediaItemGroupingMode.Genre)); }
        }

        #endregion

        #region Title

        public const string TitleContractName = "Music.Title";
        
        private static ByGroupingModeLastView titleLastView;

        [Export(TitleContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        public static global::Elnolin.Sdk.Features.LastView.ILastView Title
        {
            get { return titleLastView ?? (titleLastView = CreateByGroupingModeLastView(TitleContractName, global::Elnolin.Sdk.Helper.MediaItemGroupingMode.Title)); }
        }

        #endregion

        #region Marked

        public const string MarkedContractName = "Music.Marked";

        private static SimpleLastView markedLastView;

        [Export(MarkedContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        internal static global::Elnolin.Sdk.Features.LastView.ILastView Marked
        {
            get
            {
                if(markedLastView == null)
                {
                    // SimpleLastView is exported with CreationPolicy.NonShared, so this request
                    // yields a new instance, separate from ProjectLastViews.All and any other
                    // request, and the Name and ViewMode set below stay on this view only.
                    markedLastView = global::Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<SimpleLastView>();
                    markedLastView.Name = MarkedContractName;
                    markedLastView.ViewMode = "MainViewMode.MusicMarked";
                }
                return markedLastView;
            }
        }

        #endregion

        #region Rated

        public const string RatedContractName = "Music.Rated";

        private static SmartPlaylistLastView ratedLastView;

        [Export(RatedContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        internal static global::Elnolin.Sdk.Features.LastView.ILastView Rated
        {
            get
            {
                if(ratedLastView == null)
                {
                    // SmartPlaylistLastView is NonShared, so Rated, RecentlyAdded and
                    // RecentlyPlayed each get their own instance; with a shared instance, the
                    // SmartPlaylistType written last would apply to all three.
                    ratedLastView = global::Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<SmartPlaylistLastView>();
                    ratedLastView.Name = RatedContractName;
                    ratedLastView.ViewMode = "MainViewMode.MusicSmartPlaylist";
                    // Chooses which smart playlist FindSmartPlaylist looks for once the playlists
                    // have loaded.
                    ratedLastView.SmartPlaylistType = global::Elnolin.ViewModels.SmartPlaylistType.Rated;
                }
                return ratedLastView;
            }
        }

        #endregion
        
        #region Recently Added

        public const string RecentlyAddedContractName = "Music.RecentlyAdded";

        private static SmartPlaylistLastView recentlyAddedLastView;

        [Export(RecentlyAddedContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        internal static global::Elnolin.Sdk.Features.LastView.ILastView RecentlyAdded
        {
            get
            {
                if(recentlyAddedLastView == null)
                {
                    recentlyAddedLastView = global::Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<SmartPlaylistLastView>();
                    recentlyAddedLastView.Name = RecentlyAddedContractName;
                    recentlyAddedLastView.ViewMode = "MainViewMode.MusicSmartPlaylist";
                    // Built the same way as Rated; only Name and SmartPlaylistType differ.
                    recentlyAddedLastView.SmartPlaylistType = global::Elnolin.ViewModels.SmartPlaylistType.RecentlyAdded;
                }
                return recentlyAddedLastView;
            }
        }

        #endregion

        #region Recently Played

        public const string RecentlyPlayedContractName = "Music.RecentlyPlayed";
        
        private static SmartPlaylistLastView recentlyPlayedLastView;

        [Export(RecentlyPlayedContractName, typeof(global::Elnolin.Sdk.Features.LastView.ILastView))]
        internal static global::Elnolin.Sdk.Features.LastView.ILastView RecentlyPlayed
        {
            get
            {
                if(recentlyPlayedLastView == null)
                {
                    recentlyPlayedLastView = global::Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<SmartPlaylistLastView>();
                    recentlyPlayedLastView.Name = RecentlyPlayedContractName;
                    recentlyPlayedLastView.ViewMode = "MainViewMode.MusicSmartPlaylist";
                    recentlyPlayedLastView.SmartPlaylistType = global::Elnolin.ViewModels.SmartPlaylistType.RecentlyPlayed;
                }
                return recentlyPlayedLastView;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds one grouping-mode view and is called only from the four lazy getters above, each
        /// passing its own contract name and grouping mode; for example, Genre passes "Music.Genre"
        /// and MediaItemGroupingMode.Genre.
        /// </summary>
        private static ByGroupingModeLastView CreateByGroupingModeLastView(string name, global::Elnolin.Sdk.Helper.MediaItemGroupingMode groupingMode)
        {
            var lastView = global::Elnolin.Sdk.CompositionHelper.Default.Container.GetExportedValue<ByGroupingModeLastView>();

            lastView.Name = name;
            // All four grouping-mode views share the music browsing view mode and differ only in
            // Name and GroupingMode.
            lastView.ViewMode = "MainViewMode.MusicBrowsing";
            lastView.GroupingMode = groupingMode;

            return lastView;
        }

        #endregion
    }
}
