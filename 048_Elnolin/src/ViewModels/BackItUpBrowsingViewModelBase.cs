/*
 * Holds the shared behaviour of the cloud browsing views. On first activation it creates a
 * BackItUpFilesManager for the subclass's MediaTypes, listens to its loading events and item
 * collection, and starts a refresh. Added items are buffered and passed on in batches to the
 * subclass's OnCollectionChanged; removals and resets are passed on at once. The busy indicator of
 * the shared BackItUpBrowsingViewModel is switched on and off from these events. Commands,
 * selection, drag-and-drop and browsing-extension members are built over SelectedItems and
 * FilesManager. PreviewCloudItem wraps an SDK Entry as a media item backed by a local file path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Capabilities;
using Ellemex.Capabilities.CanPlay;
using Ellemex.Framework.MediaKit.Qq.Utility;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.LicenseManager;
using Ellemex.MediaLibrary;
using Ellemex.MediaLibrary.Builder;
using Ellemex.MediaLibrary.FileScanner;
using Ellemex.MediaLibrary.MediaData;
using Elnolin.DataModel;
using Elnolin.Dialogs;
using Elnolin.Features.Library;
using Elnolin.Features.SortGroup;
using Elnolin.Features.SortGroup.SubCommands;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Features.Capabilities;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.Library;
using Elnolin.Sdk.LibraryView;
using Elnolin.Sdk.Playback;
using Elnolin.Sdk.ViewModels;
using Elnolin.Resources;
using Directory = System.IO.Directory;

namespace Elnolin.ViewModels
{
    public abstract class BackItUpBrowsingViewModelBase : BackItUpViewModelBase, IBrowsingExtension, IItemInfoSupportingViewModel, ISelectionProvider, IDropTarget, IDragSource
    {

        #region Constructor & Dispose

        /// <summary>
        /// Constructor
        /// </summary>
        protected BackItUpBrowsingViewModelBase()
        {
            // Both subscriptions are made for every instance and are never removed here, so the
            // handlers run for the life of the process.
            CallManager.Instance.Authorized += CallManager_Authorized;
            App.Current.Exit += App_Exit;
        }
        #endregion

        #region Overriden BackItUp view model

        public override string Title
        {

            get 
            {
                // The title field is only read here; the resource string is returned whenever it
                // is null or empty.
                if (String.IsNullOrEmpty(title))
                {
                    return Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
                }
                return title;
            }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        protected IEnumerable<IUIMediaItem> CloudItems
        {
            get
            {
                return FilesManager.Items;
            }
        }

        public override bool CanPlayTo
        {
            get { return false; }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            GAnalyticsHelper.TrackPageView("Ellemex BIU Online Storage", null);
            
            // FilesManager is created only on the first activation; later activations reuse it and
            // skip both the event wiring and the initial refresh.
            if (FilesManager == null)
            {
                FilesManager = BackItUpFilesManager.GetInstance(MediaTypes, this);
                FilesManager.LoadingStarted += filesManager_LoadingStarted;
                FilesManager.LoadingFinished += filesManager_LoadingFinished;
                FilesManager.Items.CollectionChanged += items_CollectionChanged;
                FilesManager.RefreshItems();

                // Resetting the selection is posted to the dispatcher, so it runs after the
                // current activation call returns rather than inside it.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    SelectedItems = new List<IUIMediaItem>();
                    ReportPropertyChanged(nameof(SelectedItems));
                }));
            }

            // The indicator is shown only while loading is still in progress and the view is
            // empty. Example: on reactivation with items already loaded, the indicator is off.
            isShowIndicator = !FilesManager.IsItemsLoaded && CollectionViewItemCount == 0;
            lazyBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
            
        }

        /// <summary>
        /// Resolved lazily from the composition container, so the shared browsing view model is
        /// looked up on the first Value access rather than at construction.
        /// </summary>
        private readonly Lazy<BackItUpBrowsingViewModel> lazyBrowsingViewModel = CompositionHelper.Default.Container.GetExport<BackItUpBrowsingViewModel>();

        private void filesManager_LoadingStarted(object sender, EventArgs e)
        {
            isShowIndicator = true;
            lazyBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
        }

        /// <summary>
        /// Buffered additions are flushed by OnLoadItemsFinished before the indicator is cleared.
        /// The indicator is pushed to the browsing view only while this view is active.
        /// </summary>
        private void filesManager_LoadingFinished(object sender, EventArgs e)
        {
            OnLoadItemsFinished();
            isShowIndicator = false;
            if(IsActive)
                lazyBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
        }

        /// <summary>
        /// Unlike the loading handlers, this pushes the state even when the view is inactive.
        /// </summary>
        protected void SetShowIndicator(bool value)
        {
            isShowIndicator = value;
            lazyBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
        }

        /// <summary>
        /// Enqueue the changed items to changed items, and do not refresh content until loading finished or reach given max size.
        /// This can reduce the 'loading' time.
        /// </summary>
        List<IUIMediaItem> changedItems = new List<IUIMediaItem>();
        /// <summary>
        /// Example: 250 items added one by one while loading produce flushes at 100 and 200. The
        /// last 50 go out with the next add after IsItemsLoaded turns true, or in
        /// OnLoadItemsFinished.
        /// </summary>
        private void items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                changedItems.AddRange(e.NewItems.OfType<IUIMediaItem>());
                // Once loading has finished, every add is flushed at once, because IsItemsLoaded
                // is already true.
                if (FilesManager.IsItemsLoaded || changedItems.Count >= 100)
                {
                    // A copy of the buffer is passed so that clearing it on the next line does not
                    // empty the list the subclass received.
                    OnCollectionChanged(false, changedItems.ToList(), EmptyItemsList);
                    changedItems.Clear();
                    if (CollectionViewItemCount > 0)
                    {
                        // The indicator goes off only when the view really has items; a flushed
                        // batch that leaves the count at zero keeps it in its current state.
                        isShowIndicator = false;
                    }
                    ReportPropertyChanged(nameof(CollectionViewItemCount));
                    if (IsActive)
                    {
                        lazyBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removals bypass the buffer and reach the subclass straight away.
                OnCollectionChanged(false, EmptyItemsList, e.OldItems.OfType<IUIMediaItem>().ToList());
                ReportPropertyChanged(nameof(CollectionViewItemCount));
            }
            else
            {
                // Any other action, such as Reset, Replace or Move, drops the pending buffer and
                // asks the subclass to rebuild from scratch with null item lists.
                changedItems.Clear();
                OnCollectionChanged(true, null, null);
                ReportPropertyChanged(nameof(CollectionViewItemCount));
            }
        }

        /// <summary>
        /// This is the hook subclasses override to apply changes to their own collection view; the
        /// base version ignores them.
        /// </summary>
        protected virtual void OnCollectionChanged(bool isReset, IEnumerable<IUIMediaItem> addedItems, IEnumerable<IUIMediaItem> removedItems)
        {
        }

        protected virtual void OnLoadItemsFinished()
        {
            // The Id of every loaded item is handed to SetItemsState with true before any leftover
            // buffered items are flushed.
            if (FilesManager.Items.IsNullOrEmpty() == false)
            {
                SetItemsState(FilesManager.Items.Select(it => it.Id).ToList(), true);
            }
            if(changedItems.Count > 0)
            {
                OnCollectionChanged(false, changedItems.ToList(), EmptyItemsList);
                changedItems.Clear();
                ReportPropertyChanged(nameof(CollectionViewItemCount));
            }
        }

        /// <summary>
        /// this is created for Ellemex WebSharing, when clicking refresh at browsing view, call manager.refresh will be called,
        /// after CallManager is authorized, there authentication event is triggered. After OnActivating not called, so there is no further
        /// action can be taken in the activation event.
        /// </summary>
        protected virtual void OnAuthorized()
        {

        }

        /// <summary>
        /// OnAuthorized runs only while this view is active, the event args are
        /// AuthorizationEventArgs, and the call's Result, taken as an integer, equals 200.
        /// </summary>
        private void CallManager_Authorized(object sender, EventArgs e)
        {
            if (IsActive)
            {
                var args = e as AuthorizationEventArgs;
                if(args != null)
                {
                    var call = args.Call;
                    if(call != null && (int)call.Result == 200)
                    {
                       OnAuthorized();
                    }
                }
            }
        }

        /// <summary>
        /// The folder path is built the same way as DownloadProgressViewModel's temporary
        /// directory: the temporary setting, the product string and "_temp". Deletion is recursive,
        /// and any exception is only traced so that application exit continues.
        /// </summary>
        private void App_Exit(object sender, ExitEventArgs e)
        {
            // delete temporary files
            try
            {
                if (Directory.Exists( Elnolin.Properties.Settings.Default.BIUDownloadTemporaryFolder+ Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP + "_temp"))
                {
                    Directory.Delete(Elnolin.Properties.Settings.Default.BIUDownloadTemporaryFolder + Sdk.Resources.Strings.IDS_ELLEMEX_BACKITUP + "_temp", true);
                }
                
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Delete folder failed: " + ex.Message);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// A new command object is built on each read. It can run once the items have loaded or
        /// when the call manager reports a broken connection, and it refreshes both the files
        /// manager and the call manager's file manager.
        /// </summary>
        public virtual ICommand RefreshCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => { return FilesManager.IsItemsLoaded || CallManager.Instance.IsConnectionBreak;},
                    ExecuteCallback = (a) =>
                    {
                        FilesManager.RefreshItems();
                        CallManager.Instance.FileManager.Refresh();
                    }
                };
            }
        }

        /// <summary>
        /// The command is enabled only while at least one item is selected.
        /// </summary>
        public ICommand DownloadFilesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback =
                        (a) => { return SelectedItems.Any(); },
                    ExecuteCallback = (a) =>
                    {
                        DownloadFiles(SelectedItems, -1);
                    }
                };
            }
        }

        public ICommand PlayFilesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback =
                        (a) =>
                        {
                            // Play is allowed for a single selected cloud file, or for several
                            // files only when all are already downloaded. Example: three selected
                            // with two downloaded gives false.
                            var files = SelectedItems.OfType<CloudFileViewModel>();
                            if(files.IsNullOrEmpty())
                            {
                                return false;
                            }
                            return files.Count() == 1 || files.All(item => item.IsFileDownloaded);
                        },
                    ExecuteCallback = (a) =>
                    {
                        var files = SelectedItems.OfType<CloudFileViewModel>();
                        if (files.IsNullOrEmpty())
                        {
                            return;
                        }

                        DownloadFileToPlay(files);
                    }
                };
            }
        }

        #endregion



        #region IItemInfoSupportingViewModel Members
        public ICommand ShowItemInfoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => { return IsItemInfoEnabled; },
                    ExecuteCallback = (a) =>
                    {
                        // The command toggles item info visibility; the property setter raises the
                        // change notification only when the value actually flips.
                        IsItemInfoVisible = !IsItemInfoVisible;
                    }
                };
            }
        }

        public bool IsItemInfoEnabled
        {
            get
            {
                return true;
            }
        }

        private bool isItemInfoVisible;
        public bool IsItemInfoVisible
        {
            get { return isItemInfoVisible; }
            set
            {
                if (isItemInfoVisible != value)
                {
                    isItemInfoVisible = value;
                    ReportPropertyChanged(nameof(IsItemInfoVisible));
                }
            }
        }
        #endregion

        #region ISelectionProvider Members

        /// <summary>
        /// Starting with an empty delegate means the event can be invoked without a null check even
        /// when it has no subscribers.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { };

        /// <summary>
        /// The PropertyDependency attributes link these explicit members to SelectedItems, so they
        /// change together with it.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        System.Collections.IEnumerable ISelectionProvider.SelectedItems
        {
            get { return SelectedItems; }
        }

        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsSingleSelection
        {
            get { return SelectedItems.Count == 1; }
        }

        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsEmptySelection
        {
            get { return SelectedItems.Count == 0; }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            get { return SelectionSource.DataView; }
        }

        /// <summary>
        /// Items returns the current selection, the same collection as SelectedItems.
        /// </summary>
        System.Collections.IEnumerable ISelectionProvider.Items
        {
            get { return SelectedItems; }
        }

        System.ComponentModel.GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        System.ComponentModel.SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }
        #endregion

        #region IBrowsingExtension Members

        public virtual bool CanZoom
        {
            get { return true; }
        }

        public virtual bool IsZoomVisible
        {
            get { return true; }
        }

        public virtual bool CanChangeMediaItemDisplayMode
        {
            get { return true; }
        }

        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get { return false; }
        }

        private MediaItemDisplayMode mediaItemDisplayMode;
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return mediaItemDisplayMode;
            }
            set
            {
                if (value != mediaItemDisplayMode)
                {
                    mediaItemDisplayMode = value;
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        /// <summary>
        /// Any content view mode other than the image-and-video one falls through to the music
        /// export.
        /// </summary>
        private ILastView LastView
        {
            get
            {
                if (ContentViewMode == "MainViewMode.BackItUpImageAndVideoBrowsing")
                {
                    return CompositionHelper.Default.Container.GetExportedValue<ILastView>("BIUBrowsing.Image");
                }
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("BIUBrowsing.Music");
            }
        }
        #endregion

        #region IDropTarget Members

        /// <summary>
        /// Dragging is refused outright once the trial has expired. A payload stored as an IList
        /// under the DragDropHelper type is also refused; every other payload is judged by MainView
        /// with insertion index -1.
        /// </summary>
        public int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (LicenseHelper.IsTrialExpired())
            {
                return (int)DragDropEffects.None;
            }
            if (e != null && e.Data != null)
            {
                if (e.Data.GetData(typeof(DragDropHelper)) is System.Collections.IList)
                {
                    return (int)DragDropEffects.None;
                }
                else
                {
                    return MainView.CanDrop(e, -1);
                }
            }
            return (int)DragDropEffects.None;
        }

        public void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e != null && e.Data != null)
            {
                // Payloads stored as an IList under DragDropHelper are ignored, which matches
                // CanDrop; the rest are passed on to MainView.
                if (e.Data.GetData(typeof(DragDropHelper)) is System.Collections.IList)
                {
                }
                else
                {
                    MainView.Drop(e, -1, null);
                }
            }
        }
        #endregion

        #region IDragSource Members

        System.Collections.IList IDragSource.Items
        {
            // The cast needs SelectedItems to be an IList, as the List assigned in OnActivated is.
            get { return (System.Collections.IList)SelectedItems; }
        }
        #endregion

        #region ISortGroupSupportingContext Members

        /// <summary>
        /// Flag indicates if sorting is available.
        /// </summary>
        public virtual bool IsItemsSortingVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Sorting context view.
        /// </summary>
        public virtual ICollectionView ItemsSortingModes
        {
            get { return null; }
        }

        /// <summary>
        /// Grouping calendar mode.
        /// </summary>
        public virtual CalendarGroupingMode GroupingMode { get; set; }

        /// <summary>
        /// Grouping context mode view.
        /// </summary>
        public virtual ICollectionView GroupingModels
        {
            get { return null; }
        }
        #endregion

        #region Private Methods

        #endregion

        #region Private Variables

        /// <summary>
        /// This is the last indicator state that was requested. The loading handlers may change it
        /// without pushing it while the view is inactive.
        /// </summary>
        private bool isShowIndicator = false;

        #endregion

        #region Protected Abstract Properties
        /// <summary>
        /// Derived classes report how many items their view shows; the indicator logic reads it,
        /// and its change notification is raised after every flush.
        /// </summary>
        public abstract int CollectionViewItemCount { get; }

        /// <summary>
        /// These media types are passed to BackItUpFilesManager.GetInstance on first activation.
        /// </summary>
        protected abstract IEnumerable<string> MediaTypes { get; }
        #endregion

        private string title;
    }

    /// <summary>
    /// Wrapper class of BackItUp cloud item
    /// </summary>
    public class PreviewCloudItem : GenericMediaItem, ICloudItem
    {
        /// <summary>
        /// Constructor of CloudItem
        /// </summary>
        /// <param name="entry">Cloud Entry from SDK</param>
        /// <param name="filePath">File Path</param>
        public PreviewCloudItem(Entry entry, string filePath) : base(filePath, true)
        {
            // With a null entry, Entry and FileName stay unset, and only the file path given to
            // the base constructor identifies the item.
            if (entry != null)
            {
                Entry = entry;
                FileName = entry.Name;
            }
        }

        /// <summary>
        /// Backed up time
        /// </summary>
        public override DateTime ItemImportTime
        {
            // The import time is the entry's creation time, so Entry must be set before this is
            // read.
            get { return Entry.Creation; ; }
        }

        public Entry Entry { get; set; }

        /// <summary>
        /// This is a plain flag with no change notification; callers set it themselves.
        /// </summary>
        public bool IsFileDownloaded { get; set; }
    }

}
