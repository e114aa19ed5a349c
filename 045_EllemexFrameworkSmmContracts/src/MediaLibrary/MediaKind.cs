using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// Kinds of media that the library holds. Movies and TV shows are videos that were recognised
    /// as such. Several names stand for the same kind.
    /// </summary>
    [Flags]
    public enum MediaKind
    {
        None = 0x0,
        Image = 0x1,
        Photo = Image,
        Picture = Image,
        Video = 0x2,
        Audio = 0x4,
        Music = Audio,
        Movie = 0x8,
        TVShow = 0x10,
        All = Image | Video | Audio | Movie | TVShow,
        ALL = All,
        Photos = Image,
        Pictures = Image,
        PhotoLocal = Image,
        Photo_Rapid = Image,
        Videos = Video,
        AudioVisual = Video,
        AudioLocal = Audio,
        Track = Audio,
        Movies = Movie,
        MOVIE = Movie,
        VideoMovie = Movie,
        TVShowClip = TVShow,
        eTVShow = TVShow,
        Tvseries = TVShow,
        // Kinds outside All: photos on a remote device, disc titles, geotagged slides, documents
        // and files of no media kind.
        PhotoRemote = 0x20,
        DVD_Video = 0x40,
        Bonusview = 0x80,
        GeoPhoto = 0x100,
        Document = 0x200,
        Other = 0x400,
    }
}
