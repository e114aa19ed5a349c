/*
 * Defines two non-shared header-bar contents, both exported to the PositionRight7 slot. Both reuse
 * ImageVideoTagsViewCustomHeader2. They differ only in the view model each takes as its
 * DataContext: image tags or video tags.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Views;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportCustomHeaderBarContent("PositionRight7")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageTagsViewCustomHeader2 : ImageVideoTagsViewCustomHeader2
    {
        public ImageTagsViewCustomHeader2()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageTags"];
        }
    }

    [ExportCustomHeaderBarContent("PositionRight7")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoTagsViewCustomHeader2 : ImageVideoTagsViewCustomHeader2
    {
        public VideoTagsViewCustomHeader2()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoTags"];
        }
    }
}
