using System.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// The image tab's scene tags ("MainViewMode.ImageSceneTagBrowsing"): the photos grouped by
    /// their scene tags, as the places tab groups them by place.
    /// </summary>
    [ExportViewModel("MainViewMode.ImageSceneTagBrowsing")]
    public class ImageSceneTagBrowsingViewModel : SceneTagBrowsingViewModel
    {
        /// <summary>
        /// The photos.
        /// </summary>
        protected override IQueryable<LibraryItemViewModel> BaseFilter(IQueryable<LibraryItemViewModel> items)
        {
            var stringMedia = MediaKind.Photo.ToString();
            return items.Where(item => item.MediaKindString == stringMedia);
        }

        protected override string ContentType => "ContentType.Image";
    }
}
