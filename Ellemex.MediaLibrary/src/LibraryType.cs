namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// The kind of media library whose database is upgraded: the computer's own library (and the
    /// backup library, built the same way) or the library of a media source (a connected device).
    /// </summary>
    public enum LibraryType
    {
        Default,
        MediaSource,
    }
}
