/*
 * Photo-only variant of places browsing. Its filter override narrows the incoming item query to
 * photos, it reports an image content type, and on each activation it runs base activation and
 * then records an analytics event.
 */
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Windows.Wpf;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Extensions;
using Elnolin.Sdk.Tasks;
using Elnolin.Sdk.Threading;
using Elnolin.Sdk.ViewModels;
using MiniHub.Views;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.ImagePlacesBrowsing")]
    public class ImagePlacesBrowsingViewModel : PlacesBrowsingViewModel
    {
        /// <summary>
        /// Filters items based on their kind
        /// </summary>
        /// <param name="items">Media items</param>
        /// <returns>Filtered items</returns>
        protected override IQueryable<LibraryItemViewModel> BaseFilter(IQueryable<LibraryItemViewModel> items)
        {
            // The kind name is turned into a string once, outside the lambda, because items are
            // matched by comparing their MediaKindString text rather than an enum value.
            var stringMedia = MediaKind.Photo.ToString();
            return items.Where(item => item.MediaKindString == stringMedia);
        }

        /// <summary>
        /// Defines current browsing content type
        /// </summary>
        protected override string ContentType => "ContentType.Image";

        protected override void OnActivated()
        {
            base.OnActivated();

            // Tracking follows base.OnActivated, so every activation is logged.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Manage Photo", "Browsing photos in Place");
        }
    }
}
