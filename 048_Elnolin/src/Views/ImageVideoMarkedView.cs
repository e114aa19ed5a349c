/*
 * Exports two views that each take their data context from the locator's view-model table, under
 * the same key as the view's export name. Because the creation policy is NonShared, every import
 * builds a new view.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The marked photos.
    /// </summary>
    [ExportView("MainViewMode.ImageMarked")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageMarkedView : MediaItemsBrowsingView
    {
        public ImageMarkedView()
        {
            // The view-model is looked up when the view is built, so its key must already be in
            // the locator's table by then.
            DataContext = Locator.Instance.ViewModels["MainViewMode.ImageMarked"];
        }
    }

    /// <summary>
    /// The marked videos.
    /// </summary>
    [ExportView("MainViewMode.VideoMarked")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoMarkedView : MediaItemsBrowsingView
    {
        public VideoMarkedView()
        {
            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoMarked"];
        }
    }
}
