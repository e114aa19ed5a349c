/*
 * Provides the taskbar for folder video browsing, exported under the key it also uses to fetch its
 * view model; NonShared gives each import a fresh taskbar.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportTaskbar("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FolderVideoBrowsingTaskbar : ImageVideoBrowsingTaskbar
    {
        public FolderVideoBrowsingTaskbar()
        {
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.FolderVideoBrowsing"];
        }
    }
}
