namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// This enumeration represents the third level
    /// of the <see cref="MediaInformationProvider"/>.
    /// </summary>
    public enum LevelThree
    {
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        // One has to modify the index managed by MediaInformationProvider
        // after add/delete a new enum here.
        // !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!

        None = 0,
        /// <summary>
        /// The view-switch values run from 1 to 9; the "Changed" prefix on some is only naming and
        /// has no effect on the value.
        /// </summary>
        ChangeToAllView = 1,
        ChangeToMarkedView = 2,
        ChangeToRatedView = 3,
        ChangedToRecentlyModified = 4,
        ChangedToRecentlyAddedView = 5,
        ChangedToRecentlyPlayedView = 6,
        ChangedToLatelyReleasedView = 7,
        ChangedToRecentlyWatchedView = 8,
        ChangeSortOrder = 9,

        // Image Information group
        ShowMediaInfo = 10,
        /// <summary>
        /// These share their names with members of the editing LevelThree enum but have values one
        /// lower, so a value must never be converted between the two enums by number.
        /// </summary>
        ShowTags = 11,
        ShowLocation = 12,
        ShowMovieInfo = 13,

        // Metadata Manager Group
        UpdateGeneralMetadata = 14,
        UpdatePhotoMetadata = 15,
        UpdateVideoMetadata = 16,
        UpdateMusicMetadata = 17,
        /// <summary>
        /// The "Get" and "Update" entries alternate here, unlike in the editing enum, so relative
        /// position does not map across enums either.
        /// </summary>
        GetMovieInformation = 18,
        UpdateMovieMetadata = 19,
        GetTVShowInformation = 20,
        UpdateTVShowMetadata = 21,

        // File Manage Group
        RemoveFromLibrary = 22,
        RemoveFromHardDisk = 23,

        // Hand Over to Group
        Rotate = 24,
        Flip = 25,
        Share = 26,
        CopyTo = 27,
        Print = 28,
        /// <summary>
        /// The hand-over group keeps its explicit value, so it does not depend on position.
        /// </summary>
        OpenWithCalmeVan = 29,

        // slideshow project
        RenameSlideshowProject = 30,
        DeleteSlideshowProject = 31,

        // show all photos
        PlayPhotos = 32,

        // show all videos
        PlayVideos = 33,

        // show all music
        PlayMusic = 34,

        // show all slideshow
        PlaySlideshow = 35,

        // show all movie
        PlayMovie = 36,

        // show all tvshow
        PlayTVShow = 37,

        // show all videos
        PlayVideosInThirdPartyPlayer = 38,

        // show music information
        GetMusicInformation = 39,

        // The callers' names below, with numbers after the last (their original values are unknown);
        // the aliases are callers' names for the steps above.
        Undefined = None,
        EmptyValue = None,
        Marked = ChangeToMarkedView,
        Rated = ChangeToRatedView,
        RecentlyAdded = ChangedToRecentlyAddedView,
        RecentlyAdd = ChangedToRecentlyAddedView,
        RecentlyReleased = ChangedToLatelyReleasedView,
        RecentlyWatched = ChangedToRecentlyWatchedView,
        RecentlyViewed = ChangedToRecentlyWatchedView,
        RightSidebar_MediaInfo = ShowMediaInfo,
        RightSidebar_Tags = ShowTags,
        RightSidebar_Location = ShowLocation,
        RightSidebar_TVShows = ShowMovieInfo,
        Favorites = 40,
        BrowsingAll = 41,
        GA_PlacePubTo = 42,
        GA_PlacePubToBackOff = 43
    }
}
