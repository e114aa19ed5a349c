/*
 * Shows the media files indexed for one connected device and keeps that view current. The device
 * is taken from ItemContext: changing it resets all views, stores the device URI and starts
 * loading through ShowItems. ShowItems queries the device library, builds the grouped collection
 * view on the UI dispatcher and then calls CheckItemsCount to pick overview or detail mode. The
 * view is refreshed in two ways: file-change callbacks patch the new-items and detail views, and
 * indexing-manager notifications trigger a full reload once every scan of the shown device has
 * finished. ActiveCollectionView chooses between the new-files list, the detail list of one group
 * and the grouped overview, and commands, selection, deletion, import and drag and drop all act on
 * it.
 */
namespace Elnolin.ViewModels
{
    using Elnolin.Sdk;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.Resources;
    using Elnolin.Sdk.ViewModels;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Ellemex.Framework.DeviceMonitorLib;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmBasics;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.FileScannerLib;
    using Ellemex.MediaLibrary;
    using Ellemex.DeviceManagerLibrary;
    using Ellemex.Library;

    using Elnolin.DeviceOperations;
    using Elnolin.Helper;
    using Elnolin.IndexingManager;
    using Elnolin.Library.DataCollector;
    using Elnolin.Properties;

    using File = Ellemex.Framework.MediaLibrary.File;

    /// <summary>
    /// Abstract base for device browsing screens: a derived class supplies DeviceId, BaseQuery,
    /// MediaKinds and the supported view modes, and this class handles loading, incremental
    /// updates, view-mode switching, commands and drag and drop for the device in ItemContext.
    /// </summary>
    public abstract class DeviceItemsBrowsingViewModel : MainBrowsingViewModelBase, IDragSource, IDragDataProvider, IDropTarget, IBrowsingExtension, IDeviceViewModel
    {
        /// <summary>
        /// URI text of the shown device, set in OnItemContextChanged. GetEffectiveItems matches
        /// items against it with a case-insensitive substring test, and while it is null no change
        /// notification yields items.
        /// </summary>
        private string deviceUri;

        /// <summary>
        /// Property names whose change makes a modified file relevant to this view in
        /// OnModifiedFilter; changes that touch none of these are dropped.
        /// </summary>
        private string[] caredFileProperties = new string[] { "FKFolder", "FileName", "IsHidden", "ItemCreationTime", "EventName" };

        /// <summary>
        /// True when the current device is an ODDeviceItem; it decides whether deviceUri keeps the
        /// original path text or uses the absolute URI.
        /// </summary>
        private bool isDataDisc;

        /// <summary>
        /// Device-level delete permission computed per device in OnItemContextChanged; CanDelete
        /// also requires BrowsingCommands to find items fit for deletion.
        /// </summary>
        private bool canDelete;

        /// <summary>
        /// Secondary view holding the items of the selected group; it exists only while
        /// MediaItemViewMode is the last supported mode, and OnMediaItemViewModeChanged builds and
        /// disposes it.
        /// </summary>
        private LibraryItemsViewModel detailItemsViewModel;

        /// <summary>
        /// View of the items not yet imported; file-change callbacks feed it, and
        /// OnItemContextChanged disposes it and sets it to null.
        /// </summary>
        private LibraryItemsViewModel newItemsViewModel;

        private bool isOnlyOneGroup;

        /// <summary>
        /// Starts true, so a new instance opens in new-files mode and ActiveCollectionView prefers
        /// newItemsViewModel when it exists.
        /// </summary>
        private bool isOnlyNewFiles = true;

        private bool autoImport;

        private bool isScanning;

        private MediaItemDisplayMode mediaItemDisplayMode;

        /// <summary>
        /// Subscribes to the device indexing manager and to application exit at construction, so
        /// scan completions and exit cleanup reach this instance for as long as it lives.
        /// </summary>
        protected DeviceItemsBrowsingViewModel()
            : base(Settings.Default)
        {
            // The indexing manager may raise this from any thread; the handler marshals to the UI
            // dispatcher before touching view state.
            Ellemex.DeviceManagerLibrary.DeviceMediaLibraryIndexingManager.Instance.StateChanged += new EventHandler<IndexingStateChangeEventArgs>(DeviceMediaLibraryIndexingManager_StateChanged);
            this.IsLoading = false;
            // On exit App_Exit removes the temporary import folder.
            App.Current.Exit += App_Exit;
        }

        /// <summary>
        /// Reloads the shown device once the scan that just finished was the last active scan on
        /// it. A finished task that is still listed in ActiveTasks, a task that is not a
        /// FileScannerTask, a device that no connected device matches, or any remaining scanner
        /// under the same device URI each end the handler without a reload.
        /// </summary>
        void DeviceMediaLibraryIndexingManager_StateChanged(object sender, IndexingStateChangeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    var watchFolderItem = this.ItemContext as DeviceItemViewModel;
                    // ProcessedTask still being in ActiveTasks means it has not finished, so
                    // nothing is reloaded yet.
                    if (!e.ActiveTasks.Contains(e.ProcessedTask))
                    {
                        FileScannerTask scannerTask = e.ProcessedTask as FileScannerTask;
                        if (scannerTask != null)
                        {
                            string scanDeviceUri = scannerTask.RootFolder.AbsoluteUri.Substring(0, scannerTask.RootFolder.AbsoluteUri.IndexOf(scannerTask.RootFolder.AbsolutePath, StringComparison.OrdinalIgnoreCase));
                            // For a file URI or a root path of "/" the prefix rule cannot be used,
                            // because IndexOf("/") would stop at the first slash of the scheme, so
                            // the whole URI without its trailing slash serves as the device URI.
                            if (scannerTask.RootFolder.IsFile || scannerTask.RootFolder.AbsolutePath == "/")
                            {
                                scanDeviceUri = scannerTask.RootFolder.AbsoluteUri.TrimEnd('/');
                            }

                            // Connected devices come from the composition container; comparing
                            // against AllDevices ties the scan to a device this application knows
                            // about.
                            var deviceConnectedViewModel = CompositionHelper.Default.Container.GetExportedValue<DeviceConnectedViewModel>();
                            if (deviceConnectedViewModel != null)
                            {
                                var devices = deviceConnectedViewModel.AllDevices;
                                if (devices != null)
                                {
                                    // Both sides are compared without the trailing slash and
                                    // case-sensitively, so a device URI that differs only in case
                                    // from the scan root finds no match.
                                    var matchingDevice = devices.FirstOrDefault(device => device.DeviceUri.AbsoluteUri.TrimEnd('/') == scanDeviceUri);
                                    if (matchingDevice == null)
                                    {
                                        return;
                                    }

                                    // Another scan whose root starts with the same device URI is
                                    // still running, so the reload waits for that scan's
                                    // completion event.
                                    foreach (var task in e.ActiveTasks)
                                    {
                                        var activeScannerTask = task as FileScannerTask;
                                        if (activeScannerTask != null)
                                        {
                                            if (activeScannerTask.RootFolder.AbsoluteUri.StartsWith(scanDeviceUri, StringComparison.OrdinalIgnoreCase))
                                            {
                                                return;
                                            }
                                        }
                                    }

                                    // The reload happens only when the device that finished
                                    // scanning is the one this view is showing; scans of other
                                    // devices are ignored.
                                    if (watchFolderItem != null && watchFolderItem.Device == matchingDevice)
                                    {
                                        this.ShowItems();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are traced and swallowed so a bad notification cannot break the
                    // dispatcher loop.
                    Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
                }
            }), new object[] { });
        }

        /// <summary>
        /// Rebuilds CurrentCollectionView from the device library. The query runs in the device
        /// library's BeginInvoke callback, and the collection view is then built, counted and
        /// marked not scanning on the UI dispatcher. It does not return anything, so callers see
        /// the new view only after both queued steps have run.
        /// </summary>
        private void ShowItems()
        {
            bool appleDevice = false;
            var wdi = this.ItemContext as DeviceItemViewModel;
            if (wdi != null)
            {
                // The pairing filter below applies only to devices whose DeviceType is iOS.
                if (wdi.Device is MoveitDeviceItem && ((MoveitDeviceItem)wdi.Device).DeviceType == DeviceType.iOS)
                {
                    appleDevice = true;
                }
            }

            Ellemex.MediaLibrary.MediaLibraries.DeviceLibrary.BeginInvoke(medialibrary =>
            {
                // BaseQuery comes from the derived class; it is materialised with ToList before
                // the MediaKinds filter, so that filter runs in memory rather than in the query.
                IEnumerable<LibraryItemViewModel> items = this.BaseQuery(medialibrary.Entities).ToList().Where(item => this.MediaKinds.Contains(item.MediaKind));
                if (appleDevice)
                {
                    IList<LibraryItemViewModel> tmpItems = new List<LibraryItemViewModel>();
                    string fileName = string.Empty;
                    string extension = string.Empty;
                    // Walks items sorted by FileName, comparing each with the one kept just before
                    // it. Example: IMG_1 as .jpg followed by IMG_1 as .mov keeps the .jpg and
                    // skips the .mov. A .mov sorted before its .jpg is kept, because the check
                    // looks only backwards.
                    foreach (var item in items.OrderBy(item => item.FileName))
                    {
                        string currentFileName = item.FileName.ToLower(CultureInfo.CurrentCulture);
                        string currentExtension = item.Extension.ToLower(CultureInfo.CurrentCulture);
                        // Names and extensions are lowercased with the current culture, so .JPG
                        // and .jpg both count as a still image here.
                        if ((fileName == currentFileName) && ((extension == ".jpg") || (extension == ".jpeg")) && (currentExtension == ".mov"))
                        {
                            // State is cleared after a skip so a third item with the same name
                            // starts a fresh comparison and is kept.
                            fileName = string.Empty;
                            extension = string.Empty;
                            continue;
                        }
                        fileName = currentFileName;
                        extension = currentExtension;
                        tmpItems.Add(item);
                    }
                    items = tmpItems;
                }
                // The collection view is created on the UI dispatcher because it is bound to the
                // screen.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var cache = new CustomObservableCollection<LibraryItemViewModel>(items);
                    var sortMode = this.MediaItemGroupingMode;
                    var group = GetGroupDescription(sortMode);
                    // Grouping follows the current MediaItemGroupingMode. Assigning
                    // CurrentCollectionView also changes ActiveCollectionView, which depends on
                    // it.
                    this.CurrentCollectionView = this.CreateCollectionView(cache, group);
                    // Runs only after the new view exists, so the one-group check sees the
                    // reloaded data.
                    this.CheckItemsCount();
                    this.IsScanning = false;
                }), new object[] { });

            });
        }

        #region Properties

        #region Addicted to some R&D stuff - It's unprotected!
        /// <summary>
        /// Selection remembered for the new-files view; it starts as the shared empty list.
        /// </summary>
        private IList<IUIMediaItem> selectedNewItems = MainViewModelBase.EmptyItemsList;

        public IList<IUIMediaItem> SelectedNewItems
        {
            get
            {
                return this.selectedNewItems;
            }
        }

        private IList<IUIMediaItem> selectedDetailItems = MainViewModelBase.EmptyItemsList;

        public IList<IUIMediaItem> SelectedDetailItems
        {
            get
            {
                return this.selectedDetailItems;
            }
        }

        /// <summary>
        /// Returns the selection of whichever view is active. For the new-files and detail views
        /// the stored list is intersected with the active view's source, so items removed since
        /// they were selected are dropped; in overview the base SelectedItems is returned as is.
        /// </summary>
        public IEnumerable<IUIMediaItem> GetSelectedItems()
        {
            if (this.IsOnlyNewFiles)
            {
                return this.selectedNewItems.Intersect(ActiveCollectionView.SourceCollection.OfType<IUIMediaItem>());
            }
            if (this.MediaItemViewMode == SupportedMediaItemViewModes.Last())
            {
                return this.selectedDetailItems.Intersect(ActiveCollectionView.SourceCollection.OfType<IUIMediaItem>());
            }
            return this.SelectedItems;
        }

        /// <summary>
        /// Passes the selection to the base class and also stores it for the new-files or detail
        /// view, whichever is active. In overview only the base class keeps it.
        /// </summary>
        public override void SetSelectedItems(IList<IUIMediaItem> value)
        {
            base.SetSelectedItems(value);

            if (IsOnlyNewFiles)
            {
                this.selectedNewItems = value;
            }
            else if (this.MediaItemViewMode == SupportedMediaItemViewModes.Last())
            {
                this.selectedDetailItems = value;
            }
        }
        #endregion

        /// <summary>
        /// Empty unless a derived class overrides it.
        /// </summary>
        protected virtual string DeviceId
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Exposes deviceUri to derived classes; null until a device has been set as ItemContext.
        /// </summary>
        protected string DevicePath
        {
            get { return this.deviceUri; }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        public override bool IsSearchSupported
        {
            get { return false; }
        }
       
       /// <summary>
        /// Gets the <see cref="Ellemex.MediaLibrary.LibraryAdapter"/> of this view model to attach to. Usually <see cref="MediaLibraries.LocalLibrary"/>
        /// or <see cref="MediaLibraries.DeviceLibrary"/>.
        /// </summary>
        protected sealed override Ellemex.Framework.MediaLibrary.LibraryAdapter LibraryAdapter
        {
            // Always the device library, so every query and change notification of this view comes
            // from it.
            get { return Ellemex.MediaLibrary.MediaLibraries.DeviceLibrary; }
        }

        /// <summary>
        /// Files is the only grouping mode offered.
        /// </summary>
        protected override IEnumerable<MediaItemGroupingMode> RawMediaItemGroupingModes
        {
            get
            {
                yield return MediaItemGroupingMode.Files;
            }
        }

        public override bool IsSidebarVisible
        {
            get
            {
                return true;
            }
        }

        public override string Title
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Picks the view the user sees: new-files when that mode is on and its view exists,
        /// otherwise the detail view when in the last view mode and it exists, otherwise the
        /// grouped overview. A missing secondary view falls back to CurrentCollectionView rather
        /// than null.
        /// </summary>
        [PropertyDependency("MediaItemViewMode", "IsOnlyNewFiles", "NewItemsViewModel", "DetailItemsViewModel", "CurrentCollectionView")]
        public override ICollectionView ActiveCollectionView
        {
            get
            {
                if (this.IsOnlyNewFiles)
                {
                    if (this.newItemsViewModel != null)
                    {
                        return this.newItemsViewModel.CollectionView;
                    }
                }
                else if (MediaItemViewMode == SupportedMediaItemViewModes.Last())
                {
                    if (this.detailItemsViewModel != null)
                    {
                        return this.detailItemsViewModel.CollectionView;
                    }
                }

                return this.CurrentCollectionView;
            }
        }

        /// <summary>
        /// Gets the collection view currently displayed in the detail view (secondary collection view).
        /// </summary>
        [PropertyDependency("MediaItemViewMode", "IsOnlyNewFiles", "NewItemsViewModel", "DetailItemsViewModel")]
        public override ICollectionView CurrentDetailCollectionView
        {
            // Same choice as ActiveCollectionView but without the overview fallback, so it is null
            // in overview or while the chosen secondary view is missing.
            get
            {
                if (IsOnlyNewFiles && this.newItemsViewModel != null)
                {
                    return this.newItemsViewModel.CollectionView;
                }
                else if (MediaItemViewMode == SupportedMediaItemViewModes.Last())
                {
                    if (this.detailItemsViewModel != null)
                    {
                        return this.detailItemsViewModel.CollectionView;
                    }
                }
                return null;
            }

            // Assignments are ignored; the value is always computed from the secondary views.
            protected set
            {
            }
        }

        /// <summary>
        /// Raises a change only when a different instance is assigned; the old instance is not
        /// disposed here.
        /// </summary>
        public LibraryItemsViewModel DetailItemsViewModel
        {
            get
            {
                return this.detailItemsViewModel;
            }

            set
            {
                if (this.detailItemsViewModel != value)
                {
                    this.detailItemsViewModel = value;
                    this.ReportPropertyChanged("DetailItemsViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection view of new items.
        /// </summary>
        public LibraryItemsViewModel NewItemsViewModel
        {
            get
            {
                return this.newItemsViewModel;
            }

            set
            {
                if (this.newItemsViewModel != value)
                {
                    this.newItemsViewModel = value;
                    this.ReportPropertyChanged("NewItemsViewModel");
                }
            }
        }

        public bool IsOnlyOneGroup
        {
            get { return this.isOnlyOneGroup; }
            set
            {
                if (this.isOnlyOneGroup != value)
                {
                    this.isOnlyOneGroup = value;
                    this.ReportPropertyChanged("IsOnlyOneGroup");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show only new files.
        /// </summary>
        public bool IsOnlyNewFiles
        {
            get
            {
                return this.isOnlyNewFiles;
            }

            set
            {
                if (this.isOnlyNewFiles != value)
                {
                    this.isOnlyNewFiles = value;
                    this.ReportPropertyChanged("IsOnlyNewFiles");
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether the media offer displays a “stack view” of the media items (grouped by type).
        /// </summary>
        [PropertyDependency("MediaItemViewMode", "IsOnlyNewFiles")]
        public bool IsStackView
        {
            // True only in overview with new-files mode off; new-files mode hides the stack view
            // whatever the view mode.
            get { return !IsOnlyNewFiles && MediaItemViewMode == SupportedMediaItemViewModes.First(); }
        }

        /// <summary>
        /// Gets a value indicating whether there is exactly one group selected.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool IsSingleGroupSelection
        {
            get
            {
                // Counts SelectedGroups even though it is declared to depend on SelectedItems.
                return this.SelectedGroups != null && this.SelectedGroups.Count == 1;
            }
        }

        /// <summary>
        /// Compares only counts: if as many items are selected as the active view's source holds,
        /// everything counts as selected. It is false when the source is not an IList or the active
        /// view is null.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool IsAllSelection
        {
            get
            {
                var selectedItems = this.SelectedItems;
                var items = ActiveCollectionView == null ? null : ActiveCollectionView.SourceCollection as IList;
                return selectedItems != null && items != null && selectedItems.Count == items.Count;
            }
        }

        /// <summary>
        /// Settable only by derived classes; EmptyPrompt reads it to choose its text.
        /// </summary>
        public bool AutoImport
        {
            get
            {
                return this.autoImport;
            }
            protected set
            {
                if (this.autoImport != value)
                {
                    this.autoImport = value;
                    this.ReportPropertyChanged("AutoImport");
                }
            }
        }

        [PropertyDependency("MediaItemViewMode", "SelectedItems")]
        public bool CanDelete
        {
            // Needs both the device permission from OnItemContextChanged and at least one item
            // BrowsingCommands accepts for deletion.
            get { return this.canDelete && BrowsingCommands.AnyItemsFitForDelete(this); }
        }

        /// <summary>
        /// Gets the actual size of a stack view item. The stack view item has a halo around the thumbnails.
        /// </summary>
        public Size StackViewItemSize { get; private set; }

        /// <summary>
        /// Counts as indexed when ItemContext is not a DeviceItemViewModel, so the indexing prompt
        /// shows only for a real device that is not indexed.
        /// </summary>
        public bool IsAutoIndexed
        {
            get
            {
                var wdi = this.ItemContext as DeviceItemViewModel;
                return (wdi == null) || wdi.IsAutoIndexed;
            }
        }

        [PropertyDependency("MediaItemViewMode", "IsOnlyNewFiles", "NewItemsViewModel", "DetailItemsViewModel", "IsScanning", "IsLoading", "IsAutoIndexed", "IsAllSelection", "CurrentCollectionView")]
        public bool DisplayNoMediaItemControl
        {
            get
            {
                // The && binds first, so the result is true whenever the device is not
                // auto-indexed, and otherwise only when a current view exists, the active view is
                // missing or empty, and no scan is running.
                return this.CurrentCollectionView != null && ((this.ActiveCollectionView == null || this.ActiveCollectionView.IsEmpty) && !this.IsScanning) || !this.IsAutoIndexed;
            }
        }

        public bool IsScanning
        {
            get { return this.isScanning; }
            set
            {
                if (this.isScanning != value)
                {
                    this.isScanning = value;
                    this.ReportPropertyChanged("IsScanning");
                }
            }
        }

        public override bool CanPlayTo
        {
            get { return false; }
        }

        /// <summary>
        /// Picks the text shown when the list is empty; it is an empty string when ItemContext is
        /// not a device, and the indexing-disabled prompt when the device is not auto-indexed.
        /// </summary>
        [PropertyDependency("AutoImport", "DisplayNoMediaItemControl")]
        public string EmptyPrompt
        {
            get
            {
                var wdi = this.ItemContext as DeviceItemViewModel;
                if (wdi == null)
                {
                    return string.Empty;
                }

                if (IsAutoIndexed)
                {
                    // The forbidden-photo message wins over every other text for iOS Wi-Fi devices
                    // that report photos as forbidden.
                    var d = wdi.Device as WifiDeviceItem;
                    if (d != null && d.IsApple && d.IsPhotoForbidden)
                    {
                        return string.Format(CultureInfo.CurrentCulture, Strings.IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE_FORBIDDEN, wdi.Name);
                    }
                    // In new-files mode an empty full device list gives "no media found"; when the
                    // device has files, the text depends on AutoImport.
                    if (IsOnlyNewFiles)
                    {
                        if (this.CurrentCollectionView != null && CurrentCollectionView.IsEmpty)
                        {
                            return string.Format(CultureInfo.CurrentCulture, Strings.IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE, wdi.Name);
                        }
                        else if (AutoImport)
                        {
                            return Elnolin.Resources.Strings.IDS_DISABLE_AUTO_IMPORT_DESCRIPTION_PART1;
                        }
                        else
                        {
                            return Elnolin.Resources.Strings.IDS_NO_NEW_FILES;
                        }
                    }
                    else
                    {
                        return string.Format(CultureInfo.CurrentCulture, Strings.IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE, wdi.Name);
                    }
                }
                else
                {
                    return Elnolin.Resources.Strings.IDS_DEVICE_INDEX_DISABLED_PROMP;
                }
            }
        }

        /// <summary>
        /// True only when a device is set and its Device is a WifiDeviceItem.
        /// </summary>
        public bool IsWifiDevice
        {
            get
            {
                var wdi = this.ItemContext as DeviceItemViewModel;
                if (wdi == null)
                {
                    return false;
                }

                if (!(wdi.Device is WifiDeviceItem))
                {
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// Zoom is on by default; derived classes may override this and the display-mode switches
        /// below.
        /// </summary>
        public virtual bool CanZoom
        {
            get { return true; }

        }
        public virtual bool IsZoomVisible
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanChangeMediaItemDisplayMode
        {
            get
            {
                return false;
            }

        }
        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get
            {
                return false;
            }

        }
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return this.mediaItemDisplayMode;
            }
            set
            {
                if (this.mediaItemDisplayMode != value)
                {
                    this.mediaItemDisplayMode = value;
                    this.ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        /// <summary>
        /// Set by the view; SelectAllCommand fills CurrentItems and then calls it so the view
        /// applies the selection.
        /// </summary>
        public Action SelectItemsAction { set; get; }

        /// <summary>
        /// Items the view should select next, filled by SelectAllCommand: the detail source to
        /// select everything or an empty list to clear.
        /// </summary>
        public IEnumerable CurrentItems { set; get; }

        #endregion

        #region public methods

        /// <summary>
        /// The first supported view mode is treated as the overview throughout this class.
        /// </summary>
        public override void GoToOverview()
        {
            this.MediaItemViewMode = SupportedMediaItemViewModes.First();
        }
        #endregion

        #region Override methods

        protected override void OnThumbnailSizeChanged(int newValue)
        {
            base.OnThumbnailSizeChanged(newValue);

            // Size grows linearly with the thumbnail size. Example: newValue 100 gives width
            // 100*0.3*4+25+21 = 166 and height 100*0.3*3+23+34+21 = 168.
            double width = newValue * 0.3 * 4 + 25 + 21;
            double height = newValue * 0.3 * 3 + 23 + 34 + 21;

            // The setter is private and raises no change by itself, hence the explicit report.
            this.StackViewItemSize = new Size(width, height);
            this.ReportPropertyChanged("StackViewItemSize");
        }

        /// <summary>
        /// Runs when another device is selected. Every per-device view is cleared first so nothing
        /// from the old device stays visible. The handler moves from the old device to the new one,
        /// and the URI and delete permission are recomputed. Loading starts right away unless a USB
        /// device's stored total space differs from its current one, in which case the view waits
        /// in scanning state for the indexing manager. Indexing is started when it is off, or for
        /// iOS when the current view is empty.
        /// </summary>
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
            // The detail view is dropped without Dispose, while the new-items view below is
            // disposed before it is cleared.
            this.DetailItemsViewModel = null;
            if (this.NewItemsViewModel != null)
            {
                this.NewItemsViewModel.Dispose();
            }
            this.NewItemsViewModel = null;

            this.CurrentCollectionView = null;

            this.SwitchToOverview();
            // Unsubscribing from the old device stops its property changes from reaching the view
            // of another device.
            var oldDeviceItemViewModel = oldValue as DeviceItemViewModel;
            if (oldDeviceItemViewModel != null)
            {
                oldDeviceItemViewModel.PropertyChanged -= DeviceItemViewModel_PropertyChanged;
            }
            var wdi = newValue as DeviceItemViewModel;
            if (wdi != null)
            {
                // Data discs keep the path text without its trailing separator, other devices use
                // the absolute URI; GetEffectiveItems matches item drive names against whichever
                // form is stored.
                this.isDataDisc = wdi.Device is Helper.ODDeviceItem;
                var wifiDevice = wdi.Device as WifiDeviceItem;
                // Delete is allowed only on writable devices that are not iOS, and a Wi-Fi device
                // must also be Android; other device kinds only need to be writable.
                this.canDelete = wdi.CanWrite && wdi.DeviceType != DeviceType.iOS && (wifiDevice == null || wifiDevice.IsAndroid);

                if (this.isDataDisc)
                {
                    this.deviceUri = wdi.Device.DeviceUri.OriginalString.TrimEnd(Path.DirectorySeparatorChar);
                }
                else
                {
                    this.deviceUri = wdi.Device.DeviceUri.AbsoluteUri;
                }

                if (Settings.Default.ScannedDevices != null)
                {
                    if (wdi.Device.IsUSBDevice && !wdi.Device.Volumes.IsNullOrEmpty())
                    {
                        VolumeDescriptor volDescriptor = VolumeDescriptor.TryFromDriveName(wdi.Device.Volumes[0].Uri.AbsoluteUri);
                        if (volDescriptor != null)
                        {
                            Settings.Default.ScannedDevices.Contains(volDescriptor.GetPropertyValue("NMDS.Vid.PerfectIdentificator"));
                        }
                        else
                        {
                            Settings.Default.ScannedDevices.Contains(wdi.Device.DeviceId);
                        }
                    }
                    else
                    {
                        Settings.Default.ScannedDevices.Contains(wdi.Device.DeviceId);
                    }
                }
                // Video-shuffle Wi-Fi devices load at once and skip the stored-settings check.
                bool wifiVideoshuffle = wifiDevice != null && wifiDevice.IsVideoShuffle;
                wdi.PropertyChanged += DeviceItemViewModel_PropertyChanged;

                if (wifiVideoshuffle)
                {
                    ShowItems();
                }
                else
                {
                  var settings = DeviceSettingsViewModel.LoadDeviceSettings(wdi.Device);
                    // A stored TotalSpace of 0 means no earlier value, so the view loads. Example:
                    // stored 32000000000, now 64000000000 on USB means the view waits for a
                    // rescan, and the indexing handler later calls ShowItems.
                    if (settings.TotalSpace != 0 && settings.TotalSpace != wdi.Device.TotalSpace && wdi.Device.IsUSBDevice)
                    {
                       this.IsScanning = true;
                    }
                    else
                    {
                       ShowItems();
                    }
                }

                // ItemContext is now the new device, so this reads the same object as wdi.
                var deviceWdi = this.ItemContext as DeviceItemViewModel;
                if (deviceWdi != null)
                {
                    if (!this.IsAutoIndexed)
                    {
                        deviceWdi.AutoIndex();
                    }
                    else
                    {
                        if (deviceWdi.Device.DeviceType == DeviceType.iOS && (this.CurrentCollectionView.IsNullOrEmpty()))
                        {
                            deviceWdi.AutoIndex();
                        }
                    }
                }

            }
            this.ReportPropertyChanged("IsAutoIndexed");
            this.ReportPropertyChanged("DisplayNoMediaItemControl");
        }

        /// <summary>
        /// A volume change returns to overview and requeries; a change of indexing state on the
        /// device is passed on to the bound properties that depend on it.
        /// </summary>
        private void DeviceItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentVolumeInfo")
            {
                this.SwitchToOverview();
                this.InvalidateQuery(UpdateQueryMode.Normal);
            }

            if (e.PropertyName == "IsAutoIndexed")
            {
                this.ReportPropertyChanged("IsAutoIndexed");
                this.ReportPropertyChanged("DisplayNoMediaItemControl");
            }
        }
        #endregion

        #region MainBrowsingViewModelBase overrides

        /// <summary>
        /// Returns false for every item, which matches IsSearchSupported being false.
        /// </summary>
        protected override bool IsSearchVisible(IUIMediaItem mediaItem)
        {
            return false;
        }

        #endregion

        #region LibraryItemsViewModel overrides

        /// <summary>
        /// A modified file passes when its changed-property list is empty, when it names a property
        /// in caredFileProperties, or when StateInternal changed together with removal. Example: a
        /// change to only a thumbnail property is dropped, while a FileName change passes.
        /// </summary>
        protected override IEnumerable<File> OnModifiedFilter(IEnumerable<File> modified)
        {
            return base.OnModifiedFilter(modified.Where(file => file.ChangedProperties.IsNullOrEmpty() || file.ChangedProperties.Intersect(this.caredFileProperties).Any() || (file.ChangedProperties.Contains("StateInternal") && file.IsRemovedChanged)).ToList());
        }

        /// <summary>
        /// Each chunk added to the main collection is also passed to the new-items view so both
        /// lists fill together.
        /// </summary>
        protected override void OnChunkAdded(CustomObservableCollection<LibraryItemViewModel> collection, IEnumerable<LibraryItemViewModel> cache)
        {
            base.OnChunkAdded(collection, cache);
            
            if (this.newItemsViewModel != null)
            {
                newItemsViewModel.OnItemsAdded(cache);
            }
        }
        #endregion

        /// <summary>
        /// Recomputes group mode after a query, then clears group selection so groups of the old
        /// result are not kept.
        /// </summary>
        protected override void OnQueryFinished()
        {
            base.OnQueryFinished();

            this.CheckItemsCount();
            
            // hack - clear selected groups after data changed.
            this.SetSelectedGroups(new List<CollectionViewGroup>());
        }

        /// <summary>
        /// Entering the last view mode builds a detail view over the selected group, reusing the
        /// main view's grouping and sort descriptions. It needs CurrentCollectionView and
        /// SelectedGroup, and at least one group description, since First throws on none. Returning
        /// to overview disposes and drops that detail view.
        /// </summary>
        protected override void OnMediaItemViewModeChanged(string oldValue, string newValue)
        {
            base.OnMediaItemViewModeChanged(oldValue, newValue);

            if (this.MediaItemViewMode == SupportedMediaItemViewModes.Last())
            {
                this.DetailItemsViewModel = new GroupItemsViewModel(new ItemsListCollectionViewImp(this.CurrentCollectionView.GroupDescriptions, this.CurrentCollectionView.SortDescriptions),
                    this.SelectedGroup.Items.Cast<LibraryItemViewModel>(), this.CurrentCollectionView.GroupDescriptions.First(), this.SelectedGroup.Name);
            }
            else if (this.MediaItemViewMode == SupportedMediaItemViewModes.First())
            {
                if (this.DetailItemsViewModel != null)
                {
                    this.DetailItemsViewModel.Dispose();
                }
                this.DetailItemsViewModel = null;
            }
        }

        /// <summary>
        /// Large additions over 500 files trigger a full reload through ShowItems instead of
        /// incremental updates. Smaller batches let the base class update the main list; then the
        /// added, hash-changed and deleted files that belong to this device update the new-items
        /// view on the dispatcher.
        /// </summary>
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }

            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Example: 501 added files leads to a reload; 500 goes through the incremental path
            // below.
            if ((e.Added != null) && e.Added.Count() > 500)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ShowItems();
                }));
                return;
            }

            base.OnFilesChanged(sender, e);

            var addedItems = this.GetEffectiveItems(sender.Entities, e.Added).ToList();
            // Only modifications touching HashValueAtImport count, so other property changes do
            // not touch the new-items view.
            var modifiedItems = this.GetEffectiveItems(sender.Entities, e.Modified.Where(file => file.ChangedProperties.Contains("HashValueAtImport"))).ToList();
            var deletedItems = this.GetEffectiveItems(sender.Entities, e.Deleted).ToList();

            // Nothing on this device changed, so no dispatcher work is queued.
            if (addedItems.IsNullOrEmpty() && modifiedItems.IsNullOrEmpty() && deletedItems.IsNullOrEmpty())
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
              {
                  // The new-items view may have been cleared by a device change before this queued
                  // work runs.
                  if (this.newItemsViewModel == null)
                  {
                      return;
                  }

                  if (!addedItems.IsNullOrEmpty())
                  {
                      this.newItemsViewModel.OnItemsAdded(addedItems);
                  }

                  if (!deletedItems.IsNullOrEmpty())
                  {
                      this.newItemsViewModel.OnItemsRemoved(deletedItems);
                  }

                  if (!modifiedItems.IsNullOrEmpty())
                  {
                      if (this.CurrentCollectionView != null)
                      {
                          if ((this.CurrentCollectionView.SourceCollection != null) && !string.IsNullOrEmpty(this.deviceUri))
                          {
                              var collection = this.CurrentCollectionView.SourceCollection.OfType<LibraryItemViewModel>();
                              // The modified list passed on is rebuilt from the current view's
                              // items whose FileEntity is in e.Modified, so it can contain items
                              // other than the hash-changed ones counted above.
                              this.newItemsViewModel.OnItemsModified(collection.Where(item => e.Modified.Contains(item.FileEntity)).ToList());
                          }
                      }
                  }
                  this.ReportPropertyChanged("DisplayNoMediaItemControl", "");
              }));
        }

        /// <summary>
        /// New files reach the detail view too, then the group count is checked again, since a new
        /// group can end single-group mode.
        /// </summary>
        protected override void FilesAdded(IEnumerable<LibraryItemViewModel> newItems)
        {
            base.FilesAdded(newItems);

            if (this.detailItemsViewModel != null)
            {
                this.detailItemsViewModel.OnItemsAdded(newItems);
            }

            this.CheckItemsCount();
        }

        /// <summary>
        /// Same order as FilesAdded: base list first, then the detail view, then the group check.
        /// </summary>
        protected override void FilesModified(IList<LibraryItemViewModel> modifiedItems)
        {
            base.FilesModified(modifiedItems);
            if (this.detailItemsViewModel != null)
            {
                this.detailItemsViewModel.OnItemsModified(modifiedItems);
            }

            this.CheckItemsCount();
        }

        /// <summary>
        /// Removed items are collected before base.FilesDeleted runs, because the base may take
        /// hidden, deleted or removed items out of the source, leaving nothing to pass to the
        /// detail view.
        /// </summary>
        protected override void FilesDeleted()
        {
            if (this.CurrentCollectionView != null)
            {
                var sourceCollection = this.CurrentCollectionView.SourceCollection;
                var removedItems = sourceCollection == null ? null : sourceCollection.OfType<LibraryItemViewModel>().Where(item => item.IsHidden || item.IsDeleted || item.IsFileRemoved).ToList();
                base.FilesDeleted();

                if (this.detailItemsViewModel != null)
                {
                    this.detailItemsViewModel.OnItemsRemoved(removedItems);
                }

                this.CheckItemsCount();
            }
        }

        /// <summary>
        /// Keeps view mode consistent with the data: an empty detail view goes back to overview,
        /// and a result with exactly one group skips the overview by selecting that group and
        /// opening detail.
        /// </summary>
        private void CheckItemsCount()
        {
            if (this.MediaItemViewMode == SupportedMediaItemViewModes.Last() && this.detailItemsViewModel != null && this.detailItemsViewModel.CollectionView != null && this.detailItemsViewModel.CollectionView.SourceCollection != null && ((IList)this.detailItemsViewModel.CollectionView.SourceCollection).Count == 0)
            {
                this.SwitchToOverview();
            }

            // False when there is no current view or it has no groups.
            this.IsOnlyOneGroup = !this.CurrentCollectionView.IsNullOrEmpty() && !this.CurrentCollectionView.Groups.IsNullOrEmpty() && this.CurrentCollectionView.Groups.Count == 1;
            if ((this.MediaItemViewMode == SupportedMediaItemViewModes.First() && this.IsOnlyOneGroup))
            {
                //hiding overview directly to avoid gui problems
                this.SetSelectedGroupsNotItems(this.CurrentCollectionView.Groups.OfType<CollectionViewGroup>());
                this.SwitchToDetailView();
            }
        }

        /// <summary>
        /// Reduces library items to those on this device. The test is a case-insensitive substring
        /// match of deviceUri in RawDriveName, and offline files are excluded. No device URI yields
        /// an empty list.
        /// </summary>
        protected override IEnumerable<LibraryItemViewModel> GetEffectiveItems(Entities entities, IEnumerable<File> items)
        {
            if (deviceUri == null)
            {
                return new List<LibraryItemViewModel>();
            }
            return base.GetEffectiveItems(entities, items).Where(item => item.RawDriveName.ToUpperInvariant().Contains(deviceUri.ToUpperInvariant()) && !item.IsFileOffline);
        }

        /// <summary>
        /// On activation the items load when a device is set, no view exists yet and no scan is
        /// pending. Indexing starts under the same rules as in OnItemContextChanged.
        /// </summary>
        protected override void OnActivated()
        {
            if (!string.IsNullOrEmpty(this.deviceUri) && this.CurrentCollectionView == null && !this.IsScanning)
            {
                this.ShowItems();
            }

            var wdi = this.ItemContext as DeviceItemViewModel;
            if (wdi != null)
            {
                if (!this.IsAutoIndexed)
                {
                    wdi.AutoIndex();
                }
                else
                {
                    if (wdi.Device.DeviceType == DeviceType.iOS && (this.CurrentCollectionView.IsNullOrEmpty()))
                    {
                        wdi.AutoIndex();
                    }
                }
            }

        }

        /// <summary>
        /// Removes the temporary import folder on exit. The path is the setting joined to
        /// Import_temp by plain concatenation, so the setting needs its own trailing separator.
        /// Failures are only traced.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (Directory.Exists(Settings.Default.ImportTemporaryFolder + "Import_temp"))
                {
                    Directory.Delete(Settings.Default.ImportTemporaryFolder + "Import_temp", true);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Delete folder failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the local-library copies of device items in a player. Each item's import hash is
        /// rebuilt and looked up in the local library; items without a match are skipped and no
        /// match at all does nothing. Mixed images and videos go to the slideshow, videos alone to
        /// video playback, images alone to image editing, and audio only to music playback.
        /// </summary>
        protected void PlayDownloadedFile(IEnumerable<LibraryItemViewModel> items, LibraryItemViewModel current)
        {
            bool isIPhone = false;
            var wdi = this.ItemContext as DeviceItemViewModel;
            if (wdi != null)
            {
                var d = wdi.Device as WifiDeviceItem;
                // For WebDAV iPhone devices the modification time is left out of the hash by
                // passing DateTime.MinValue, so files match whatever time the device reports.
                if (d != null && d.WebdavDevice != null && d.WebdavDevice.IsIPhone)
                {
                    isIPhone = true;
                }
            }

            Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
            {
                List<string> hashValues = items.Select(item => MediaLibrary.GenerateFileHashValueForImport(item.RawFileName, item.FileSize, isIPhone ? DateTime.MinValue : item.FileModificationTime)).ToList();
                // All matching files are fetched in one query and paired up in memory below.
                var DBFiles = mediaLibrary.Entities.File.Where(f => hashValues.Contains(f.HashValueAtImport)).ToList();
                IList<File> resultFiles = new List<File>();
                // Results follow the order of the given items; an item without a local file is
                // skipped, and two items with the same hash both map to the same file.
                foreach (var id in hashValues)
                {
                    var file = DBFiles.FirstOrDefault(dbFile => dbFile.HashValueAtImport == id);
                    if (file != null)
                    {
                        resultFiles.Add(file);
                    }
                }

                var libItems = resultFiles.Select(f => new LibraryItemViewModel(f)).ToList();
                if (libItems.Any())
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var hasImages = libItems.Any(item => MediaKind.Image == item.MediaKind);
                        var hasVideos = libItems.Any(item => MediaKind.Video == item.MediaKind);

                        // Any image together with any video selects the slideshow, even if audio
                        // is also present.
                        if (hasVideos && hasImages)
                        {
                            var slideshowWindow = CompositionHelper.Default.Container.GetExportedValue<QuickSlideshowViewModel>();
                            slideshowWindow.PlayFullScreen(CollectionViewSource.GetDefaultView(libItems), Ellemex.Library.Extensions.ApplicationExtensions.FindActiveWindow(Application.Current));
                        }
                        else if (hasVideos)
                        {
                            // Playback starts only if the main view could switch to the video
                            // playback view.
                            if (this.MainView.TrySelectView("MainViewMode.VideoPlayback"))
                            {
                                var playback = CompositionHelper.Default.Container.GetExportedValue<VideoPlaybackViewModel>();
                                playback.Play(CollectionViewSource.GetDefaultView(libItems));
                            }
                        }
                        else if (hasImages)
                        {
                            var imageEdit = CompositionHelper.Default.Container.GetExportedValue<ImageEditViewModel>();
                            imageEdit.SetItems(CollectionViewSource.GetDefaultView(libItems), ImageEditMode.Normal);
                            this.MainView.TrySelectView("MainViewMode.ImageEdit");
                        }
                        else if (libItems.Any(item => MediaKind.Audio == item.MediaKind))
                        {
                            // The music player gets the current device view model as its
                            // WifiDeviceItem before playing.
                            var backItUpMusicPlaybackViewModel = CompositionHelper.Default.Container.GetExportedValue<BackItUpMusicPlaybackViewModel>();
                            backItUpMusicPlaybackViewModel.WifiDeviceItem = this.ItemContext as DeviceItemViewModel;
                            backItUpMusicPlaybackViewModel.Play(CollectionViewSource.GetDefaultView(libItems));
                            this.MainView.TrySelectView("MainViewMode.BackItUpMusicPlayback");
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Unsubscribes from the current device so its property changes no longer reach a disposed
        /// view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var wdi = this.ItemContext as DeviceItemViewModel;
                if (wdi != null)
                {
                    wdi.PropertyChanged -= DeviceItemViewModel_PropertyChanged;
                }
            }

            base.Dispose(disposing);
        }

        #region Commands

        /// <summary>
        /// Each get returns a new command. It can run when a first view mode exists and is not
        /// current, and it goes to that mode.
        /// </summary>
        public override ICommand OverviewCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => SupportedMediaItemViewModes.FirstOrDefault() is string mode && this.MediaItemViewMode != mode,
                    ExecuteCallback = (a) => this.GoToOverview()
                };
            }
        }

        /// <summary>
        /// Built by BrowsingCommands for this view on each get.
        /// </summary>
        public ICommand OpenFileDialogCommand
        {
            get
            {
                return BrowsingCommands.OpenFileDialogCommand(this);
            }
        }

        /// <summary>
        /// Send-to targets are recomputed on each read, with false passed as the second argument.
        /// </summary>
        public IEnumerable<CopyToTargetItem> SendToTargets
        {
            get
            {
                return BrowsingCommands.CreateSendToTargets(this, false);
            }
        }

        /// <summary>
        /// Uses CanDelete for its enabled state and passes true as the last argument to
        /// BrowsingCommands.DeleteItems.
        /// </summary>
        public ICommand DeleteItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanDelete,
                    ExecuteCallback = (a) => this.DeleteItems(a)
                };
            }
        }

        /// <summary>
        /// Same check as DeleteItemCommand, but passes false to BrowsingCommands.DeleteItems.
        /// </summary>
        public ICommand PermanentDeleteItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanDelete,
                    ExecuteCallback = (a) => this.PermanentDeleteItems(a)
                };
            }
        }

        /// <summary>
        /// The command parameter is ignored; BrowsingCommands works from this view model's state,
        /// with null passed as its second argument.
        /// </summary>
        private void DeleteItems(object parameter)
        {
            BrowsingCommands.DeleteItems(this, null, true);
        }

        private void PermanentDeleteItems(object parameter)
        {
            BrowsingCommands.DeleteItems(this, null, false);
        }

        /// <summary>
        /// Imports from the new-files list. It is enabled only in new-files mode with a device, at
        /// least one new item, and no running device task for that device. When something is
        /// selected only the selection is imported; otherwise all new items are.
        /// </summary>
        public ICommand ImportItemsCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        if (!this.IsOnlyNewFiles)
                        {
                            return false;
                        }

                        var wdi = this.ItemContext as DeviceItemViewModel;
                        if (wdi == null || this.newItemsViewModel == null)
                        {
                            return false;
                        }
                        // The device task check keeps a second import from starting while another
                        // task on the same device runs.
                        return this.newItemsViewModel.CollectionView.SourceCollection.Cast<IUIMediaItem>().Count() > 0 && !DeviceTaskManager.Instance.HasDeviceTasks(wdi.Device);
                    },
                    ExecuteCallback = (a) =>
                    {
                        var wdi = this.ItemContext as DeviceItemViewModel;
                        if (wdi != null && this.newItemsViewModel != null)
                        {
                            var items = this.newItemsViewModel.CollectionView.SourceCollection.Cast<IUIMediaItem>();
                            var playlist = items;
                            // The selection becomes the playlist, but the full new-items list is
                            // still passed as the second argument.
                            if (!this.SelectedItems.IsNullOrEmpty())
                            {
                                playlist = this.SelectedItems;
                            }
                            MediaTransferHelper.Import(playlist, items, wdi.Device, this.ViewMode, false, true);
                            // Removing before adding keeps exactly one subscription however many
                            // times the command runs.
                            DeviceTaskManager.Instance.ImportCompleted -= new EventHandler<ImportTaskEventArgs>(this.DeviceTaskManager_ImportCompleted);
                            DeviceTaskManager.Instance.ImportCompleted += new EventHandler<ImportTaskEventArgs>(this.DeviceTaskManager_ImportCompleted);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Import completion may arrive on any thread, so the empty-state refresh goes through the
        /// dispatcher.
        /// </summary>
        void DeviceTaskManager_ImportCompleted(object sender, ImportTaskEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ReportPropertyChanged("DisplayNoMediaItemControl");
            }));
        }


        /// <summary>
        /// Gets the command to switch to detail view.
        /// </summary>
        public ICommand SwitchToDetailViewCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object a) => !this.SelectedGroups.IsNullOrEmpty(),
                    ExecuteCallback = (a) => this.SwitchToDetailView()
                };
            }
        }

        /// <summary>
        /// Toggles selection of the detail list: when not all are selected CurrentItems becomes its
        /// whole source, otherwise an empty list, and SelectItemsAction applies it. Nothing happens
        /// if the view has not set SelectItemsAction.
        /// </summary>
        public ICommand SelectAllCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !CurrentDetailCollectionView.IsNullOrEmpty(),
                    ExecuteCallback = (a) =>
                    {
                        if (this.SelectItemsAction != null && CurrentDetailCollectionView.SourceCollection != null)
                        {
                            // IsAllSelection compares counts against ActiveCollectionView, while
                            // the items come from CurrentDetailCollectionView.
                            if (!this.IsAllSelection)
                            {
                                CurrentItems = this.CurrentDetailCollectionView.SourceCollection;
                            }
                            else
                            {
                                CurrentItems = new List<IMediaItem>() { };
                            }

                            this.SelectItemsAction();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Rescans a Wi-Fi device on request. It is enabled only when its AirBurnDevice, or failing
        /// that its WebdavDevice, is not already browsing; other devices never enable it.
        /// </summary>
        public ICommand ReloadCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) =>
                    {
                        var wdi = this.ItemContext as DeviceItemViewModel;
                        if (wdi == null)
                        {
                            return false;
                        }

                        WifiDeviceItem deviceItem = wdi.Device as WifiDeviceItem;
                        if (deviceItem == null)
                        {
                            return false;
                        }

                        if (deviceItem.AirBurnDevice != null)
                        {
                            return !(deviceItem.AirBurnDevice.Browsing);
                        }
                        else if (deviceItem.WebdavDevice != null)
                        {
                            return !(deviceItem.WebdavDevice.Browsing);
                        }

                        return false;
                    },
                    ExecuteCallback = (a) =>
                    {
                        var wdi = this.ItemContext as DeviceItemViewModel;
                        if (wdi == null)
                        {
                            return;
                        }

                        WifiDeviceItem deviceItem = wdi.Device as WifiDeviceItem;
                        if (deviceItem == null)
                        {
                            return;
                        }
                        // Browse starts the scan on the device; IsDeviceScanning is set right
                        // after so bound views show progress.
                        deviceItem.Browse();
                        wdi.IsDeviceScanning = true;
                    }
                };
            }
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Drag source items are the current selection, cast to IList; a selection that is not an
        /// IList throws here.
        /// </summary>
        IList IDragSource.Items
        {
            get
            {
                return (IList)this.SelectedItems;
            }
        }

        /// <summary>
        /// Builds the drag payload from the current selection stored under the DragDropHelper type,
        /// ignoring the items argument. When every selected item's import hash is found in the
        /// local library, a text entry saying the items are already imported is added.
        /// </summary>
        public DataObject Create(IList items)
        {
            var dataObject = new DataObject();
            dataObject.SetData(typeof(DragDropHelper), this.SelectedItems);

            // Runs synchronously on the local library at Normal priority and loads every non-empty
            // import hash into memory.
            IEnumerable<string> hashValues = Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke<List<string>>(
                mediaLibrary => mediaLibrary.Entities.File.Where(file => !string.IsNullOrEmpty(file.HashValueAtImport)).Select(file => file.HashValueAtImport).ToList(),
                DispatcherPriority.Normal);

            bool isIPhone = false;
            var wdi = this.ItemContext as DeviceItemViewModel;
            if (wdi != null)
            {
                var d = wdi.Device as WifiDeviceItem;
                if (d != null && d.WebdavDevice != null && d.WebdavDevice.IsIPhone)
                {
                    isIPhone = true;
                }
            }

            // All is true for an empty selection, so an empty drag also carries the
            // already-imported text.
            if (this.SelectedItems.OfType<LibraryItemViewModel>().All(item => hashValues.Contains(MediaLibrary.GenerateFileHashValueForImport(item.RawFileName, item.FileSize, isIPhone ? DateTime.MinValue : item.FileModificationTime))))
            {
                dataObject.SetData(typeof(string), Elnolin.Resources.Strings.IDS_ALREADY_IMPORTED);
            }

            return dataObject;
        }

        /// <summary>
        /// Refuses drops when the trial has expired and when the data holds a DragDropHelper IList,
        /// as drags from these views do; any other drop is decided by the main view with no
        /// insertion index.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (LicenseHelper.IsTrialExpired())
            {
                return 0;
            }

            if (e != null && e.Data != null && !(e.Data.GetData(typeof(DragDropHelper)) is IList))
            {
                return this.MainView.CanDrop(e, -1);
            }

            return 0;
        }

        /// <summary>
        /// Accepts the same drops CanDrop lets through and hands them to the main view with index
        /// -1 and no target item.
        /// </summary>
        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e != null && e.Data != null && !(e.Data.GetData(typeof(DragDropHelper)) is IList))
            {
                this.MainView.Drop(e, -1, null);
            }
        }

        #endregion
    }
}
