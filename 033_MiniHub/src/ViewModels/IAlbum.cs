namespace MiniHub.ViewModels
{
    /// <summary>
    /// An entry of the album lists: a playlist, a smart album or a face/folder group.
    /// </summary>
    public interface IAlbum
    {
        long AlbumKey { get; }

        string Name { get; }

        AlbumType Type { get; }

        /// <summary>
        /// Sort key of the display group the album falls into.
        /// </summary>
        int GroupingIndex { get; }
    }
}
