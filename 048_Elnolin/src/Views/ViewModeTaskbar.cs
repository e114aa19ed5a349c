using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The taskbar of a view mode whose buttons are all exported taskbar items: it shows them for the current view
    /// model, which it takes as DataContext from the main window's taskbar host.
    /// </summary>
    [ExportTaskbar("MainViewMode.ImageSmartAlbumBrowsing")]
    [ExportTaskbar("MainViewMode.VideoSmartAlbumBrowsing")]
    [ExportTaskbar("MainViewMode.MusicBrowsing")]
    [ExportTaskbar("MainViewMode.MusicSmartPlaylist")]
    [ExportTaskbar("MainViewMode.PlaylistEdit")]
    [ExportTaskbar("MainViewMode.ImageEdit")]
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
    }
}
