/*
 * Registers the video rated smart album with default settings.
 */
using Elnolin.Sdk.Attributes;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.VideoRatedSmartAlbum")]
    public class VideoRatedSmartAlbumViewModel : PhotoVideoRatedSmartAlbumViewModel
    {
    }
}
