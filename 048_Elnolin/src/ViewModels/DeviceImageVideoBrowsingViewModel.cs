/*
 * A view model for browsing the images and videos on a connected device; MEF can retrieve it by
 * type or by its view-model key. The main collection view groups the device items.
 * NewItemsViewModel holds the new items, and DetailItemsViewModel holds the items of one selected
 * group. Both are sorted by creation time, in the direction given by the IsTimelineSortAscending
 * setting. Selection-driven flags such as CanEdit and CanBrowsing gate the command properties,
 * which lead to image editing, video playback or a slideshow. For DeviceType.iOSDevice contexts
 * not on USB, the selection is first copied to temporary files through the shared deviceTask, and
 * that task is cancelled when the context changes or the view deactivates.
 */
using Ellemex.ContentManagement;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.License;
using Ellemex.MediaLibrary;
using Elnolin.DeviceOperations;
using Elnolin.Helper;
using Elnolin.Helper.PlayTo;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interop.Settings;
using Elnolin.Sdk.Interop.Settings.BackgroundData;
using Elnolin.Sdk.Logging;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Task = Ellemex.Framework.SmmBasics.Task;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("Moveit.DeviceImageVideoBrowsing")]
    public class DeviceImageVideoBrowsingViewModel : DeviceItemsBrowsingViewModel, IDragSource, IBrowsingExtension, IDeviceViewModel
    {
        /// <summary>
        /// The one copy-to-temporary task in flight, or null. The dispatcher callbacks in EditImage
        /// and PlayVideo treat null as "cancelled". Because of this, clearing the field after
        /// Cancel stops a late callback from opening an edit or playback view.
        /// </summary>
        private DeviceTask deviceTask;

        public DeviceImageVideoBrowsingViewModel()
        {
            // Restores the thumbnail size stored under the same key that OnThumbnailSizeChanged
            // writes, so the size survives across sessions.
            ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize("MoveIt.ImageVideoFolderBrowsing");

            // Re-sorts both timeline views whenever the sort direction setting changes. Other
            // setting changes are ignored.
            Settings.Default.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsTimelineSortAscending")
                {
                    if (DetailItemsViewModel != null)
                    {
                        DetailItemsViewModel.CollectionView.SortDescriptions.RemoveAt(0);
                        DetailItemsViewModel.CollectionView.SortDescriptions.Insert(0, new SortDescription("ItemCreationTimeForSort", Settings.Default.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                    }

                    // NewItemsViewModel exists only after CreateCollectionView ran with a
                    // non-empty DevicePath, so it may still be null here.
                    if (NewItemsViewModel != null)
                    {
                        NewItemsViewModel.CollectionView.SortDescriptions.RemoveAt(0);
                        NewItemsViewModel.CollectionView.SortDescriptions.Insert(0, new SortDescription("ItemCreationTimeForSort", Settings.Default.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                    }
                }
            };
        }
      
        /// <summary>
        /// The order is significant. First() is treated as the stack view and Last() as the detail
        /// view by DefaultAction and OnMediaItemViewModeChanged.
        /// </summary>
        protected override IEnumerable<string> SupportedMediaItemViewModes
        {
            get
            {
                yield return "MediaHub.MediaItemViewMode.DeviceStackView";
                yield return "MediaHub.MediaItemViewMode.DeviceDetailView";
            }
        }

        /// <summary>
        /// Restricts this browser to images and videos. The same pair is passed as a flag
        /// combination when NewItemsViewModel is built.
        /// </summary>
        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Image;
                yield return MediaKind.Video;
            }
        }

        protected override string ContentType => "ContentType.DeviceImageVideo";

        public override string PlayToContentType => "";

        #region Context property changed

        /// <summary>
        /// Only items valid for playing are compared. The first valid item's kind is the reference,
        /// and any valid item of another kind makes the selection mixed. Example: two valid images
        /// plus one valid video gives Image as the reference, the video differs, so the result is
        /// true. A null selection or no valid items gives false.
        /// </summary>
        [ViewModelBase.PropertyDependency(new string[] { "SelectedItems" })]
        public bool IsMixedSelection
        {
            get
            {
                if (SelectedItems != null)
                {
                    List<IUIMediaItem> validItems = SelectedItems.Where(item => item.IsValidForPlaying(false)).ToList();
                    if (validItems.Any())
                    {
                        var validMediaKind = validItems.First().MediaKind;
                        return (validItems.Any(item => item.MediaKind != validMediaKind));
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True only when at least one selected item is online, every selected item is an image,
        /// and the stack view is not showing. The Any check rules out an empty selection, because
        /// All alone would return true for one.
        /// </summary>
        [ViewModelBase.PropertyDependency(new string[] { "SelectedItems" })]
        public bool IsSeparatorVisible
        {
            get
            {
                var mediaItemsList = SelectedItems.OfType<IUIMediaItem>();

                return mediaItemsList.Any(item => !item.IsFileOffline)
                    && mediaItemsList.All(item => MediaKind.Image == item.MediaKind)
                    && !IsStackView;
            }
        }

        [ViewModelBase.PropertyDependency(new string[] { nameof(MediaItemViewMode), nameof(SelectedItems) })]
        public bool CanEdit
        {
            get
            {
                // DeviceType.iOSDevice contexts are never editable, whatever is selected.
                if (ItemContext is DeviceItemViewModel itemContext && itemContext.DeviceType == DeviceType.iOSDevice)
                {
                    return false;
                }

                var mediaItemsList = SelectedItems.OfType<IUIMediaItem>();
                // Only the first selected item's Uri is tested for the "wpd" prefix (compared
                // without regard to case). Any other selection, including an empty one, falls
                // through to false.
                if (mediaItemsList.Count() > 0 && !mediaItemsList.ElementAt(0).Uri.AbsoluteUri.StartsWith("wpd", StringComparison.OrdinalIgnoreCase))
                {
                    // The selection is editable unless every item is read-only. Example: three
                    // items, two read-only and one writable, make isReadOnly false, so CanEdit is
                    // true.
                    bool isReadOnly = mediaItemsList.All(item => FileOperations.IsReadOnly(item.Uri));

                    return !isReadOnly;
                }

                return false;
            }
        }

        [ViewModelBase.PropertyDependency(new string[] { nameof(MediaItemViewMode), nameof(SelectedItems) })]
        public bool CanBrowsing
        {
            get
            {
                DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                var mediaItemsList = SelectedItems.OfType<IUIMediaItem>();
                // Needs at least one online item. A selection of all images or all videos is
                // always browsable. A mixed selection on a non-USB device is browsable only when
                // the device Uri is a file Uri.
                if (mediaItemsList.Any(item => !item.IsFileOffline))
                {
                    if (!mediaItemsList.All(item => MediaKind.Image == item.MediaKind) &&
                        !mediaItemsList.All(item => MediaKind.Video == item.MediaKind) && !itemContext.Device.IsUSBDevice)
                    {
                        return itemContext.Device.DeviceUri.IsFile;
                    }
                    return true;

                }
                return false;
            }
        }

        /// <summary>
        /// Cancels any pending copy so that it cannot open a view for the previous device. Setting
        /// the field to null makes the queued callbacks return early.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);

            if (deviceTask != null)
            {
                deviceTask.Cancel(true);
                deviceTask = null;
            }
        }

        #endregion Context property changed

        #region Thumbnail Size

        /// <summary>
        /// Persists the new size under the key read in the constructor, then lets the base class
        /// apply it.
        /// </summary>
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            KwikViewHelper.Value.SetThumbnailSize("MoveIt.ImageVideoFolderBrowsing", newValue);

            base.OnThumbnailSizeChanged(newValue);
        }

        #endregion Thumbnail Size

        #region Media Item View Mode

        /// <summary>
        /// In the stack view, when not limited to new files, the default action opens the selected
        /// group in detail view. Otherwise it acts on the current selection.
        /// </summary>
        public override void DefaultAction()
        {
            if ((IsOnlyNewFiles == false) && MediaItemViewMode == SupportedMediaItemViewModes.First())
            {
                if (SelectedGroup != null)
                {
                    SwitchToDetailView();
                }
            }
            else
            {
                DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                // For Windows 8 cameras: if no selected item is a new item, the downloaded copies
                // are played. A single new item is imported to temp instead. Several items that
                // include a new item get no action.
                if (itemContext.DeviceType == DeviceType.Windows8Camera)
                {
                    if (!SelectedItems.Any(item => NewItemsViewModel.CollectionView.Contains(item)))
                    {
                        PlayDownloadedFile(SelectedItems.OfType<LibraryItemViewModel>(), null);
                    }
                    else if (SelectedItems.Count == 1)
                    {
                        // PlayDownloadedFile return temp wpd item can't deal with, so we need read real file from temp 
                        MediaTransferHelper.ImportToTemp(SelectedItems, itemContext);
                    }
                }
                else
                {
                    // Acts only on a uniform selection: all images open the editor, all videos
                    // start playback, and a mix does nothing. An empty selection passes the image
                    // test, because All is true when there are no items. EditImage then collects
                    // every image from the active view.
                    IEnumerable<IUIMediaItem> mediaItemsList = SelectedItems.OfType<IUIMediaItem>();
                    if (mediaItemsList.All(item => MediaKind.Image == item.MediaKind))
                    {
                        EditImage(ImageEditMode.Normal);
                    }
                    else if (mediaItemsList.All(item => MediaKind.Video == item.MediaKind))
                    {
                        PlayVideo();
                    }
                }
            }
        }

        /// <summary>
        /// Entering the detail view with a group selected builds DetailItemsViewModel from that
        /// group's items. It reuses the current view's first group description and sorts by
        /// creation time, then by file name. Returning to the stack view drops it. Entering the
        /// detail view without a group leaves it unchanged.
        /// </summary>
        protected override void OnMediaItemViewModeChanged(string oldValue, string newValue)
        {
            if ((MediaItemViewMode == SupportedMediaItemViewModes.Last()) && (SelectedGroup != null))
            {
                DetailItemsViewModel = new GroupItemsViewModel(new ItemsListCollectionViewImp(null, new SortDescriptionCollection()
                {
                    new SortDescription("ItemCreationTimeForSort", Settings.Default.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending),
                    new SortDescription("FileName", ListSortDirection.Ascending)
                }), SelectedGroup.Items.Cast<LibraryItemViewModel>(), CurrentCollectionView.GroupDescriptions.First(), SelectedGroup.Name);
            }
            else if (MediaItemViewMode == SupportedMediaItemViewModes.First())
            {
                DetailItemsViewModel = null;
            }
        }

        #endregion Media Item View Mode

        #region Collection view

        /// <summary>
        /// Wraps the base view. When a device path is known, it also rebuilds NewItemsViewModel
        /// from the same collection, disposing the old one first.
        /// </summary>
        protected override ICollectionView CreateCollectionView(IEnumerable collection, GroupDescription groupDescription)
        {
            ICollectionView originalCollection = base.CreateCollectionView(collection, groupDescription);

            if (!string.IsNullOrEmpty(DevicePath))
            {
                if (NewItemsViewModel != null)
                {
                    NewItemsViewModel.Dispose();
                }

                // isIpodTouch is set only for a WifiDeviceItem whose WebdavDevice reports
                // IsIPhone. It is then passed to NewItemsViewModel.
                bool isIpodTouch = false;

                DeviceItemViewModel deviceViewModel = ItemContext as DeviceItemViewModel;
                if (deviceViewModel != null)
                {
                    WifiDeviceItem wifiDevice = deviceViewModel.Device as WifiDeviceItem;
                    if (wifiDevice != null)
                    {
                        if (wifiDevice.WebdavDevice != null && wifiDevice.WebdavDevice.IsIPhone)
                        {
                            isIpodTouch = true;
                        }
                    }
                }

                NewItemsViewModel = new NewItemsViewModel(new ItemsListCollectionViewImp(null, new SortDescriptionCollection()
                {
                    new SortDescription("ItemCreationTimeForSort", Settings.Default.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending),
                    new SortDescription("FileName", ListSortDirection.Ascending)
                }), null, DevicePath, isIpodTouch, MediaKind.Image | MediaKind.Video);
                
                // Seeds the new-items model with the LibraryItemViewModel entries of the
                // collection. Entries of other types are skipped by OfType.
                NewItemsViewModel.OnItemsAdded(collection.OfType<LibraryItemViewModel>());
            }

            // These keys are appended after any sort descriptions the base view already holds.
            // Descending on IsRootFolder puts true (root folders) before false; event names then
            // follow in ascending order.
            originalCollection.SortDescriptions.Add(new SortDescription("IsRootFolder", ListSortDirection.Descending));
            originalCollection.SortDescriptions.Add(new SortDescription("EventName", ListSortDirection.Ascending));

            return originalCollection;
        }

        #endregion Collection view

        /// <summary>
        /// Cancels the copy task for the same reason as a context change, so that a finished import
        /// cannot switch views after this view is gone.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            if (deviceTask != null)
            {
                deviceTask.Cancel(true);
                deviceTask = null;
            }
        }

        #region Image operation related

        /// <summary>
        /// Opens the image editor. The iOS branch needs IsITunesAvailable; otherwise the images are
        /// taken from the device views directly.
        /// </summary>
        private void EditImage(ImageEditMode editMode)
        {
            DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
            if (itemContext != null && itemContext.DeviceType == DeviceType.iOSDevice && !itemContext.IsUSBDevice && AppleDeviceHelper.IsITunesAvailable)
            {
                // The callback may run after the user has moved on. Dispatcher.BeginInvoke queues
                // the UI work onto the dispatcher thread, and the null check on deviceTask then
                // filters out cancelled imports.
                ImportFromAppleDevice(itemContext, SelectedItems, (IEnumerable<string> importedFiles) =>
                {
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Task Cancelled
                        if (deviceTask == null || importedFiles.IsNullOrEmpty())
                        {
                            return;
                        }

                        // Each imported path becomes a GenericMediaItem in a list. The editor
                        // receives the default view over that list, so it edits the temporary
                        // copies rather than the device items.
                        IEnumerable<IUIMediaItem> detailCollectionView = importedFiles.Select(path => new GenericMediaItem(path, true)).ToList();
                        // Indexing GroupDescriptions[0] expects the current view to carry at least
                        // one group description.
                        CompositionHelper.Default.Container.GetExportedValue<DeviceImageEditViewModel>().SetItems(CollectionViewSource.GetDefaultView(detailCollectionView), editMode, CurrentCollectionView.GroupDescriptions[0]);
                        MainView.TrySelectView("Moveit.DeviceImageEdit", ItemContext);
                    }), new object[0]);
                });

                return;
            }
            // The view holds only images. See CreateCollectionViewByType for how a single
            // selection is widened to the whole active view.
            ICollectionView detailView = CreateCollectionViewByType(MediaKind.Image);
            if (detailView != null && CurrentCollectionView != null)
            {
                CompositionHelper.Default.Container.GetExportedValue<DeviceImageEditViewModel>().SetItems(detailView, editMode, CurrentCollectionView.GroupDescriptions[0]);
                MainView.TrySelectView("Moveit.DeviceImageEdit", ItemContext);
            }
        }

        private void PlayVideo()
        {
            // Playback goes ahead only when the local PlayTo target can play video. Otherwise the
            // user sees the cannot-play message and nothing else happens.
            if (PlayToModel.Instance.LocalItem.PlayableMediaKinds.Contains(MediaKind.Video))
            {
                DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                // Unlike EditImage, this branch does not check IsITunesAvailable before importing.
                if (itemContext != null && itemContext.DeviceType == DeviceType.iOSDevice && !itemContext.IsUSBDevice)
                {
                    ImportFromAppleDevice(itemContext, SelectedItems, (IEnumerable<string> importedFiles) =>
                    {
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Task Cancelled
                            if (deviceTask == null || importedFiles.IsNullOrEmpty())
                            {
                                return;
                            }

                            // The player is started only if the playback view could actually be
                            // selected, so a refused view switch leaves the player untouched.
                            if (MainView.TrySelectView("Moveit.DeviceVideoPlayback", ItemContext))
                            {
                                IEnumerable<IUIMediaItem> firstStepVideoCollectionView = importedFiles.Select(path => new GenericMediaItem(path, true)).ToList();
                                CompositionHelper.Default.Container.GetExport<DeviceVideoPlaybackViewModel>().Value.Play(CollectionViewSource.GetDefaultView(firstStepVideoCollectionView), CurrentCollectionView.GroupDescriptions[0]);
                            }
                        }), new object[0]);
                    });
                }
                else
                {
                    ICollectionView videoCollectionView = CreateCollectionViewByType(MediaKind.Video);
                    if (videoCollectionView != null && CurrentCollectionView != null)
                    {
                        if (MainView.TrySelectView("Moveit.DeviceVideoPlayback", ItemContext))
                        {
                            CompositionHelper.Default.Container.GetExport<DeviceVideoPlaybackViewModel>().Value.Play(videoCollectionView, CurrentCollectionView.GroupDescriptions[0]);
                        }
                    }
                }
            }
            else
            {
                PlayToErrorDisplay.ShowCannotPlayMediaKindMessage(PlayToModel.Instance.LocalItem);
            }
        }

        private void ImportFromAppleDevice(DeviceItemViewModel deviceItem, IEnumerable<IUIMediaItem> items, Action<IEnumerable<string>> finishedAction)
        {
            // A null device or an empty item list returns before any work starts, so
            // finishedAction is never called in that case.
            if (deviceItem == null || items.IsNullOrEmpty())
            {
                return;
            }

            // The task swap runs under BusyDialogHelper.LazyInvoke. Each selected item is wrapped
            // as an OperatingMediaItem that is bound to this device.
            BusyDialogHelper.Instance.LazyInvoke(() =>
            {
                IEnumerable<IOperatingMediaItem> operatingItems = items.Select(item => new OperatingMediaItem(item) { Device = deviceItem.Device });
                // A task that is still running is cancelled, aborted and disposed before being
                // replaced, so only one copy runs at a time.
                if ((deviceTask != null) && !deviceTask.IsCompleted)
                {
                    deviceTask.Cancel(false);
                    deviceTask.Abort();
                    deviceTask.Dispose();
                }

                deviceTask = DeviceTaskManager.Instance.StartCopyToTemporary(operatingItems, finishedAction);
            });
        }

        #endregion Image operation related

        #region Used by MediaHub Commands

        /// <summary>
        /// Builds the view for playback commands. The source view depends on the mode. With nothing
        /// selected, the current item moves to the first item. With one item selected, it moves to
        /// that item, so playback starts there within the whole view. With several selected, the
        /// view covers only the selection.
        /// </summary>
        public override ICollectionView CreateCollectionViewFromSelection()
        {
            ICollectionView srcView = null;
            if (IsOnlyNewFiles)
            {
                srcView = NewItemsViewModel.CollectionView;
            }
            else if (MediaItemViewMode == "MediaHub.MediaItemViewMode.DeviceStackView")
            {
                // In the stack view, a view is built over the IUIMediaItem entries of the current
                // view, which skips entries of any other type.
                srcView = CurrentCollectionView == null ? null : CollectionViewSource.GetDefaultView(CurrentCollectionView.OfType<IUIMediaItem>());
            }
            else if(MediaItemViewMode == "MediaHub.MediaItemViewMode.DeviceDetailView")
            {
                srcView = CurrentDetailCollectionView;
            }
            if (srcView != null)
            {
                if (SelectedItems.IsNullOrEmpty())
                {
                    srcView.MoveCurrentToFirst();
                }
                else if (SelectedItems.Count == 1)
                {
                    srcView.MoveCurrentTo(SelectedItems[0]);
                }
                else
                {
                    return CollectionViewSource.GetDefaultView(SelectedItems);
                }
                return srcView;
            }
            // Used when the mode matches neither known view mode, or when no source view is
            // available.
            return CollectionViewSource.GetDefaultView(SelectedItems);
        }

        /// <summary>
        /// Shows the slideshow full screen in the active window, starting from the item chosen by
        /// CreateCollectionViewFromSelection.
        /// </summary>
        private void QuickSlideShow()
        {
            CompositionHelper.Default.Container.GetExportedValue<DeviceQuickSlideshowViewModel>().PlayFullScreen(CreateCollectionViewFromSelection(), App.Current.FindActiveWindow());
        }

        #endregion

        #region Private functions

        /// <summary>
        /// With zero or one selected item, it collects every item of the requested kind from the
        /// active view and makes the selected item current. With several selected items, it keeps
        /// only the selected items of that kind. Example: one image is selected in a view of 6
        /// images and 4 videos; the result holds the 6 images, and the chosen image is current.
        /// </summary>
        private ICollectionView CreateCollectionViewByType(MediaKind mediaKind)
        {
            var collectionViewItems = new ObservableCollection<IMediaItem>();
            // The view is taken before the list is filled. As an ObservableCollection, the list
            // notifies the view of each Add.
            ICollectionView detailView = CollectionViewSource.GetDefaultView(collectionViewItems);

            if (SelectedItems.IsNullOrEmpty() || SelectedItems.Count == 1)
            {
                ICollectionView collectionView = ActiveCollectionView;
                if (collectionView != null)
                {
                    foreach (IMediaItem item in collectionView.OfType<IMediaItem>())
                    {
                        if (mediaKind == item.MediaKind)
                            collectionViewItems.Add(item);
                    }
                }
                if (!SelectedItems.IsNullOrEmpty())
                {
                    detailView.MoveCurrentTo(SelectedItems[0]);
                }
            }
            else
            {
                foreach (IUIMediaItem item in SelectedItems)
                {
                    if (mediaKind == item.MediaKind)
                        collectionViewItems.Add(item);
                }
            }

            return detailView;
        }

        #endregion Private functions

        #region Commands

        /// <summary>
        /// Each read of these properties builds a fresh GenericCommand. This one is enabled only
        /// while something is selected.
        /// </summary>
        public ICommand MoreOptionsCommand =>

            new GenericCommand
            {
                CanExecuteCallback = parameter => { return !SelectedItems.IsNullOrEmpty(); },
                ExecuteCallback = parameter =>
                {
                }
            };

        /// <summary>
        /// The rotate and flip commands share the CanEdit rule. The boolean chooses the direction
        /// or axis passed to BrowsingCommands.
        /// </summary>
        public ICommand RotateLeftCommand =>
            new GenericCommand { CanExecuteCallback = a => CanEdit, ExecuteCallback = a => BrowsingCommands.Rotate(this, true) };

        public ICommand RotateRightCommand =>
            new GenericCommand { CanExecuteCallback = a => CanEdit, ExecuteCallback = a => BrowsingCommands.Rotate(this, false) };

        public ICommand FlipHorizontalCommand =>
            new GenericCommand { CanExecuteCallback = a => CanEdit, ExecuteCallback = a => BrowsingCommands.Flip(this, true) };

        public ICommand FlipVerticalCommand =>
            new GenericCommand { CanExecuteCallback = a => CanEdit, ExecuteCallback = a => BrowsingCommands.Flip(this, false) };

        /// <summary>
        /// Enabled only when MainView reports that video browsing and playback are unsupported. The
        /// web link is disposed once the page has been opened.
        /// </summary>
        public virtual ICommand AdvertisingInfoButtonCommand =>
            new GenericCommand
            {
                CanExecuteCallback = a => { return !MainView.IsVideoBrowsingAndPlaybackSupported; },
                ExecuteCallback = a => { using (var link = WebLinkHelper.CreateWebLink(WebLinkId.BackupRestoreImagesMdid, true)) { link.OpenPage(); } }
            };

        #region Play/Edit Image

        public ICommand ViewImageCommand =>

            new GenericCommand
            {
                CanExecuteCallback = parameter =>
                {
                    DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                    // Windows 8 cameras need exactly one online image. In addition, either the
                    // device has no running device tasks, or the image is not among the new items.
                    if (itemContext != null && itemContext.DeviceType == DeviceType.Windows8Camera)
                    {
                        if (SelectedItems.Count == 1)
                        {
                            IUIMediaItem itemIos = SelectedItems.First();
                            return !itemIos.IsFileOffline && itemIos.MediaKind == MediaKind.Image && (!DeviceTaskManager.Instance.HasDeviceTasks(itemContext.Device, null) || !NewItemsViewModel.CollectionView.Contains(itemIos));
                        }

                        return false;
                    }

                    IEnumerable<IUIMediaItem> mediaItemsList = SelectedItems.OfType<IUIMediaItem>();
                    // For other devices, at least one selected item must be online, and all of
                    // them must be images.
                    return mediaItemsList.Any(item => !item.IsFileOffline) && mediaItemsList.All(item => MediaKind.Image == item.MediaKind);
                },

                ExecuteCallback = parameter =>
                {
                    DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                    // Follows the same camera routing as DefaultAction. Every other device goes
                    // straight to the editor.
                    if (itemContext.DeviceType == DeviceType.Windows8Camera)
                    {
                        if (!SelectedItems.Any(item => NewItemsViewModel.CollectionView.Contains(item)))
                        {
                            PlayDownloadedFile(SelectedItems.OfType<LibraryItemViewModel>(), null);
                        }
                        else if (SelectedItems.Count == 1)
                        {
                            // PlayDownloadedFile return temp wpd item can't deal with, so we need read real file from temp 
                            MediaTransferHelper.ImportToTemp(SelectedItems, itemContext);
                        }
                    }
                    else
                    {
                        EditImage(ImageEditMode.Normal);
                    }
                }
            };

        public ICommand PlayVideoCommand =>

            new GenericCommand
            {
                CanExecuteCallback = (parameter) =>
                {
                    DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                    // Mirrors ViewImageCommand, but requires a single online video for Windows 8
                    // cameras.
                    if (itemContext != null && itemContext.DeviceType == DeviceType.Windows8Camera)
                    {
                        if (SelectedItems.Count == 1)
                        {
                            IUIMediaItem itemIos = SelectedItems.First();
                            return !itemIos.IsFileOffline
                                && itemIos.MediaKind == MediaKind.Video
                                && (!DeviceTaskManager.Instance.HasDeviceTasks(itemContext.Device, null)
                                || !NewItemsViewModel.CollectionView.Contains(itemIos));
                        }

                        return false;
                    }

                    IEnumerable<IUIMediaItem> mediaItemsList = SelectedItems.OfType<IUIMediaItem>();
                    // For other devices, at least one selected item must be online, and all of
                    // them must be videos.
                    return mediaItemsList.Any(item => !item.IsFileOffline) && mediaItemsList.All(item => MediaKind.Video == item.MediaKind);
                },

                ExecuteCallback = (parameter) =>
                {
                    DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                    // Same camera routing as DefaultAction. Every other device uses PlayVideo,
                    // which still checks video support itself.
                    if (itemContext.DeviceType == DeviceType.Windows8Camera)
                    {
                        if (!SelectedItems.Any(item => NewItemsViewModel.CollectionView.Contains(item)))
                        {
                            PlayDownloadedFile(SelectedItems.OfType<LibraryItemViewModel>(), null);
                        }
                        else if (SelectedItems.Count == 1)
                        {
                            // PlayDownloadedFile return temp wpd item can't deal with, so we need read real file from temp 
                            MediaTransferHelper.ImportToTemp(SelectedItems, itemContext);
                        }
                    }
                    else
                    {
                        PlayVideo();
                    }
                }
            };

        public ICommand SlideshowCommand =>

            new GenericCommand
            {
                CanExecuteCallback = parameter =>
                {
                    // With nothing selected, the whole active view is considered instead. Example:
                    // no selection, and the view holds three videos; every item is a video, so the
                    // command is disabled.
                    IEnumerable<IMediaItem> items = SelectedItems.OfType<IMediaItem>();
                    if (items.IsNullOrEmpty())
                    {
                        // In status view, no selected items
                        ICollectionView collection = ActiveCollectionView;
                        if (collection != null)
                        {
                            items = collection.SourceCollection.OfType<IMediaItem>();
                        }
                    }

                    if (items.IsNullOrEmpty() || items.All(item => item.MediaKind == MediaKind.Video))
                    {
                        // No images to be played
                        return false;
                    }

                    DeviceItemViewModel itemContext = ItemContext as DeviceItemViewModel;
                    if (itemContext != null)
                    {
                        // The slideshow is allowed only on USB devices, or on devices whose Uri is
                        // a file Uri.
                        return itemContext.Device.IsUSBDevice || itemContext.Device.DeviceUri.IsFile;
                    }

                    return false;
                },

                ExecuteCallback = parameter =>
                {
                    IEnumerable<IMediaItem> items = SelectedItems.OfType<IMediaItem>();
                    // Repeats the fallback only to return early when there is nothing to show.
                    // QuickSlideShow then reads the selection itself.
                    if (items.IsNullOrEmpty())
                    {
                        // In status view, no selected items
                        ICollectionView collection = ActiveCollectionView;
                        if (collection != null)
                        {
                            items = collection.SourceCollection.OfType<IMediaItem>();
                        }

                        if (items.IsNullOrEmpty())
                        {
                            return;
                        }
                    }

                    QuickSlideShow();
                }
            };

        /// <summary>
        /// Video playback takes priority over the slideshow. Example: a single playable video
        /// enables both paths, so it is played. A selection of images falls through to the
        /// slideshow.
        /// </summary>
        public ICommand SlideshowOrPlayVideoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => PlayVideoCommand.CanExecute(null) || SlideshowCommand.CanExecute(null),
                    ExecuteCallback = (parameter) =>
                    {
                        if (PlayVideoCommand.CanExecute(null))
                        {
                            PlayVideoCommand.Execute(null);
                        }
                        else if (SlideshowCommand.CanExecute(null))
                        {
                            SlideshowCommand.Execute(null);
                        }
                    }
                };
            }
        }

        #endregion

        #endregion Commands

    }
}
