using Elnolin.Sdk.Attributes;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Uses the base settings keys, so it shares its stored star choice with the base class.
    /// </summary>
    [ExportViewModel("MainViewMode.PhotoRatedSmartAlbum")]
    public class VideoRatedSmartAlbumViewModel : PhotoVideoRatedSmartAlbumViewModel
    {
    }
}
