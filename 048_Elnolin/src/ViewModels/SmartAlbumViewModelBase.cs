using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// One photo or video smart album (a smart album of the library) as the smart album managers
    /// list it: the item context of its sidebar entry and of the smart album screen.
    /// </summary>
    public class SmartAlbumViewModelBase : ViewModelBase
    {
        public SmartAlbumViewModelBase(SmartAlbum entity)
        {
            SmartAlbumKey = entity.PKSmartAlbum;
            SmartAlbumType = entity.SmartAlbumType;
            Title = entity.Name;
        }

        /// <summary>
        /// The key of the smart album in the library.
        /// </summary>
        public long SmartAlbumKey { get; private set; }

        public SmartAlbumType SmartAlbumType { get; private set; }

        public string Title { get; private set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
