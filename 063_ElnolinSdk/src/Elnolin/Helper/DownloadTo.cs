/*
 * Download targets, a browsing call that downloads cloud items, and a cloud item that exposes an
 * entry. The first four targets are 0 to 3, and the Base members sit 10000 apart. DownloadItems
 * takes the category as a plain int, not a DownloadTo.
 */
namespace Elnolin.Helper
{
    using System.Collections.Generic;

    public enum DownloadTo
    {
        ImageAll = 0,
        ImageMarked = 1,

        MusicAll = 2,
        MusicMarked = 3,

        AlbumBase = 10000,
        PlaylistBase = 20000,
        SlideshowBase = 30000,

        DefaultAlbumOrCollection = 40000,
    }

    public interface IBackItUpBrowsing
    {
        void DownloadItems(IEnumerable<object> cloudItems, int category);
    }

    public interface ICloudItem
    {
        Elnolin.Sdk.Helper.BackItUp.Entry Entry { get; }
    }
}
