/*
 * View model for the TV show browsing screen that stores its thumbnail size, filter mode and sort
 * mode, builds its collection view through the library adapter, and handles drag and drop. CanDrop
 * and Drop check the dragged data in the same order: quick tags, cloud TV show clips, device
 * content, then everything else goes to MainView. The thumbnail size is read in the constructor
 * and written back on each change, both under the "MainViewMode.TVShowBrowsing" key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Elnolin.Helper;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Features.LastView;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using System.Windows.Controls;
using Ellemex.Library.Extensions;
using System.Collections;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Plain holder of a title, a select command and an IsFirst flag, with public setters and no
    /// change notification.
    /// </summary>
    public class TVShowPath
    {
        public bool IsFirst
        {
            get;
            set;
        }

        public ICommand SelectCommand
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
    }

    [Export]
    [ExportViewModel("MainViewMode.TVShowBrowsing")]
    public class TVShowBrowsingViewModel : TVShowBrowsingViewModelBase, ILastViewSupport, IDragSource, IDropTargetExtension, IDropTarget
    {
        public TVShowBrowsingViewModel()
        {
            // The stored size is cast to int, dropping any fraction; OnThumbnailSizeChanged writes
            // it back as a double under the same key.
            ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize("MainViewMode.TVShowBrowsing");
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Runs on every activation after the base handling, so each visit to the screen is
            // tracked.
            GAnalyticsHelper.TrackEvent("Happend Screen", new string[] {
                "General",
                "Manage TV Shows",
                "Browsing TV Shows in Shows"
            });
        }

        protected override void OnThumbnailSizeChanged(int newValue)
        {
            KwikViewHelper.Value.SetThumbnailSize("MainViewMode.TVShowBrowsing", (double)newValue);
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // IsLoading is raised before the collection view is built inside the callback that
            // LibraryAdapter.BeginInvoke hands the media library to.
            IsLoading = true;
            LibraryAdapter.BeginInvoke((mediaLibrary) =>
            {
                CreateCollectionView(mediaLibrary);
            });
        }

        protected override MovieAndTVShowFilterModes CurrentFilterMode
        {
            get
            {
                return Properties.Settings.Default.TVShowBrowsingFilterMode;
            }
            set
            {
                Properties.Settings.Default.TVShowBrowsingFilterMode = value;
                // Saving on every set keeps the filter mode from being lost if the application
                // ends before settings are otherwise saved.
                Properties.Settings.Default.Save();
            }
        }

        public override ItemSortMode CurrentSortMode
        {
            get
            {
                // Sort mode uses the "Main.TVShowAllView" key, not the thumbnail key, and falls
                // back to OrganizingInformationWithDefaultSorted.
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.TVShowAllView", ItemSortMode.OrganizingInformationWithDefaultSorted);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.TVShowAllView");
                // Re-sorting after the save makes the view follow the new mode at once.
                Sort();
            }
        }

        public ICommand CreateVirtualAlbumCommand
        {
            get { return MainView.CreateTVShowAlbumCommand; }
        }

        ILastView ILastViewSupport.LastView
        {
            get
            {
                // Resolved from the composition container on each read under the "TVShow.All"
                // contract name.
                return Sdk.CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.All");
            }
        }

        IList IDragSource.Items
        {
            get
            {
                // Dragging from this view carries the current selection.
                return SelectedItems;
            }
        }

        /// <summary>
        /// When true, CanDrop refuses quick tag drags.
        /// </summary>
        public bool IsFromSidebar { get; set; }

        /// <summary>
        /// Returns a DragDropEffects value as int; insertionIndex is ignored and MainView is always
        /// asked with -1. For example, a quick tag drag while IsFromSidebar is true gives None, and
        /// a cloud TV show clip gives Copy.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || e.Data == null)
                return (int)DragDropEffects.None;

            if (LicenseHelper.IsTrialExpired())
                return (int)DragDropEffects.None;

            var sourceItems = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (null != sourceItems)
            {
                if (!sourceItems.OfType<IDragSourceTag>().IsNullOrEmpty())
                {
                    if (IsFromSidebar)
                    {
                        return (int)DragDropEffects.None;
                    }
                    return (int)DragDropEffects.Copy;
                }

                if (
                    sourceItems.OfType<CloudItemViewModel>().Any(item => { return item.MediaKind == MediaKind.TVShowClip; })
                    || DeviceToPCHelper.CanDrop(e, MediaKind.TVShowClip) > 0
                    )
                {
                    return (int)DragDropEffects.Copy;
                }
            }

            return MainView.CanDrop(e, -1);
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (e.Data != null)
            {
                var sourceItems = e.Data.GetData(typeof(DragDropHelper)) as IList;

                if (!sourceItems.IsNullOrEmpty())
                {
                    var tagSource = sourceItems.OfType<IDragSourceTag>();
                    // Tags are applied only for a Copy effect onto a LibraryItemViewModel; a tag
                    // drag with any other effect falls through to the cloud and device handling
                    // below.
                    if (!tagSource.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
                    {
                        var targetLibraryItem = targetItem as LibraryItemViewModel;
                        if (null != targetLibraryItem)
                        {
                            CommonQuickTags.ApplyQuickTagToTargetItem(tagSource, new List<IMediaItem>() { targetLibraryItem });
                        }
                    }
                    else
                    {
                        if (sourceItems.OfType<CloudItemViewModel>().Any(item => { return item.MediaKind == MediaKind.TVShowClip; }))
                        {
                            // Every ICloudItem in the drag is downloaded, not just the TV show
                            // clips, and the drop ends here.
                            BIUDownloadHelper.Instance.DownloadFiles(sourceItems.OfType<ICloudItem>(), 0);
                            return;
                        }

                        bool isDeviceDrop = DeviceToPCHelper.CanDrop(e, MediaKind.TVShowClip) > 0;
                        // Stays true unless the drag is device content and ConfirmDrop returns
                        // true, so device content is imported only after confirmation.
                        bool quiet = true;
                        if (isDeviceDrop && e != null && e.Data != null)
                        {
                            var selectedSourceItems = e.Data.GetData(typeof(DragDropHelper)) as IList;
                            if (selectedSourceItems != null)
                            {
                                quiet = !DeviceToPCHelper.ConfirmDrop(selectedSourceItems.OfType<IMediaItem>());
                            }
                        }

                        // The confirmation is asked only once the drag is known to be device content
                        // for TV show clips.
                        if (!quiet)
                        {
                            DeviceToPCHelper.Drop(e, MediaKind.TVShowClip, "tvshow");
                            return;
                        }

                        // A declined device drop does nothing; only non-device drags are passed on
                        // to MainView.
                        if (!isDeviceDrop)
                        {
                            MainView.Drop(e, -1, targetItem);
                        }
                    }
                }
                else
                {
                    // Drags without helper data, or with an empty list, are handled entirely by
                    // MainView.
                    MainView.Drop(e, -1, targetItem);
                }
            }
        }

        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            // Target checks are delegated to MainView with the same arguments.
            return MainView.CanDropToTargetItem(e, targetItem, data);
        }
    }
}
