using System.Windows.Media;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// A media item as the views show it: the item's data (<see cref="IMediaItem"/>) with its
    /// thumbnails.
    /// </summary>
    public interface IUIMediaItem : IMediaItem
    {
        ImageSource Thumbnail { get; }

        ImageSource SmallThumbnail { get; }

        ImageSource RealThumbnail { get; }

        ImageSource DefaultThumbnail { get; }

        /// <summary>
        /// A thumbnail of the size that fits the view, in the best quality at hand.
        /// </summary>
        ImageSource AutoSizeThumbnail { get; }

        /// <summary>
        /// Null means protection has not been determined; it is not the same as false.
        /// </summary>
        bool? IsProtectedContent { get; }
    }
}
