using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// An item of a person's group: the item, shown either as its face or as the whole picture.
    /// </summary>
    public class FaceItemViewModel : LibraryItemViewModel
    {
        private bool useFaceThumbnail;

        public FaceItemViewModel(LibraryItemViewModel source)
            : base(source)
        {
        }

        /// <summary>
        /// Whether the item shows the face instead of the whole picture.
        /// </summary>
        public bool UseFaceThumbnail
        {
            get { return useFaceThumbnail; }
            set
            {
                if (useFaceThumbnail != value)
                {
                    useFaceThumbnail = value;
                    ReportPropertyChanged("UseFaceThumbnail");
                }
            }
        }
    }
}
