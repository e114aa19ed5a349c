/*
 * Specialises the shared browsing view model for videos. It limits media kinds to video, uses the
 * video album command and the "Video.Timeline" last view, and persists display and sort modes
 * under "Main.VideoTimelineView". It also narrows the base item query to items that lie under
 * indexed folders scanned for video. Unlike the image base, it has no balloon handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using System.ComponentModel.Composition;
using Elnolin.Sdk.Features.LastView;
using System.Globalization;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Elnolin.Helper;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public class VideoBrowsingViewModelBase : ImageVideoBrowsingViewModel, ILastViewSupport
    {
        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Video;
            }
        }

        public override System.Windows.Input.ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateVideoAlbumCommand;
            }
        }

        ILastView ILastViewSupport.LastView
        {
            get
            {
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Video.Timeline");
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.Video";
            }
        }

        public override string Title
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_VIDEOS);
            }
        }

        /// <summary>
        /// Applies the base filter first, then keeps an item only if its drive name joined to its
        /// folder name starts with the path of an indexed folder scanned for "video". Example:
        /// indexed "D:\Videos" with video scanning, item drive "D:" and folder "\Videos\Trip" gives
        /// "D:\Videos\Trip", which is kept. If no indexed folder is scanned for video, every item
        /// is dropped.
        /// </summary>
        protected override IQueryable<LibraryItemViewModel> BaseFilter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items)
        {
            items = base.BaseFilter(mediaLibrary, items);
            var videoFolders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video"))
                .Select(folder => folder.FolderPath);

            return items.Where(item =>
                videoFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));
        }
		/// <summary>
		/// The base activation runs before the folder-mode check, so the analytics event matches
		/// the state after activation.
		/// </summary>
		protected override void OnActivated()
        {
            base.OnActivated();
            if (IsFolderBrowsingMode)
                GAnalyticsHelper.TrackEvent("Timeline View", new[] { "General_Folders", "Manage Video_Folders", "Browse videos in Timeline" });
            else
                GAnalyticsHelper.TrackEvent("Timeline View", new[] { "General_Library", "Manage Video_Library", "Browse videos in Timeline" });
        }

		#region override view mode

        /// <summary>
        /// Same rules as the image version: the value is stored under "Main.VideoTimelineView". A
        /// write happens only when the value differs and this view model is the current content;
        /// otherwise it is ignored without a change notification.
        /// </summary>
        public override MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return KwikViewHelper.Value.GetMediaItemDisplayMode("Main.VideoTimelineView");
            }

            set
            {
                if (value != KwikViewHelper.Value.GetMediaItemDisplayMode("Main.VideoTimelineView") && MainView.CurrentContentViewModel == this)
                {
                    KwikViewHelper.Value.SetMediaItemDisplayMode("Main.VideoTimelineView", value);
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        /// <summary>
        /// Reads and saves the default sort mode under the video timeline key, with no check
        /// against the stored value.
        /// </summary>
        protected override Elnolin.Sdk.ViewModels.ItemSortMode ItemSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.VideoTimelineView");
            }

            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.VideoTimelineView");
            }
        }
		#endregion

    }
}
