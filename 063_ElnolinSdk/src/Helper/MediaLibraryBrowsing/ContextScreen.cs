namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// This enumeration represents the content of the screen section
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    public enum ContextScreen
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// These numbers are independent of the ContextScreen numbers in the General namespace.
        /// </summary>
        PhotoScreen = 1,
        VideoScreen = 2,
        SlideshowScreen = 3,
        MusicScreen = 4,
        MoviesScreen = 5,
        TVShowsScreen = 6,
        ChangeDateAndTimeScreen = 7,
        ViewingPhotosScreen = 8,
        GetMovieInformationScreen = 9,
        GetTVShowInformationScreen = 10,

        // the screen is opened in PlaybackView's right sidebar
        StreamingSettingScreen = 11,
        FullScreenPlaybackScreen = 12,
        PlaybackScreen = 13,
        /// <summary>
        /// This was added after the playback screens with the next free value, so the numbering no
        /// longer follows screen grouping.
        /// </summary>
        GetMusicInformationScreen = 14,
        // The callers' names below, with numbers after the last (their original values are unknown).
        PubPlayer = 15
    }
}
