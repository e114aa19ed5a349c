/*
 * Sets up the shared image/video library view model for images and exports it through MEF four
 * ways: as itself, as a view model keyed by the image library main view mode, as the search-result
 * view model for image content, and as a view-mode selector extension.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Image library data bound view model
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.ImageLibrary")]
    [Export("ContentType.Image", typeof(ISearchResultViewModel))]
    [Export("MainViewMode.ImageLibrary", typeof(IViewModeSelectorExtension))]
    public class ImageLibraryViewModel : ImageVideoLibraryViewModel
    {
        public ImageLibraryViewModel()
            : base()
        {
            // These run after the base constructor, so they replace any values it assigns; the
            // text must stay as written because it is a key.
            ContentViewMode = "ImageVideoLibraryViewMode.ImageBrowsing";
            MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image;
        }
    }
}
