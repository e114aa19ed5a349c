using Ellemex.Framework.MediaLibrary;
using Elnolin.DataModel;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A slide of a slideshow that is a file of the library (the library keeps the slide by the file's key).
    /// </summary>
    public sealed class SlideshowItemViewModel : GenericSlideshowItem, ISlideshowItemViewModel
    {
        public SlideshowItemViewModel(LibraryItemViewModel libraryItem, int position)
            : base(libraryItem, position)
        {
            LibraryItemViewModel = libraryItem;
        }

        public LibraryItemViewModel LibraryItemViewModel { get; private set; }

        public File FileEntity
        {
            get { return LibraryItemViewModel.FileEntity; }
        }

        public long FileKey
        {
            get { return LibraryItemViewModel.FileKey; }
        }

        /// <summary>
        /// Whether the slide shows only a part of its (video) file.
        /// </summary>
        public bool IsTrimmed
        {
            get { return TrimBegin.HasValue || TrimEnd.HasValue; }
        }
    }
}
