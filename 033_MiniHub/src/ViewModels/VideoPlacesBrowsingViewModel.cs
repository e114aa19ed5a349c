/*
 * Video-only variant of places browsing. It matches the photo variant in structure but filters on
 * the video kind, reports a video content type, and logs its own analytics labels on activation.
 */
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.Windows.Wpf;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using MiniHub.Views;

namespace MiniHub.ViewModels
{
    [ExportViewModel("MainViewMode.VideoPlacesBrowsing")]
    public class VideoPlacesBrowsingViewModel : PlacesBrowsingViewModel
    {
        /// <summary>
        /// Filters items based on their kind
        /// </summary>
        /// <param name="items">Media items</param>
        /// <returns>Filtered items</returns>
        protected override IQueryable<LibraryItemViewModel> BaseFilter(IQueryable<LibraryItemViewModel> items)
        {
            // The kind name is computed once and then compared as text, so only items whose
            // MediaKindString equals the video kind name pass the filter.
            var stringMedia = MediaKind.Video.ToString();
            return items.Where(item => item.MediaKindString == stringMedia);
        }

        /// <summary>
        /// Defines current browsing content type
        /// </summary>
        protected override string ContentType => "ContentType.Video";

        protected override void OnActivated()
        {
            base.OnActivated();

            // Logged after base activation on every activation.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Manage Video", "Browsing videos in Place");
        }
    }
}
