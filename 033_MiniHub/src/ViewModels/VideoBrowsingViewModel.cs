/*
 * Narrows the combined photo and video browsing view model to videos only. MediaKinds always
 * yields Video, and BaseFilter keeps only video items that lie under an indexed folder scanned for
 * video. The content type key is replaced, and activation logs a screen event after the base
 * activation has run.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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
    [ExportViewModel("ImageVideoLibraryViewMode.VideoBrowsing")]
    public class VideoBrowsingViewModel : ImageVideoBrowsingViewModel
    {
        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Video;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        protected override IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            // Collects the paths of indexed folders whose scanned kinds include "video". This
            // sequence is a deferred query that is evaluated inside the item predicate below.
            var videoFolders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video")).Select(folder => folder.FolderPath);
            var mediaKindString = MediaKind.Video.ToString();
            var query = base.BaseFilter(mediaLibrary, items);
            // An item passes when its kind string is Video and its drive name joined with its
            // folder name starts with one of those paths. Example: drive "D:" and folder
            // "\Clips\Trip" join to "D:\Clips\Trip", which matches a scanned path "D:\Clips".
            query = query.Where(item => item.MediaKindString == mediaKindString &&
                                        videoFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));
            return query;
        }

        protected override string ContentType => "ContentType.Video";

        protected override void OnActivated()
        {
            base.OnActivated();

            GAnalyticsHelper.TrackEvent("Happend Screen", new[] { "General", "Manage Video", "Browsing all videos in My Videos" });
        }
    }
}
