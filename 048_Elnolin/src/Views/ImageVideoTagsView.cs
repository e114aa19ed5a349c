/*
 * Exports image and video tag views, each created anew per import and bound to the view model
 * stored under its export key.
 */
namespace Elnolin.Views
{
    #region

    using Elnolin.Sdk;
    using Elnolin.Sdk.Attributes;
    using System.ComponentModel.Composition;

    #endregion

    [ExportView("ImageVideoLibraryViewMode.ImageTags")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageTagsView : ImageVideoTagsView
    {
        public ImageTagsView()
        {
            // Keep this key equal to the ExportView name, so the view binds to the view model of
            // the mode it is exported for.
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageTags"];
        }
    }

    [ExportView("ImageVideoLibraryViewMode.VideoTags")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoTagsView : ImageVideoTagsView
    {
        public VideoTagsView()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoTags"];
        }
    }
}
