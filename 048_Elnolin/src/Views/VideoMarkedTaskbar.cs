/*
 * Taskbar for the marked-videos mode; unlike the browsing taskbars, it binds the inherited taskbar
 * element, not itself, to the view model under its export key.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    [ExportTaskbar("MainViewMode.VideoMarked")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoMarkedTaskbar : ImageVideoMarkedTaskbar
    {
        public VideoMarkedTaskbar()
        {
            taskbar.DataContext = Locator.Instance.ViewModels["MainViewMode.VideoMarked"];
        }
    }
}
