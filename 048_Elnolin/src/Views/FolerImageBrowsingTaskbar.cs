/*
 * Provides the taskbar for folder image browsing, exported under the key it also uses to fetch its
 * view model; NonShared gives each import a fresh taskbar.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportTaskbar("ImageVideoLibraryViewMode.FolderImageBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FolerImageBrowsingTaskbar : ImageVideoBrowsingTaskbar
    {
        public FolerImageBrowsingTaskbar()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.FolderImageBrowsing"];
        }
    }
}
