/*
 * Taskbar for the marked-images mode; unlike the browsing taskbars, it binds the inherited taskbar
 * element, not itself, to the view model under its export key.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportTaskbar("MainViewMode.ImageMarked")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageMarkedTaskbar : ImageVideoMarkedTaskbar
    {
        public ImageMarkedTaskbar()
        {
            taskbar.DataContext = Locator.Instance.ViewModels["MainViewMode.ImageMarked"];
        }
    }
}
