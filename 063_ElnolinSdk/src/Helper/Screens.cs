/*
 * Holds screen label strings as public constants. Each field's value, not its name, is the text
 * callers get, and several values differ from their names, such as CustomScreen giving "UserData"
 * and MusicBrowsing giving "Browsing Music". Because the values are const, they are compiled into
 * calling assemblies, so any change needs those assemblies rebuilt.
 */
namespace Elnolin.Sdk.Helper
{
    public static class Screens
    {
        public const string CustomScreen = "UserData";
        public const string TimelineView = "Timeline View";
        public const string MusicBrowsing = "Browsing Music";
        public const string MusicAlbumsView = "Music Albums View";
        public const string MusicArtistsView = "Music Artists View";
        public const string MusicGenresView = "Music Genres View";
        public const string MusicTitlesView = "Music Titles View";
        public const string DeviceBrowsing = "Devices view";
        public const string DiscBrowsing = "Browsing Discs";
        public const string BIUBrowsing = "Ellemex BIU Online Storage";
        public const string EditSlideshowView = "Edit Slide Show View";
        public const string SlideshowsBrowsing = "Browsing SlideShows";
        public const string AudioCDView = "Audio CD View";
        public const string ViewingPhoto = "Viewing Photo";
        /// <summary>
        /// VideoPlayback ("Playback Video") and VideoPlaybackView ("VideoPlaybackView", with no
        /// spaces) are two distinct values.
        /// </summary>
        public const string VideoPlayback = "Playback Video";
        public const string MusicPlayback = "Playback Music";
        public const string DiscPlayback = "Disc Playback";
        public const string SlideshowPlayback = "Playback Slideshow";
        public const string Market = "Market View";
        public const string OptionDialog = "Option Dialog";
        public const string HappenedScreen = "Happend Screen";
        public const string PlaceView = "Place View";
        public const string FaceView = "Face View";
        public const string FindView = "Find View";
        public const string AITagView = "AITag View";
        public const string EllemexMediaBrowser = "Ellemex MediaBrowser";
        public const string PhotoAndVideoView = "Photo&Video View";
        public const string MusicView = "Music View";
        public const string AlbumView = "Album View";
        public const string GroupView = "Group View";
        /// <summary>
        /// StreamingView's text is only "Streaming", without the word View.
        /// </summary>
        public const string StreamingView = "Streaming";
        public const string BrowsingTVShowsView = "Browsing TV Shows View";
        public const string BrowsingMoviesView = "Browsing Movies View";
        public const string VideoPlaybackView = "VideoPlaybackView";
    }
}
