using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The marked images ("MainViewMode.ImageMarked"): the images of the library's marked list for images.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.ImageMarked")]
    public class ImageMarkedViewModel : MarkedListViewModelBase
    {
        public ImageMarkedViewModel()
            : base(MediaKind.Image, "ContentType.Image", PlaylistType.PhotoMarkedList)
        {
        }
    }
}
