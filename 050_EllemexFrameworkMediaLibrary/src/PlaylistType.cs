namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Playlist type.
    /// </summary>
    public enum PlaylistType
    {
        /// <summary>
        /// Normal list.
        /// </summary>
        NormalList = 0,

        /// <summary>
        /// Burn list.
        /// </summary>
        BurnList = 1,

        /// <summary>
        /// Album list.
        /// </summary>
        AlbumList = 2,

        /// <summary>
        /// Music Video marked list.
        /// </summary>
        MusicMarkedList = 3,

        /// <summary>
        /// Album marked list.
        /// </summary>
        AlbumMarkedList = 4,

        /// <summary>
        /// PhotoAlbum list.
        /// </summary>
        PhotoAlbumList = 5,

        /// <summary>
        /// VideoAlbum list.
        /// </summary>
        VideoAlbumList = 6,

        /// <summary>
        /// MovieAlbum list.
        /// </summary>
        MovieAlbumList = 7,

        /// <summary>
        /// TVShow list.
        /// </summary>
        TVShowAlbumList = 8,
        
        /// <summary>
        /// Photo marked list.
        /// </summary>
        PhotoMarkedList = 9,

        /// <summary>
        /// Video marked list.
        /// </summary>
        VideoMarkedList = 10,

        /// <summary>
        /// Music Imported list.
        /// </summary>
        MusicImportedList = 11,

        /// <summary>
        /// An album of photos and videos (the old photo albums are upgraded to it).
        /// </summary>
        AllPhotosAndVideos = 12,

        /// <summary>
        /// The pictures of an upgraded album, as a slide show.
        /// </summary>
        AllPicturesandPhotosSlideShow = 13,

        /// <summary>
        /// An upgraded video album that holds photos too.
        /// </summary>
        VideosAndPhotosSlideShow = 14,

        /// <summary>
        /// The videos of an upgraded album with pictures.
        /// </summary>
        AllVideosandPicturesSlideShow = 15,

        // The names the scanner tasks use for the lists above.
        AlbumPhotos = PhotoAlbumList,
        AlbumVideos = VideoAlbumList,
        MovieIntelligence = MovieAlbumList,

        // The names the album views use.
        MusicPlaylist = NormalList,
        PhotoAlbum = PhotoAlbumList,
        VideoAlbum = VideoAlbumList,
        SimplePhoto = PhotoAlbumList,
        SimpleVideo = VideoAlbumList,
        Automatic = AlbumMarkedList,
        MarkPhoto = PhotoMarkedList,
        MarkVideo = VideoMarkedList,

        // The names the hub's album, watchlist and import views use. The hub's photo album
        // manager keeps its albums as photo album lists (adding a file to one tags it as in a
        // user photo album); the device import lists these under Album and PictureAlbum and
        // creates new ones through that manager.
        Album = PhotoAlbumList,
        PictureAlbum = PhotoAlbumList,
        Playlist = NormalList,
        MovieAlbum = MovieAlbumList,
        TVShow = TVShowAlbumList,
        WatchList = MovieAlbumList,
        WatchedList = TVShowAlbumList,

        /// <summary>
        /// A smart (rule-filled) album of photos.
        /// </summary>
        SmartPhotoAlbum = 16,

        /// <summary>
        /// A smart album of videos.
        /// </summary>
        SmartVideoAlbum = 17,

        /// <summary>
        /// A smart playlist of music.
        /// </summary>
        SmartMusicPlaylist = 18,

        /// <summary>
        /// A smart album of photos and videos.
        /// </summary>
        SmartPhotoVideoAlbum = 19,

        /// <summary>
        /// A smart album of photos and videos that a background task fills.
        /// </summary>
        SmartPhotoVideoAlbumBackgroundTask = 20
    }
}
