/*
 * Provides the taskbar for image browsing, exported under the key it also uses to fetch its view
 * model; each import gets a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportTaskbar("ImageVideoLibraryViewMode.ImageBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBrowsingTaskbar : ImageVideoBrowsingTaskbar
    {
        public ImageBrowsingTaskbar()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageBrowsing"];
        }
    }
}
