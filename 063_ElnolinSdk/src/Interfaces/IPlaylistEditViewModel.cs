using System.ComponentModel;

namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    ///  This interface is used to provide any information and
    ///  operation of the playlist edit view.
    /// </summary>
    public interface IPlaylistEditViewModel
    {
        /// <summary>
        /// Plays the items using the DMC engine.
        /// </summary>
        /// <param name="items">The collection of the items which will play.</param>
        void Play(ICollectionView items);
    }
}
