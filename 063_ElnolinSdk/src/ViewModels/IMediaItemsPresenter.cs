using System.Collections.Generic;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// "Presents" a collection and shows it with all required controls including context menu
    /// </summary>
    public interface IMediaItemsPresenter : IMediaItemsPresenterBase
    {
        /// <summary>
        /// playlistPath and isOpen describe the playlist the items come from.
        /// </summary>
        void PresentItems(IEnumerable<IUIMediaItem> items, string playlistPath, bool isOpen);
    }
}
