namespace MiniHub.ViewModels
{
    /// <summary>
    /// Kind of an entry of the album lists. The numbers are load-bearing: the album queries build
    /// them from stored values. Photo/video smart albums are their stored SmartAlbum.AlbumType;
    /// photo/video playlists are SimpleAlbum + Playlist.TypeAsNumber; movie smart albums are
    /// the stored type (the hub's MovieSmartAlbumType: Marked 1, Rated 2, RecentlyAdded 3,
    /// RecentlyWatched 4, RecentlyReleased 5) + 3000, movie playlists SimpleVideoAlbum +
    /// TypeAsNumber; TV show smart albums and playlists are the stored number + 4000.
    /// </summary>
    public enum AlbumType
    {
        // Photo and video smart albums (SmartAlbumType).
        RecentlyAdded = 1,
        RecentlyModified = 2,
        Rated = 3,
        Smart = 8,

        // Photo and video playlists (SimpleAlbum + PlaylistType).
        SimpleAlbum = 1000,
        Normal = SimpleAlbum,
        Marked = SimpleAlbum + 4,
        PhotoNormal = SimpleAlbum + 5,
        VideoNormal = SimpleAlbum + 6,
        PhotoMarked = SimpleAlbum + 9,
        VideoMarked = SimpleAlbum + 10,

        // Groups (face, place, timeline and folder groups), not stored as numbers.
        PersonGroup = 2001,
        PetGroup = 2002,
        ImagePlaceGroup = 2003,
        VideoPlaceGroup = 2004,
        PhotoHistory = 2005,
        VideoHistory = 2006,
        Folder = 2007,

        // Movies: smart albums (stored type + 3000) and playlists (SimpleVideoAlbum + PlaylistType).
        SimpleVideoAlbum = 3000,
        MovieMarked = 3001,
        MovieRated = 3002,
        MovieRecentlyAdded = 3003,
        MovieRecentlyViewed = 3004,
        MovieLatelyReleased = 3005,
        MovieAlbum = SimpleVideoAlbum + 6,

        // TV shows: smart albums and playlists (stored number + 4000).
        TVShowMarked = 4001,
        TVShowRated = 4002,
        TVShowRecentlyAdded = 4003,
        TVShowRecentlyViewed = 4004,
        TVShowLatelyReleased = 4005,
        TVShowAlbum = 4008
    }
}
