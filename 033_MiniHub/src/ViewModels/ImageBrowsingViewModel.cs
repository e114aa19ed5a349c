/*
 * Narrows the combined photo and video browsing view model to images only. MediaKinds always
 * yields Image, so the inherited filter-mode selection and the argument support flags no longer
 * decide which kinds are requested. The content type key is replaced, and activation logs a screen
 * event through the analytics helper after the base activation has run.
 */
using System.Collections.Generic;
using System.Linq;
using MiniHub.ViewModels;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    [ExportViewModel("ImageVideoLibraryViewMode.ImageBrowsing")]
    public class ImageBrowsingViewModel : ImageVideoBrowsingViewModel
    {
        /// <summary>
        /// Replaces the base getter, which reads FilteringModes and the ArgumentProcessor support
        /// flags; here the result is fixed to Image.
        /// </summary>
        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Image;
            }
        }

        protected override IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            var query = base.BaseFilter(mediaLibrary, items);
            items = items.Where(item => item.MediaKind == MediaKind.Image);
            return query;
        }

        protected override string ContentType => "ContentType.Image";

        protected override void OnActivated()
        {
            base.OnActivated();

            GAnalyticsHelper.TrackEvent("Happend Screen", new[] { "General", "Manage Photo", "Browsing all photos in My Photos" });
        }
    }
}
