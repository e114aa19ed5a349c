using System.ComponentModel;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// "Presents" a <see cref="ICollectionView"/>, such a user can select items
    /// and execute the associated action
    /// </summary>
    public interface ICollectionViewPresenter : IMediaItemsPresenterBase
    {
        /// <summary>
        /// Present the items.
        /// </summary>
        /// <param name="collectionView">The collection of items to present.</param>
        /// <param name="controlInfo">
        /// Control specific information, see the xml data templates for type information.
        /// </param>
        void PresentItems(ICollectionView collectionView, object controlInfo);
    }
}
