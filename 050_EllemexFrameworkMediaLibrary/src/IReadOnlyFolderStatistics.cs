namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Counts of the media in an indexed folder and whether other items use them.
    /// </summary>
    public interface IReadOnlyFolderStatistics
    {
        long MediaCount { get; }

        long PictureCount { get; }

        long MusicCount { get; }

        long VideoCount { get; }

        bool IsUsedByPlaylist { get; }

        bool IsUsedBySlideshow { get; }

        bool HasEditedPictures { get; }
    }
}
