/*
 * Registers the TV show normal smart album, adding nothing.
 */
namespace MiniHub.ViewModels
{
    using Elnolin.Sdk.Attributes;

    [ExportViewModel("MainViewMode.TVShowNormalSmartAlbum")]
    public class TVShowNormalSmartAlbumViewModel : PhotoVideoNormalSmartAlbumViewModel
    {
    }
}
