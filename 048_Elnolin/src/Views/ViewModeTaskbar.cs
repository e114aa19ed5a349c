using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The taskbar of a view mode whose buttons are all exported taskbar items: it shows them for the current view
    /// model (the view model of the mode shown when the taskbar is made).
    /// </summary>
    [ExportTaskbar("MainViewMode.ImageSmartAlbumBrowsing")]
    [ExportTaskbar("MainViewMode.VideoSmartAlbumBrowsing")]
    [ExportTaskbar("MainViewMode.MusicBrowsing")]
    [ExportTaskbar("MainViewMode.MusicSmartPlaylist")]
    [ExportTaskbar("MainViewMode.PlaylistEdit")]
    [ExportTaskbar("MainViewMode.ImageEdit")]
    [ExportTaskbar("MainViewMode.SaveAs")]
    [ExportTaskbar("MainViewMode.SlideshowBrowsing")]
    [ExportTaskbar("MainViewMode.SlideshowDetails")]
    [ExportTaskbar("MainViewMode.ProjectBrowsing")]
    [ExportTaskbar("MainViewMode.VideoPlayback")]
    [ExportTaskbar("Moveit.DeviceImageEdit")]
    [ExportTaskbar("Moveit.DeviceMusicBrowsing")]
    [ExportTaskbar("Moveit.DeviceVideoPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewModeTaskbar : CompositionTaskbar2
    {
        public ViewModeTaskbar()
        {
            DataContext = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>().CurrentViewModel;
        }
    }
}
