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
        Unknown = None,
        Undefined = None,
        Image = 0x1,
        Photo = Image,
        Picture = Image,
        Video = 0x2,
        Audio = 0x4,
        Music = Audio,
        Movie = 0x8,
        TVShow = 0x10,
        All = Image | Video | Audio | Movie | TVShow,
    }
}
