/*
 * View model for browsing photo faces in three layouts: a face stack that groups every face by
 * person and splits the persons into named and unnamed lists, a face detail view for the selected
 * persons, and a group detail view for one face group. The current item of the view-mode
 * collection view decides which layout is active. Queries start through BeginUpdateQuery and
 * UpdateQuery, run on the library adapter's thread in ExecuteQuery and AddItemsInChunks, and hand
 * results back to the dispatcher in chunks of 400. Each query gets an id so that results from
 * superseded queries are dropped, and a running-query counter drives IsLoading. Faces from a full
 * library query are kept in a face-key cache with a per-folder index, so later folder switches
 * reuse them without querying again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Converters;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.ContextualData;
using Elnolin.Sdk.Converters;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Strings = Elnolin.Sdk.Resources.Strings;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    public partial class FacesBrowsingViewModelBase : MainViewModelBase,
                                              IBrowsingViewModel,
                                              ISelectionProvider,
                                              IItemInfoSupportingViewModel,
                                              IDropTargetExtension,
                                              IDropTarget,
                                              IDragSource,
                                              IBrowsingExtension,
                                              IHeaderBarControlsSupported
    {        
        /// <summary>
        /// Treats two face items as equal when they share a FileKey, so several faces found in the
        /// same photo count as one item when used with Distinct. A null argument is never equal to
        /// anything, not even another null, and hashes to -1.
        /// </summary>
        protected class FaceItemComparer : IEqualityComparer<FaceItemViewModel>
        {
            public bool Equals(FaceItemViewModel x, FaceItemViewModel y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                // Distinct keeps only the first face per file, so selecting three faces from two
                // photos yields two selected items.
                return x.FileKey == y.FileKey;
            }

            public int GetHashCode(FaceItemViewModel obj)
            {
                if (obj == null)
                {
                    return -1;
                }

                return obj.FileKey.GetHashCode();
            }
        }

        /// <summary>
        /// Records the collection view and face filter mode that the filter was last applied to, so
        /// UpdateFilter can skip reassigning the same filter.
        /// </summary>
        private struct FilterState
        {
            public ICollectionView target;
            public FaceItemFilterMode filterMode;
        }

        #region fields

        /// <summary>
        /// The visibility flags below default to false and are switched by ResetFaceStackView,
        /// ResetFaceGroupView, ResetControls and InternalBuildFaceDetailView as the layout changes.
        /// </summary>
        public static readonly DependencyProperty IsFilterVisibleProperty = DependencyProperty.Register("IsFilterVisible",
                                                                                                        typeof (bool),
                                                                                                        typeof (FacesBrowsingViewModelBase),
                                                                                                        new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsPersonFilterVisibleProperty = DependencyProperty.Register("IsPersonFilterVisible",
                                                                                                        typeof (bool),
                                                                                                        typeof (FacesBrowsingViewModelBase),
                                                                                                        new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsGroupingVisibleProperty = DependencyProperty.Register("IsGroupingVisible",
                                                                                                       typeof (bool),
                                                                                                       typeof (FacesBrowsingViewModelBase),
                                                                                                       new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The stack view holds every face grouped by person; the named and unnamed person views
        /// list group wrappers built from it; the detail view holds the faces of the face detail or
        /// group detail layout. Their setters are protected, so only this class and subclasses
        /// install new views.
        /// </summary>
        public static readonly DependencyProperty StackCollectionViewProperty = DependencyProperty.Register("StackCollectionView", typeof (ICollectionView), typeof (FacesBrowsingViewModelBase));

        public static readonly DependencyProperty NamedPersonCollectionViewProperty = DependencyProperty.Register("NamedPersonCollectionView", typeof (ICollectionView), typeof (FacesBrowsingViewModelBase));

        public static readonly DependencyProperty UnnamedPersonCollectionViewProperty = DependencyProperty.Register("UnnamedPersonCollectionView", typeof (ICollectionView), typeof (FacesBrowsingViewModelBase));

        public static readonly DependencyProperty DetailCollectionViewProperty = DependencyProperty.Register("DetailCollectionView", typeof (ICollectionView), typeof (FacesBrowsingViewModelBase));

        public static readonly DependencyProperty IsItemInfoVisibleProperty = DependencyProperty.Register("IsItemInfoVisible", typeof(bool), typeof(FacesBrowsingViewModelBase));

        /// <summary>
        /// The constructor reads Value at once, so the settings export is resolved when the view
        /// model is created.
        /// </summary>
        private readonly Lazy<ICoreSettings> lazyCoreSettings = CompositionHelper.Default.Container.GetExport<ICoreSettings>();

        /// <summary>
        /// Collection views over the fixed mode lists; the current item of each one is the active
        /// filter, view or person-filter mode, and the typed properties read it back by casting.
        /// </summary>
        private ICollectionView faceItemFilterModes;
        private ICollectionView faceItemViewModes;
        private ICollectionView facePersonFilterModes;

        /// <summary>
        /// Trail of view modes: returning to a mode already on the stack pops every newer entry,
        /// and a new mode is pushed on top.
        /// </summary>
        private Stack<FaceItemViewMode> faceItemViewModeHistory = new Stack<FaceItemViewMode>();

        /// <summary>
        /// personCollection holds every person wrapper, while the named and unnamed collections
        /// hold the two partitions of the same wrapper objects; all three are recreated by
        /// SetCurrentCollectionView and refilled by RefreshPersonCollection or
        /// DirectUpdatePersonCollection.
        /// </summary>
        private ObservableCollection<CollectionViewGroupWrapper> personCollection;
        private ObservableCollection<CollectionViewGroupWrapper> namedpersonCollection;
        private ObservableCollection<CollectionViewGroupWrapper> unnamedpersonCollection;
        private IList<CollectionViewGroupWrapper> selectedGroups;
        /// <summary>
        /// Changed only with Interlocked in QueryStarted and QueryFinished; a value above zero
        /// means a query is still in flight.
        /// </summary>
        private int numberOfRunningQueries;

        /// <summary>
        /// Set when the sort-mode view is created; the handler then ignores the first
        /// CurrentChanged it receives and only later changes rebuild the view and save the choice.
        /// </summary>
        private bool isSortStartup;
        private ICollectionView itemsSortingModes;

        private bool isGrouptStartup;
        private ICollectionView groupItemsSortingModes;

        /// <summary>
        /// Counts face-stack views still loading: incremented when a stack view is installed and
        /// decremented when its last chunk arrives or when a stale chunk is abandoned. The
        /// decrements are guarded so the count never drops below zero.
        /// </summary>
        private long buildFaceStackViewReference;
        private bool hideOfflineFiles;
        private int firstVisibleGroupIndex;
        private bool isFullPhotoView;

        private long faceThumbnailPersonKey;

        /// <summary>
        /// Raw selection as handed in by the caller; starts as the shared empty list.
        /// InternalSelectedItems derives the filtered, per-file list from it.
        /// </summary>
        private IEnumerable<IUIMediaItem> selectedItems = EmptyItemsList;

        private IList<FaceItemViewModel> selectedPersonItems;

        /// <summary>
        /// Incremented for every new query; any chunk whose query id is lower than this value
        /// belongs to a superseded query and is discarded.
        /// </summary>
        private int currentQueryId;

        /// <summary>
        /// Highest query id whose last chunk has been delivered. currentGroupKey is -1 until a
        /// group detail view is requested.
        /// </summary>
        private int lastFinishedQueryId;
        private long currentGroupKey = -1;

        /// <summary>
        /// Parameters of the last executed query; UpdateQuery compares new parameters against them
        /// to skip identical reloads.
        /// </summary>
        private object currentQueryParameters;
        private FilterState filterState;
        /// <summary>
        /// Person filter mode last applied to the person views; SetCurrentCollectionView resets it
        /// to Undefined so new views get their filter.
        /// </summary>
        private FacePersonFilterMode prePersonFilterMode;
        /// <summary>
        /// Selection bookkeeping: the observable source currently watched, a flag that coalesces
        /// bursts of change notifications, and a dirty flag plus cache behind
        /// InternalSelectedItems.
        /// </summary>
        private INotifyCollectionChanged selectedItemCollectionChanged;
        private bool isInternalSelectedItemsInvalid;
        private bool isSelectedItemsCacheDirty = true;
        private List<IUIMediaItem> cachedSelectedItems = new List<IUIMediaItem>();
        /// <summary>
        /// Grouping mode requested for the next query; BuildGroupDetailCollectionView sets it, and
        /// UpdateQuery overrides it for the stack and single-person detail layouts.
        /// </summary>
        private FaceItemGroupingMode faceItemGroupingMode = FaceItemGroupingMode.FaceKind;
        private long internalSelectedPersonFromStartPage = -1;
        /// <summary>
        /// Maps a folder path to the keys of cached faces that lie inside that folder; entries are
        /// built lazily by ExecuteQuery and cleared together with the cache.
        /// </summary>
        private Dictionary<string, List<long>> _folderFaceIndex = new Dictionary<string, List<long>>();
        /// <summary>
        /// Face key to face item, filled by AddItemsInChunks during a full query outside the group
        /// view; while it is not empty, ExecuteQuery serves stack and folder views from it instead
        /// of the library.
        /// </summary>
        private Dictionary<long, FaceItemViewModel> allFaceCache = new Dictionary<long, FaceItemViewModel>();

        /// <summary>
        /// Starts with an empty handler so adding and removing handlers through
        /// ISelectionProvider.SelectionChanged works on an existing delegate.
        /// </summary>
        private event EventHandler selectionChanged = delegate { };

        #endregion

        #region constructors

        /// <summary>
        /// Each mode view is positioned on its first entry before its CurrentChanged handler is
        /// attached, so the initial positioning does not trigger filtering or view-mode work. The
        /// first view mode, Description, is pushed as the bottom of the view-mode history.
        /// </summary>
        protected FacesBrowsingViewModelBase()
        {
            // The field is set directly rather than through IsFullPhotoView, whose setter would
            // toggle the view and save the setting again.
            isFullPhotoView = FaceRecognition.Properties.Settings.Default.IsFullPhotoView;

            faceItemFilterModes = CollectionViewSource.GetDefaultView(RawFaceItemFilterModes);
            faceItemFilterModes.MoveCurrentToFirst();
            faceItemFilterModes.CurrentChanged += faceItemFilterModes_CurrentChanged;

            facePersonFilterModes = CollectionViewSource.GetDefaultView(RawFacePersonFilterModes);
            facePersonFilterModes.MoveCurrentToFirst();
            facePersonFilterModes.CurrentChanged += facePersonFilterModes_CurrentChanged;

            faceItemViewModes = CollectionViewSource.GetDefaultView(RawFaceItemViewModes);
            faceItemViewModes.MoveCurrentToFirst();           
            faceItemViewModeHistory.Push(FaceItemViewMode);
            faceItemViewModes.CurrentChanged += faceItemViewModes_CurrentChanged;

            hideOfflineFiles = lazyCoreSettings.Value.HideOfflineFiles;
            lazyCoreSettings.Value.PropertyChanged += CoreSettingsValue_PropertyChanged;

            // When there is no main window yet, no closing handler is attached and the thumbnail
            // thread is not stopped on close by this instance.
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.Closing += mainWindow_Closing;
            }
        }

        /// <summary>
        /// Reacts to HideOfflineFiles only when the value really changes; because that flag is part
        /// of the query parameters, the Default update then runs a new query. IsForceUpdated makes
        /// the next BuildFaceStackCollectionView force a reload as well. Every setting change,
        /// including this one, is passed on to OnCoreSettingsValueChanged.
        /// </summary>
        private void CoreSettingsValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HideOfflineFiles")
            {
                if (hideOfflineFiles != lazyCoreSettings.Value.HideOfflineFiles)
                {
                    hideOfflineFiles = lazyCoreSettings.Value.HideOfflineFiles;

                    BeginUpdateQuery(UpdateQueryMode.Default);
                    IsForceUpdated = true;
                }
            }

            OnCoreSettingsValueChanged(e);
        }

        /// <summary>
        /// When the timeline direction flips while this view is active, views sorted by creation
        /// time are rebuilt: the face detail view by reselecting the flattened selected groups and
        /// building again, the group detail view by a forced query, because
        /// PersonGroupSortDescriptions reads the direction only when a query is built.
        /// </summary>
        protected virtual void OnCoreSettingsValueChanged(PropertyChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.PropertyName == "IsTimelineSortAscending" && IsActive)
            {
                if (IsFaceDetailView && CurrentSortMode == ItemSortMode.ItemCreationTime)
                {
                    InternalSetSelectedItems(FlattenGroups(SelectedGroups));
                    InternalBuildFaceDetailView();
                }

                if (IsGroupDetailView && CurrentGroupSortMode == ItemSortMode.ItemCreationTime)
                {
                    BeginUpdateQuery(UpdateQueryMode.Force);
                }
            }
        }

        /// <summary>
        /// Changing the face filter mode raises the property and reapplies the item filter to the
        /// active collection view.
        /// </summary>
        private void faceItemFilterModes_CurrentChanged(object sender, EventArgs e)
        {
            ReportPropertyChanged("FaceItemFilterMode");

            UpdateFilter();
        }

        /// <summary>
        /// Changing the person filter mode raises the property and reapplies the filter on the
        /// named and unnamed person views.
        /// </summary>
        private void facePersonFilterModes_CurrentChanged(object sender, EventArgs e)
        {
            ReportPropertyChanged("FacePersonFilterMode");

            UpdatePersonFilter();
        }

        /// <summary>
        /// Keeps the history trail: with history Description, FaceStack, FaceThumbnail, switching
        /// back to FaceStack pops FaceThumbnail, while switching to FacePhotos pushes it. Entering
        /// the stack clears the person chosen from the start page and queues an empty selection;
        /// the derived layout flags are raised last.
        /// </summary>
        private void faceItemViewModes_CurrentChanged(object sender, EventArgs e)
        {
            if (faceItemViewModeHistory.Count == 0 || faceItemViewModeHistory.Peek() != FaceItemViewMode)
            {
                if (faceItemViewModeHistory.Contains(FaceItemViewMode))
                {
                    while (faceItemViewModeHistory.Peek() != FaceItemViewMode)
                    {
                        faceItemViewModeHistory.Pop();
                    }
                }
                else
                {
                    faceItemViewModeHistory.Push(FaceItemViewMode);
                }
            }

            if (FaceItemViewMode == FaceItemViewMode.FaceStack)
            {
                InternalSelectedPersonFromStartPage = -1;

                SetSelectedItems(new IUIMediaItem[0]);
            }

            ReportPropertyChanged("FaceItemViewMode");
            ReportPropertyChanged("IsFaceDetailView");
            ReportPropertyChanged("IsFaceStackView");
            ReportPropertyChanged("IsGroupDetailView");
        }

        /// <summary>
        /// Stops the shared face thumbnail thread when the main window closes.
        /// </summary>
        private void mainWindow_Closing(object sender, CancelEventArgs e)
        {
            FaceItemViewModel.CloseFaceThumbnailThread();
        }

        #endregion
        
        #region properties

        protected override string ContentType
        {
            get
            {
                return "ContentType.Image";
            }
        }
                
        public override string Title
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS);
            }
        }

        /// <summary>
        /// Returns the group name only in the two group layouts and only when the item context is a
        /// face group; otherwise an empty string.
        /// </summary>
        [PropertyDependency("FaceItemViewMode")]
        public string GroupName
        {
            get
            {
                if (FaceItemViewMode == FaceItemViewMode.FacesGroupPhoto || FaceItemViewMode == FaceItemViewMode.FacesGroupThumbnail)
                {
                    var groupItem = ItemContext as FacesGroupViewModel;
                    if (groupItem != null)
                    {
                        return groupItem.GroupName;
                    }
                }

                return string.Empty;
            }
        }

        protected override LibraryAdapter LibraryAdapter
        {
            get
            {
                return MediaLibraries.LocalLibrary;
            }
        }

        public override bool IsSidebarVisible
        {
            get
            {
                return true;
            }
        }

        public override bool IsBrowsingView
        {
            get
            {
                return true;
            }
        }

        [PropertyDependency("IsFaceDetailView")]
        public bool IsItemsSortingVisible
        {
            get
            {
                return IsFaceDetailView;
            }
        }

        /// <summary>
        /// The two sort choices offered in the face detail view; the same pair is offered
        /// separately for the group view below.
        /// </summary>
        private static IEnumerable<ItemSortMode> RawItemSortingModes
        {
            get
            {
                yield return ItemSortMode.ItemCreationTime;
                yield return ItemSortMode.FileName;
            }
        }

        /// <summary>
        /// Created on first access and positioned on the sort mode saved under the face-view
        /// settings key, falling back to creation time when nothing is saved.
        /// </summary>
        public ICollectionView ItemsSortingModes
        {
            get
            {
                if (itemsSortingModes == null)
                {
                    isSortStartup = true;

                    itemsSortingModes = CollectionViewSource.GetDefaultView(RawItemSortingModes);
                    itemsSortingModes.MoveCurrentTo(SortingHelper.GetDefaultSortMode(FaceViewHelper.Instance.Settings, "Plugin.ImageVideoFaceView", ItemSortMode.ItemCreationTime));
                    itemsSortingModes.CurrentChanged += ItemSortingModes_CurrentChanged;
                }

                return itemsSortingModes;
            }
        }

        /// <summary>
        /// After the first ignored notification, a new sort mode rebuilds an open face detail view
        /// from the selected groups, then stores the mode as the new default.
        /// </summary>
        private void ItemSortingModes_CurrentChanged(object sender, EventArgs e)
        {
            if (isSortStartup)
            {
                isSortStartup = false;
            }
            else
            {
                if (IsFaceDetailView)
                {
                    InternalSetSelectedItems(FlattenGroups(SelectedGroups));
                    InternalBuildFaceDetailView();
                }

                SortingHelper.SaveDefaultSortMode(CurrentSortMode, FaceViewHelper.Instance.Settings, "Plugin.ImageVideoFaceView");
            }
        }

        /// <summary>
        /// The getter creates the sort-mode view through ItemsSortingModes when it does not exist
        /// yet. The setter works on the field directly, so the view must already exist; values not
        /// in the list are only traced.
        /// </summary>
        public ItemSortMode CurrentSortMode
        {
            get
            {
                if (itemsSortingModes == null)
                {
                    return (ItemSortMode)ItemsSortingModes.CurrentItem;
                }

                return (ItemSortMode)itemsSortingModes.CurrentItem;
            }

            set
            {
                if (itemsSortingModes.Contains(value))
                {
                    itemsSortingModes.MoveCurrentTo(value);
                }
                else
                {
                    Trace.TraceWarning("Try to set sort mode to an undefined value : " + value);
                }
            }
        }

        /// <summary>
        /// Builds three sort keys in order: the unnamed face state (for a single unnamed person) or
        /// face kind, both descending; then creation time in the timeline direction from core
        /// settings, or display name ascending; and finally face key ascending, so faces that tie
        /// on the first keys keep a stable order. An unsupported mode leaves out the middle key.
        /// </summary>
        private SortDescriptionCollection FaceDetailSortDescriptions(bool isUnnamedPersonSelected)
        {
            var sortDescriptions = new SortDescriptionCollection();

            SortDescription unnamedPersonSortDescription;

            if (isUnnamedPersonSelected)
            {
                unnamedPersonSortDescription = new SortDescription("UnnamedFaceState", ListSortDirection.Descending);
            }
            else
            {
                unnamedPersonSortDescription = new SortDescription("FaceKind", ListSortDirection.Descending);
            }

            sortDescriptions.Add(unnamedPersonSortDescription);

            if (CurrentSortMode == ItemSortMode.ItemCreationTime)
            {
                var direction = lazyCoreSettings.Value.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                sortDescriptions.Add(new SortDescription("ItemCreationTime", direction));
            }
            else if (CurrentSortMode == ItemSortMode.FileName)
            {
                sortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
            }
            else
            {
                Trace.TraceWarning("Not supported sort mode:" + CurrentSortMode);
            }

            sortDescriptions.Add(new SortDescription("FaceKey", ListSortDirection.Ascending));

            return sortDescriptions;
        }

        /// <summary>
        /// Sort choices for the group detail view, kept in their own view and saved under a
        /// separate settings key.
        /// </summary>
        private static IEnumerable<ItemSortMode> GroupRawItemSortingModes
        {
            get
            {
                yield return ItemSortMode.ItemCreationTime;
                yield return ItemSortMode.FileName;
            }
        }

        /// <summary>
        /// Lazily created like ItemsSortingModes, restoring the default saved under the group-view
        /// settings key, with creation time as the fallback.
        /// </summary>
        public ICollectionView GroupItemsSortingModes
        {
            get
            {
                if (groupItemsSortingModes == null)
                {
                    isGrouptStartup = true;

                    groupItemsSortingModes = CollectionViewSource.GetDefaultView(GroupRawItemSortingModes);
                    groupItemsSortingModes.MoveCurrentTo(SortingHelper.GetDefaultSortMode(FaceViewHelper.Instance.Settings, "Plugin.ImageVideoFaceGroupView", ItemSortMode.ItemCreationTime));
                    groupItemsSortingModes.CurrentChanged += groupItemsSortingModes_CurrentChanged;
                }

                return groupItemsSortingModes;
            }
        }

        /// <summary>
        /// After the first ignored notification, a new sort mode forces a requery of an open group
        /// view, since its sort keys are fixed when ExecuteQuery builds the collection view.
        /// </summary>
        private void groupItemsSortingModes_CurrentChanged(object sender, EventArgs e)
        {
            if (isGrouptStartup)
            {
                isGrouptStartup = false;
            }
            else
            {
                if (IsGroupDetailView)
                {
                    BeginUpdateQuery(UpdateQueryMode.Force);
                }

                SortingHelper.SaveDefaultSortMode(CurrentGroupSortMode, FaceViewHelper.Instance.Settings, "Plugin.ImageVideoFaceGroupView");
            }
        }

        /// <summary>
        /// The getter creates the view on first use; the setter needs the view to exist already and
        /// only traces values outside the list.
        /// </summary>
        public ItemSortMode CurrentGroupSortMode
        {
            get
            {
                if (groupItemsSortingModes == null)
                {
                    return (ItemSortMode)GroupItemsSortingModes.CurrentItem;
                }

                return (ItemSortMode)groupItemsSortingModes.CurrentItem;
            }

            set
            {
                if (groupItemsSortingModes.Contains(value))
                {
                    groupItemsSortingModes.MoveCurrentTo(value);
                }
                else
                {
                    Trace.TraceWarning("Try to set sort mode to an undefined value : " + value);
                }
            }

        }

        /// <summary>
        /// Group view sorting has a single key: creation time in the timeline direction, or display
        /// name ascending. An unsupported mode yields an empty collection, leaving items unsorted.
        /// </summary>
        private SortDescriptionCollection PersonGroupSortDescriptions()
        {
            var sortDescriptions = new SortDescriptionCollection();

            if (CurrentGroupSortMode == ItemSortMode.ItemCreationTime)
            {
                var direction = lazyCoreSettings.Value.IsTimelineSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                sortDescriptions.Add(new SortDescription("ItemCreationTime", direction));
            }
            else if (CurrentGroupSortMode == ItemSortMode.FileName)
            {
                sortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
            }
            else
            {
                Trace.TraceWarning("Not supported sort mode:" + CurrentGroupSortMode);
            }

            return sortDescriptions;
        }

        /// <summary>
        /// True while at least one face-stack view is still waiting for its last chunk.
        /// </summary>
        protected bool IsBuildingFaceStackView
        {
            get
            {
                return buildFaceStackViewReference > 0;
            }
        }

        protected bool HideOfflineFiles
        {
            get
            {
                return hideOfflineFiles;
            }
        }

        /// <summary>
        /// Marks that the next BuildFaceStackCollectionView must run a forced query; it is set
        /// after an offline-files change or when a group view was opened with an empty stack, and
        /// cleared once that build has been requested.
        /// </summary>
        public bool IsForceUpdated
        {
            get;
            set;
        }

        /// <summary>
        /// Reflects the counter maintained by QueryStarted and QueryFinished.
        /// </summary>
        public bool IsQueryRunning
        {
            get
            {
                return numberOfRunningQueries > 0;
            }
        }

        /// <summary>
        /// The first entry of each list is the default, because the constructor moves every view to
        /// its first item: All for both filters and Description for the view mode.
        /// </summary>
        private static IEnumerable<FaceItemFilterMode> RawFaceItemFilterModes
        {
            get
            {
                yield return FaceItemFilterMode.All;
                yield return FaceItemFilterMode.Confirmed;
                yield return FaceItemFilterMode.Suggested;
            }
        }

        private static IEnumerable<FacePersonFilterMode> RawFacePersonFilterModes
        {
            get
            {
                yield return FacePersonFilterMode.All;
                yield return FacePersonFilterMode.NamedPersons;
                yield return FacePersonFilterMode.UnnamedPersons;
            }
        }

        private static IEnumerable<FaceItemViewMode> RawFaceItemViewModes
        {
            get
            {
                yield return FaceItemViewMode.Description;
                yield return FaceItemViewMode.FaceStack;
                yield return FaceItemViewMode.FaceThumbnail;
                yield return FaceItemViewMode.FacePhotos;
                yield return FaceItemViewMode.FacesGroupThumbnail;
                yield return FaceItemViewMode.FacesGroupPhoto;
                yield return FaceItemViewMode.FaceLicenseMessage;
                yield return FaceItemViewMode.FaceUpgrading;
                yield return FaceItemViewMode.FaceFirUpgrading;
            }
        }

        public IEnumerable FaceItemFilterModes
        {
            get
            {
                return faceItemFilterModes;
            }
        }

        public IEnumerable FacePersonFilterModes
        {
            get
            {
                return facePersonFilterModes;
            }
        }

        /// <summary>
        /// The three mode properties cast the current item of their collection view back to the
        /// enum.
        /// </summary>
        public FaceItemFilterMode FaceItemFilterMode
        {
            get
            {
                return (FaceItemFilterMode)faceItemFilterModes.CurrentItem;
            }
        }

        public FacePersonFilterMode FacePersonFilterMode
        {
            get
            {
                return (FacePersonFilterMode)facePersonFilterModes.CurrentItem;
            }
        }

        /// <summary>
        /// Setting an equal mode does nothing. A new mode moves the view's current item, which runs
        /// faceItemViewModes_CurrentChanged and raises the layout flags; the setter itself also
        /// raises IsDetailViewWithItem. A mode outside the list ends in Trace.Fail.
        /// </summary>
        public FaceItemViewMode FaceItemViewMode
        {
            get
            {
                return (FaceItemViewMode)faceItemViewModes.CurrentItem;
            }
            set
            {
                if (!faceItemViewModes.CurrentItem.Equals(value))
                {
                    if (faceItemViewModes.Contains(value))
                    {
                        faceItemViewModes.MoveCurrentTo(value);
                        ReportPropertyChanged("IsDetailViewWithItem");
                    }
                    else
                    {
                        Trace.Fail("Invalid view mode!");
                    }
                }
            }
        }

        /// <summary>
        /// Raises a change only when the index really changes.
        /// </summary>
        public int FirstVisibleGroupIndex
        {
            get
            {
                return firstVisibleGroupIndex;
            }
            set
            {
                if (firstVisibleGroupIndex != value)
                {
                    firstVisibleGroupIndex = value;
                    ReportPropertyChanged("FirstVisibleGroupIndex");
                }
            }
        }

        public bool IsFilterVisible
        {
            get
            {
                return (bool)GetValue(IsFilterVisibleProperty);
            }
            set
            {
                SetValue(IsFilterVisibleProperty, value);
            }
        }

        public bool IsPersonFilterVisible
        {
            get
            {
                return (bool)GetValue(IsPersonFilterVisibleProperty);
            }
            set
            {
                SetValue(IsPersonFilterVisibleProperty, value);
            }
        }

        public bool IsGroupingVisible
        {
            get
            {
                return (bool)GetValue(IsGroupingVisibleProperty);
            }
            set
            {
                SetValue(IsGroupingVisibleProperty, value);
            }
        }

        /// <summary>
        /// The field is updated before ToggleFacePhotoView runs so the toggle picks the photo or
        /// thumbnail mode from the new value; the choice is then saved to the plugin settings and
        /// raised.
        /// </summary>
        public bool IsFullPhotoView
        {
            get
            {
                return isFullPhotoView;
            }

            set
            {
                if (value != isFullPhotoView)
                {
                    isFullPhotoView = value;
                    ToggleFacePhotoView();
                    FaceRecognition.Properties.Settings.Default.IsFullPhotoView = isFullPhotoView;
                    FaceRecognition.Properties.Settings.Default.Save();
                    ReportPropertyChanged("IsFullPhotoView");
                }
            }
        }

        /// <summary>
        /// Holds -1 when no person from the start page is selected; the face stack reset puts it
        /// back to -1.
        /// </summary>
        protected long InternalSelectedPersonFromStartPage
        {
            get
            {
                return internalSelectedPersonFromStartPage;
            }

            set
            {
                internalSelectedPersonFromStartPage = value;
            }
        }

        /// <summary>
        /// Stores the key without raising a change notification.
        /// </summary>
        public long FaceThumbnailPersonKey
        {
            get
            {
                return faceThumbnailPersonKey;
            }
            set
            {
                if (value != faceThumbnailPersonKey)
                {
                    faceThumbnailPersonKey = value;
                }
            }
        }

        /// <summary>
        /// The last groups chosen through SetSelectedGroups, possibly narrowed to named persons by
        /// InternalBuildFaceDetailView; null before any selection.
        /// </summary>
        public IList<CollectionViewGroupWrapper> SelectedGroups
        {
            get
            {
                return selectedGroups;
            }
        }

        public ICollectionView StackCollectionView
        {
            get
            {
                return (ICollectionView)GetValue(StackCollectionViewProperty);
            }

            protected set
            {
                SetValue(StackCollectionViewProperty, value);
            }
        }

        public ICollectionView NamedPersonCollectionView
        {
            get
            {
                return (ICollectionView)GetValue(NamedPersonCollectionViewProperty);
            }

            protected set
            {
                SetValue(NamedPersonCollectionViewProperty, value);
            }
        }

        public ICollectionView UnnamedPersonCollectionView
        {
            get
            {
                return (ICollectionView)GetValue(UnnamedPersonCollectionViewProperty);
            }

            protected set
            {
                SetValue(UnnamedPersonCollectionViewProperty, value);
            }
        }

        protected IList<CollectionViewGroupWrapper> PersonCollection
        {
            get
            {
                return personCollection;
            }
        }

        /// <summary>
        /// The view that filtering and ISelectionProvider work on: the stack view in the face
        /// stack, the detail view in both detail layouts, and null in every other mode, where
        /// filtering and the item list do nothing.
        /// </summary>
        protected virtual ICollectionView ActiveCollectionView
        {
            get
            {
                if (IsFaceStackView)
                {
                    return StackCollectionView;
                }

                if (IsFaceDetailView || IsGroupDetailView)
                {
                    return DetailCollectionView;
                }

                return null;
            }
        }

        public ICollectionView DetailCollectionView
        {
            get
            {
                return (ICollectionView)GetValue(DetailCollectionViewProperty);
            }

            protected set
            {
                SetValue(DetailCollectionViewProperty, value);
            }
        }

        /// <summary>
        /// Lists the distinct persons of faces in the detail collection that are assigned to a
        /// person (key above zero), ordered by kind and then by name. It is evaluated again on
        /// every access and is null when no detail view exists.
        /// </summary>
        public IEnumerable<FacesPersonViewModel> GroupPersonsCollection
        {
            get
            {
                if (DetailCollection == null)
                {
                    return null;
                }

                return DetailCollection.Where(item => item.PersonKey > 0)
                                       .Select(item => item.Person)
                                       .Distinct()
                                       // ascending so named persons come first
                                       .OrderBy(person => person.PersonKind)
                                       .ThenBy(person => person.PersonName);
            }
        }

        /// <summary>
        /// Unlike GroupPersonsCollection, faces whose person has no name are skipped, so only named
        /// persons are counted; zero when there is no detail view.
        /// </summary>
        public int GroupPersonsCount
        {
            get
            {
                if (DetailCollection == null)
                {
                    return 0;
                }

                return DetailCollection.Where(item => item.PersonKey > 0 && !string.IsNullOrEmpty(item.PersonName))
                                       .Select(item => item.Person)
                                       .Distinct()
                                       .Count();
            }
        }

        /// <summary>
        /// True when any wrapper in the person collection is an unnamed person; false before the
        /// stack has been built.
        /// </summary>
        public bool HasUnnamedPerson
        {
            get
            {
                if (PersonCollection != null)
                {
                    return PersonCollection.Any(group => group.GroupingKind == FacePersonGroupingKind.UnnamedPerson);
                }

                return false;
            }
        }

        /// <summary>
        /// Source collections behind the stack and detail views, or null while the matching view is
        /// not installed.
        /// </summary>
        protected IList<FaceItemViewModel> StackCollection
        {
            get
            {
                return StackCollectionView == null ? null : (ObservableCollection<FaceItemViewModel>)StackCollectionView.SourceCollection;
            }
        }

        protected CustomObservableCollection<FaceItemViewModel> DetailCollection
        {
            get
            {
                return DetailCollectionView == null ? null : (CustomObservableCollection<FaceItemViewModel>)DetailCollectionView.SourceCollection;
            }
        }

        public bool IsFaceStackView
        {
            get
            {
                return FaceItemViewMode == FaceItemViewMode.FaceStack;
            }
        }

        public bool IsFaceDetailView
        {
            get
            {
                return FaceItemViewMode == FaceItemViewMode.FaceThumbnail || FaceItemViewMode == FaceItemViewMode.FacePhotos;
            }
        }

        public bool IsGroupDetailView
        {
            get
            {
                return FaceItemViewMode == FaceItemViewMode.FacesGroupPhoto || FaceItemViewMode == FaceItemViewMode.FacesGroupThumbnail;
            }
        }

        public IList<FaceItemViewModel> SelectedPersonItems
        {
            get
            {
                return selectedPersonItems;
            }
        }

        /// <summary>
        /// Outside the group layouts this reports -1 even though the field keeps the last group
        /// key.
        /// </summary>
        protected long CurrentGroupKey
        {
            get
            {
                if (IsGroupDetailView)
                {
                    return currentGroupKey;
                }

                return -1;
            }
        }

        /// <summary>
        /// In the group layout the selection comes from GroupSelectedItems; otherwise it is the raw
        /// selection, without the per-file filtering of InternalSelectedItems.
        /// </summary>
        [PropertyDependency("InternalSelectedItems")]
        public IEnumerable<IUIMediaItem> SelectedFaceItems
        {
            get
            {
                if (IsGroupDetailView)
                {
                    return GroupSelectedItems;
                }

                return selectedItems;
            }
        }

        /// <summary>
        /// Raw selected faces that belong to a named person.
        /// </summary>
        protected IEnumerable<FaceItemViewModel> SelectedNamedPersonItems
        {
            get
            {
                return selectedItems.OfType<FaceItemViewModel>().Where(item => item.FaceKind == FaceState.NamePerson);
            }
        }

        /// <summary>
        /// When any named face is selected, unnamed faces are kept only if confirmed: selecting
        /// named A, confirmed unnamed B and suggested unnamed C yields A and B, while selecting
        /// only C yields C.
        /// </summary>
        protected IEnumerable<FaceItemViewModel> FaceStackSelectedItems
        {
            get
            {
                var allItems = selectedItems.OfType<FaceItemViewModel>();

                if (allItems.Any(item => item.FaceKind == FaceState.NamePerson))
                {
                    return allItems.Where(item => (item.FaceKind == FaceState.NamePerson)
                                                  || (item.FaceKind == FaceState.UnnamedPerson && item.UnnamedFaceState == UnnamedFaceState.Confirmed));
                }
                else
                {
                    return allItems;
                }
            }
        }

        /// <summary>
        /// Counts persons for the caption: in the face detail view the named persons shown in the
        /// detail collection, otherwise the distinct person keys among selected named faces. Zero
        /// gives the empty string resource, one the singular text and any larger count the plural
        /// text; the group layout always gives the empty text.
        /// </summary>
        public string CreateNewPersonInfo
        {
            get
            {
                if (IsGroupDetailView)
                {
                    return Strings.IDS_EMPTY;
                }

                int uniqueSelectedPersonCount = IsFaceDetailView
                                                    ? GroupPersonsCount
                                                    : selectedItems.OfType<FaceItemViewModel>().Where(item => item.FaceKind == FaceState.NamePerson).Select(item => item.PersonKey).Distinct().Count();

                if (uniqueSelectedPersonCount == 0)
                {
                    return Strings.IDS_EMPTY;
                }

                if (uniqueSelectedPersonCount == 1)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_PLUGIN_FACES_ONE_PERSON, uniqueSelectedPersonCount);
                }

                return string.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_PLUGIN_FACES_PERSONS_COUNT, uniqueSelectedPersonCount);
            }
        }

        /// <summary>
        /// Same counting rule as CreateNewPersonInfo, but formatted with the add-to-person texts.
        /// </summary>
        public string AddToPersonInfo
        {
            get
            {
                if (IsGroupDetailView)
                {
                    return Strings.IDS_EMPTY;
                }

                int uniqueSeletedPersonCount = IsFaceDetailView
                                                ? GroupPersonsCount
                                                : selectedItems.OfType<FaceItemViewModel>().Where(item => item.FaceKind == FaceState.NamePerson).Select(item => item.PersonKey).Distinct().Count();
                if (uniqueSeletedPersonCount == 0)
                {
                    return Strings.IDS_EMPTY;
                }

                if (uniqueSeletedPersonCount == 1)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_PLUGIN_FACES_ADD_ONE_PERSON, uniqueSeletedPersonCount);
                }

                return string.Format(CultureInfo.CurrentCulture, Resources.Strings.IDS_PLUGIN_FACES_PERSONS_ADD_COUNT, uniqueSeletedPersonCount);
            }
        }

        /// <summary>
        /// True in the face detail layouts, and in the group layouts only once the detail
        /// collection holds items.
        /// </summary>
        public bool IsDetailViewWithItem
        {
            get
            {
                return IsFaceDetailView || (IsGroupDetailView && !DetailCollection.IsNullOrEmpty());
            }
        }

        public bool IsFaceUpgrading
        {
            get;
            set;
        }

        public bool IsFaceFirUpgrading
        {
            get;
            set;
        }

        #endregion

        #region ISelectionProvider Members

        /// <summary>
        /// First entry of the effective selection, or null when nothing is selected.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem
        {
            get
            {
                return SelectedItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// Recomputed only after the selection changed. In the stack view, if a named face is
        /// selected, suggested unnamed faces are dropped; the rest are then reduced to one face per
        /// file, so faces A1 and A2 from photo P plus B1 from photo Q give two items, A1 and B1.
        /// </summary>
        [PropertyDependency("SelectedGroups")]
        public IList<IUIMediaItem> InternalSelectedItems
        {
            get
            {
                if (isSelectedItemsCacheDirty)
                {
                    var dummyItems = selectedItems.OfType<FaceItemViewModel>();

                    if (IsFaceStackView)
                    {
                        if (dummyItems.Any(item => item.FaceKind == FaceState.NamePerson))
                        {
                            dummyItems = dummyItems.Where(item => (item.FaceKind == FaceState.NamePerson)
                                                                  || (item.FaceKind == FaceState.UnnamedPerson && item.UnnamedFaceState == UnnamedFaceState.Confirmed));
                        }
                    }

                    cachedSelectedItems = dummyItems.Distinct(new FaceItemComparer()).OfType<IUIMediaItem>().ToList();
                    isSelectedItemsCacheDirty = false;
                }

                return cachedSelectedItems;
            }
        }

        /// <summary>
        /// Counts the effective selection, so two faces from the same photo count as one item.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            get
            {
                return SelectedItems.Count() == 1;
            }
        }

        [PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get
            {
                return SelectedItems.Count() == 0;
            }
        }

        /// <summary>
        /// Works on the raw selection, so two faces from one photo are not a single selection here;
        /// a null selection counts as single.
        /// </summary>
        public virtual bool SingleSelection
        {
            get
            {
                return selectedItems == null || selectedItems.Count() == 1;
            }
        }

        #endregion

        #region folder view properties

        /// <summary>
        /// Folder browsing state set by OnCurrentFolderChanged and read by the query code to limit
        /// results to CurrentFolderPath.
        /// </summary>
        public bool IsFolderBrowsingMode { get; set; }
        public string CurrentFolderPath { get; set; }
        public long DriveId { get; set; }
        public bool IsInitializeCanceled { get; set; }

        /// <summary>
        /// A folder change while loading sets IsInitializeCanceled, which AddItemsInChunks polls to
        /// abandon the running load. The view is forced back to the face stack, and the image
        /// library view model gets the same folder or none. The FolderChanged update skips the
        /// parameter check and keeps the cache, so the faces of the new folder are taken from
        /// allFaceCache when it is filled.
        /// </summary>
        protected override void OnCurrentFolderChanged(object oldValue, object newValue)
        {
            if (IsLoading)
            {
                IsInitializeCanceled = true;
            }

            if (FaceItemViewMode != FaceItemViewMode.FaceStack)
            {
                FaceItemViewMode = FaceItemViewMode.FaceStack;
            }

            var imageLibViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
            var folderViewModel = CurrentFolder as FolderViewModel;
            if (folderViewModel != null)
            {
                IsFolderBrowsingMode = true;
                CurrentFolderPath = folderViewModel.Path;
                DriveId = folderViewModel.DriveId;
                imageLibViewModel.CurrentFolder = folderViewModel;
           }
            else
            {
                IsFolderBrowsingMode = false;
                CurrentFolderPath = null;
                DriveId = -1;
                imageLibViewModel.CurrentFolder = null;
            }

            IsLoading = true;
            BeginUpdateQuery(UpdateQueryMode.FolderChanged);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Drops all cached faces and folder indexes, so the next stack query reads the library
        /// again.
        /// </summary>
        public void ResetCache()
        {
            allFaceCache.Clear();
            _folderFaceIndex.Clear();
        }

        /// <summary>
        /// Every face passed in must already belong to personKey; otherwise the call throws before
        /// anything changes. The confirmation runs on the library adapter's thread, and the busy
        /// dialog opened here is closed back on the dispatcher once it completes, while the usage
        /// event is recorded at once. An empty or null list does nothing.
        /// </summary>
        public void ConfirmFaces(IEnumerable<FaceItemViewModel> faceItems, long personKey)
        {
            if (faceItems.IsNullOrEmpty())
            {
                return;
            }

            if (faceItems.Any(item => item.PersonKey != personKey))
            {
                throw new InvalidOperationException("Do not try to confirm a face to a person which is not the face's current person");
            }

            int adviseId = BusyDialogHelper.Instance.LazyOpen();
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                FaceOperations.ConfirmFaces(mediaLibrary, faceItems.Select(item => item.FaceKey).ToList(), personKey);

                Dispatcher.BeginInvoke((Action)(() =>
                {
                    BusyDialogHelper.Instance.LazyClose(adviseId);
                }));
            });

            if (IsFolderBrowsingMode)
            {
                GAnalyticsHelper.TrackLevelThreeEvent("Face View", "Manage Photo_Folders", "Update Person info for Photos");
            }
            else
            {
                GAnalyticsHelper.TrackLevelThreeEvent("Face View", "Manage Photo_Library", "Update Person info for Photos");
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Reapplies the filter only when the active view or the face filter mode differs from the
        /// recorded state; the search text is not part of this check, so a changed SearchQuery
        /// alone does not reapply it here.
        /// </summary>
        private void UpdateFilter()
        {
            var collectionView = ActiveCollectionView;
            if (collectionView != null)
            {
                if (filterState.target != collectionView || filterState.filterMode != FaceItemFilterMode)
                {
                    InternalUpdateFilter();
                }
            }
        }

        /// <summary>
        /// Records the view and mode first, then installs the item predicate only when a search or
        /// non-All mode needs it, and clears an existing filter otherwise. Commands are asked to
        /// requery because what can be executed depends on the visible items.
        /// </summary>
        private void InternalUpdateFilter()
        {
            var collectionView = ActiveCollectionView;
            if (collectionView != null)
            {
                filterState.target = collectionView;
                filterState.filterMode = FaceItemFilterMode;

                if (IsViewFiltered)
                {
                    collectionView.Filter = IsItemVisible;
                }
                else
                {
                    if (collectionView.Filter != null)
                    {
                        collectionView.Filter = null;
                    }
                }
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Skips work when the person filter mode has not changed since the last call. The named
        /// view gets the predicate only when a search or non-All mode needs it; the unnamed view
        /// always gets it. Both branches record the mode so the next call can skip.
        /// </summary>
        private void UpdatePersonFilter()
        {
            if (prePersonFilterMode == FacePersonFilterMode)
            {
                return;
            }

            if (NamedPersonCollectionView != null)
            {
                prePersonFilterMode = FacePersonFilterMode;

                if (!string.IsNullOrEmpty(SearchQuery) || FacePersonFilterMode != FacePersonFilterMode.All)
                {
                    NamedPersonCollectionView.Filter = IsPersonVisible;
                }
                else
                {
                    if (NamedPersonCollectionView.Filter != null)
                    {
                        NamedPersonCollectionView.Filter = null;
                    }
                }
            }

            if (UnnamedPersonCollectionView != null)
            {
                prePersonFilterMode = FacePersonFilterMode;
                UnnamedPersonCollectionView.Filter = IsPersonVisible;
            }
        }

        /// <summary>
        /// True when either a search text or a face filter other than All is in effect.
        /// </summary>
        protected bool IsViewFiltered
        {
            get
            {
                return !string.IsNullOrEmpty(SearchQuery) || FaceItemFilterMode != FaceItemFilterMode.All;
            }
        }

        /// <summary>
        /// All passes every face to the search test; Confirmed and Suggested first require the face
        /// to be confirmed or suggested. Any other mode, or a face failing its mode, is hidden. The
        /// cast assumes the view holds only face items.
        /// </summary>
        private bool IsItemVisible(object obj)
        {
            if (obj == null)
            {
                Trace.Fail("Unexpected: null items in collection");
                return false;
            }

            var faceItem = (FaceItemViewModel)obj;

            if (FaceItemFilterMode == FaceItemFilterMode.All)
            {
                return IsSearchVisible(faceItem);
            }

            if (FaceItemFilterMode == FaceItemFilterMode.Confirmed && faceItem.IsConfirmed)
            {
                return IsSearchVisible(faceItem);
            }

            if (FaceItemFilterMode == FaceItemFilterMode.Suggested && faceItem.IsSuggested && IsSearchVisible(faceItem))
            {
                return IsSearchVisible(faceItem);
            }

            return false;
        }

        /// <summary>
        /// In the stack view the search matches the person name; in the detail layouts it matches
        /// the title or the file name. With no search text, or in any other mode, the face is
        /// visible.
        /// </summary>
        protected virtual bool IsSearchVisible(FaceItemViewModel faceItem)
        {
            if (faceItem == null)
            {
                throw new ArgumentNullException("faceItem");
            }

            bool result = true;
            if (IsFaceStackView)
            {
                result = string.IsNullOrEmpty(SearchQuery) || IsMatchingStringFilter(faceItem.PersonName);
            }
            else if (IsFaceDetailView || IsGroupDetailView)
            {
                result = string.IsNullOrEmpty(SearchQuery) || IsMatchingStringFilter(faceItem.Title) || IsMatchingStringFilter(faceItem.FileName);
            }

            return result;
        }

        /// <summary>
        /// Case-insensitive substring test with the current culture; a null source never matches.
        /// Callers test for an empty SearchQuery before calling.
        /// </summary>
        protected bool IsMatchingStringFilter(string source)
        {
            if (source == null)
            {
                return false;
            }

            return source.IndexOf(SearchQuery, StringComparison.CurrentCultureIgnoreCase) != -1;
        }

        /// <summary>
        /// Mirrors IsItemVisible for person wrappers: All shows every wrapper that passes the
        /// search, NamedPersons and UnnamedPersons first require the matching grouping kind.
        /// </summary>
        private bool IsPersonVisible(object obj)
        {
            if (obj == null)
            {
                Trace.Fail("Unexpected: null items in collection");
                return false;
            }

            var group = (CollectionViewGroupWrapper)obj;

            if (FacePersonFilterMode == FacePersonFilterMode.All)
            {
                return IsPersonSearchVisible(group);
            }

            if (FacePersonFilterMode == FacePersonFilterMode.NamedPersons && group.GroupingKind == FacePersonGroupingKind.NamedPerson)
            {
                return IsPersonSearchVisible(group);
            }

            if (FacePersonFilterMode == FacePersonFilterMode.UnnamedPersons && group.GroupingKind == FacePersonGroupingKind.UnnamedPerson && IsPersonSearchVisible(group))
            {
                return IsPersonSearchVisible(group);
            }

            return false;
        }

        /// <summary>
        /// With no search text every wrapper is visible; otherwise the person name must contain it.
        /// </summary>
        private bool IsPersonSearchVisible(CollectionViewGroupWrapper group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            return string.IsNullOrEmpty(SearchQuery) || IsMatchingStringFilter(group.PersonName);
        }

        #region selected items

        /// <summary>
        /// Copies the groups, selects their flattened items and rebuilds the map of virtual folder
        /// names to files. Named groups contribute only faces of that named person, other groups
        /// all their faces. Passing null throws from ToList.
        /// </summary>
        public void SetSelectedGroups(IEnumerable<CollectionViewGroupWrapper> value)
        {
            selectedGroups = value.ToList();
            InternalSetSelectedItems(FlattenGroups(SelectedGroups));

            string folderPath = "Photos\\Faces\\";
            SelectedFolderNameToFiles.Clear();
            foreach (var group in selectedGroups)
            {
                IEnumerable<FaceItemViewModel> items = null;
                if (group.GroupingKind == FacePersonGroupingKind.NamedPerson)
                {
                    items = group.Items.OfType<FaceItemViewModel>().Where(item => item.FaceKind == FaceState.NamePerson).ToList();
                }
                else
                {
                    items = group.Items.OfType<FaceItemViewModel>().ToList();
                }

                // if same person was previously selected, then items will already exist in the dictionary. Add items to such key instead of re-adding.
                if (SelectedFolderNameToFiles.ContainsKey(folderPath + group.PersonName))
                {
                    // Two groups with the same person name share one key; their items are merged
                    // and reduced to the first item per Uri, so a photo appears once under that
                    // name.
                    var existingItems = SelectedFolderNameToFiles[folderPath + group.PersonName].ToList();
                    existingItems.AddRange(items);
                    SelectedFolderNameToFiles[folderPath + group.PersonName] = existingItems.GroupBy(item => item.Uri).Select(g => g.First()).ToList();
                }
                else
                {
                    // A first-seen name gets its items reduced to one per Uri as well.
                    SelectedFolderNameToFiles.Add(folderPath + group.PersonName, items.OfType<IUIMediaItem>().GroupBy(item => item.Uri).Select(g => g.First()).ToList());
                }
            }

            ReportPropertyChanged("SelectedGroups");
        }

        /// <summary>
        /// Collects the items of each group into one composite collection; nested groups are
        /// flattened recursively. The group item lists themselves are added to Content rather than
        /// copied one by one.
        /// </summary>
        private static ObservableCompositeCollection<IUIMediaItem> FlattenGroups(System.Collections.IEnumerable groups)
        {
            ObservableCompositeCollection<IUIMediaItem> items = new ObservableCompositeCollection<IUIMediaItem>();

            foreach (CollectionViewGroup group in groups)
            {
                AddGroupItems(items, group.Items);
            }

            return items;
        }

        /// <summary>
        /// Same flattening for person wrappers, using each wrapper's item list.
        /// </summary>
        private static ObservableCompositeCollection<IUIMediaItem> FlattenGroups(IEnumerable<CollectionViewGroupWrapper> groups)
        {
            ObservableCompositeCollection<IUIMediaItem> items = new ObservableCompositeCollection<IUIMediaItem>();

            foreach (var group in groups)
            {
                AddGroupItems(items, group.Items);
            }

            return items;
        }

        /// <summary>
        /// Only the first entry decides whether a list holds subgroups or leaf items, so lists are
        /// assumed not to mix the two; null or empty lists are skipped.
        /// </summary>
        private static void AddGroupItems(ObservableCompositeCollection<IUIMediaItem> items, ReadOnlyObservableCollection<object> groupItems)
        {
            if (groupItems != null && groupItems.Count > 0)
            {
                if (groupItems[0] is CollectionViewGroup)
                {
                    items.Content.Add(FlattenGroups(groupItems));
                }
                else
                {
                    items.Content.Add(groupItems);
                }
            }
        }

        /// <summary>
        /// Flags the media info view model for a forced update, then applies the selection through
        /// the dispatcher, so selectedItems still holds the old selection until that queued call
        /// runs.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            CompositionHelper.Default.Container.GetExport<IMediaInfoViewModel>().Value.IsForceUpdate = true;

            Dispatcher.BeginInvoke((Action)(() =>
            {
                InternalSetSelectedItems(value);
            }));
        }

        /// <summary>
        /// Detaches from the previously watched source first so stale notifications stop. An
        /// observable value is copied with ToList and watched, so later changes copy it again; a
        /// plain sequence is kept as given, and null becomes the empty list. The cache is marked
        /// dirty before anything else.
        /// </summary>
        private void InternalSetSelectedItems(IEnumerable<IUIMediaItem> value)
        {
            isSelectedItemsCacheDirty = true;

            if (selectedItemCollectionChanged != null)
            {
                selectedItemCollectionChanged.CollectionChanged -= selectedItems_CollectionChanged;
                selectedItemCollectionChanged = null;
            }

            if (value != null)
            {
                selectedItemCollectionChanged = value as INotifyCollectionChanged;
                if (selectedItemCollectionChanged != null)
                {
                    selectedItems = value.ToList();
                    selectedItemCollectionChanged.CollectionChanged += selectedItems_CollectionChanged;
                }
                else
                {
                    selectedItems = value;
                }
            }
            else
            {
                selectedItems = EmptyItemsList;
            }

            OnSelectedItemsChanged();
        }

        /// <summary>
        /// Coalesces a burst of collection changes into one dispatcher callback: the first change
        /// schedules it, and later changes are ignored until it has run. The callback copies the
        /// sender again only if an observable selection is still being watched.
        /// </summary>
        private void selectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!isInternalSelectedItemsInvalid)
            {
                isInternalSelectedItemsInvalid = true;
                BeginInvoke((Action)(() =>
                {
                    isInternalSelectedItemsInvalid = false;

                    if (selectedItemCollectionChanged != null)
                    {
                        isSelectedItemsCacheDirty = true;
                        selectedItems = (sender as IEnumerable<IUIMediaItem>).ToList();
                        OnSelectedItemsChanged();
                    }
                }));
            }
        }

        /// <summary>
        /// Raises InternalSelectedItems; properties that declare it as a dependency follow from
        /// there.
        /// </summary>
        protected virtual void OnSelectedItemsChanged()
        {
            ReportPropertyChanged("InternalSelectedItems");
        }

        /// <summary>
        /// Subclasses supply the selection for the group layout; this base returns the empty list.
        /// </summary>
        public virtual IEnumerable<IUIMediaItem> GroupSelectedItems
        {
            get
            {
                return MainViewModelBase.EmptyItemsList;
            }
        }
        #endregion selected items

        /// <summary>
        /// Maps each grouping mode to its group description; Day uses the time description with its
        /// default format, and any other mode, Undefined included, throws.
        /// </summary>
        private static GroupDescription GetGroupDescription(FaceItemGroupingMode groupingMode)
        {
            switch (groupingMode)
            {
                case FaceItemGroupingMode.Person:
                    return new PersonGroupDescription();
                case FaceItemGroupingMode.Folder:
                    return new FolderGroupDescription();
                case FaceItemGroupingMode.Year:
                    return new ItemCreationTimeGroupDescription { Format = DateTimeGroupNameFormat.Year };
                case FaceItemGroupingMode.Month:
                    return new ItemCreationTimeGroupDescription { Format = DateTimeGroupNameFormat.Month };
                case FaceItemGroupingMode.Day:
                    return new ItemCreationTimeGroupDescription();
                case FaceItemGroupingMode.Recent:
                    return new RecentGroupDescription();
                case FaceItemGroupingMode.FaceKind:
                    return new FaceKindDescription();
                case FaceItemGroupingMode.FaceKey:
                    return new FaceKeyDescription();
                case FaceItemGroupingMode.PersonKey:
                    return new PersonKeyDescription();
                case FaceItemGroupingMode.UnnamedFaceState:
                    return new UnnamedFaceStateDescription();
                default:
                    throw new ArgumentException("Unsupported grouping mode");
            }
        }

        /// <summary>
        /// With no selected groups the mode is Undefined. With one group, the first selected face,
        /// or the group's first face when none is selected, decides: unnamed gives
        /// UnnamedFaceState, anything else FaceKind. With several groups the selection is narrowed
        /// to named faces, queued through SetSelectedItems, and Person grouping is used; an empty
        /// list gives Undefined.
        /// </summary>
        private FaceItemGroupingMode GetFaceGroupingMode()
        {
            if (selectedGroups == null)
            {
                return FaceItemGroupingMode.Undefined;
            }

            if (selectedGroups.Count == 1)
            {
                FaceItemViewModel facesItem = selectedItems.FirstOrDefault() as FaceItemViewModel;
                if (facesItem == null)
                {
                    facesItem = selectedGroups.First().Items.FirstOrDefault() as FaceItemViewModel;
                }

                if (facesItem != null && facesItem.FaceKind == FaceState.UnnamedPerson)
                {
                    return FaceItemGroupingMode.UnnamedFaceState;
                }

                return FaceItemGroupingMode.FaceKind;
            }

            if (selectedGroups.Count > 1)
            {
                var vaildItems = selectedItems.Where(item => ((FaceItemViewModel)item).FaceKind == FaceState.NamePerson);
                SetSelectedItems(vaildItems.ToArray());
                return FaceItemGroupingMode.Person;
            }

            return FaceItemGroupingMode.Undefined;
        }

        /// <summary>
        /// Sets the photo or thumbnail display flag on every face; a null or empty list is left
        /// alone.
        /// </summary>
        private static void UpdateThumbnailMode(IEnumerable<FaceItemViewModel> faceItems, bool isFullPhoto)
        {
            if (faceItems.IsNullOrEmpty())
            {
                return;
            }

            faceItems.ToList().ForEach(item => item.IsPhotoView = isFullPhoto);
        }

        /// <summary>
        /// Face stack controls: only the person filter is shown, stack faces use thumbnails, and
        /// the face filter returns to All, which moves the filter view and reapplies the item
        /// filter.
        /// </summary>
        protected void ResetFaceStackView()
        {
            IsFilterVisible = false;
            IsGroupingVisible = false;
            IsPersonFilterVisible = true;
            UpdateThumbnailMode(StackCollection, false);

            faceItemFilterModes.MoveCurrentToFirst();

            ReportPropertyChanged("Title");
        }

        /// <summary>
        /// Grouping controls appear only when the detail collection holds items, and the faces take
        /// the current photo or thumbnail setting.
        /// </summary>
        private void ResetFaceGroupView()
        {
            IsFilterVisible = false;
            IsGroupingVisible = DetailCollection != null ? DetailCollection.Any() : false;
            IsPersonFilterVisible = false;
            UpdateThumbnailMode(DetailCollection, IsFullPhotoView);
            ReportPropertyChanged("Title");
        }

        /// <summary>
        /// In the face detail layouts only the person filter is hidden; IsFilterVisible keeps the
        /// value set by InternalBuildFaceDetailView.
        /// </summary>
        private void ResetControls()
        {
            if (IsFaceStackView)
            {
                ResetFaceStackView();
            }
            else
            {
                IsPersonFilterVisible = false;

                if (IsGroupDetailView)
                {
                    ResetFaceGroupView();
                }
            }
        }

        /// <summary>
        /// Switches between the photo and thumbnail variant of the current layout family and
        /// updates the faces; the stack and other modes are left unchanged.
        /// </summary>
        private void ToggleFacePhotoView()
        {
            if (IsGroupDetailView)
            {
                FaceItemViewMode = isFullPhotoView ? FaceItemViewMode.FacesGroupPhoto : FaceItemViewMode.FacesGroupThumbnail;
                UpdateThumbnailMode(DetailCollection, isFullPhotoView);
            }
            else if (IsFaceDetailView)
            {
                FaceItemViewMode = isFullPhotoView ? FaceItemViewMode.FacePhotos : FaceItemViewMode.FaceThumbnail;
                UpdateThumbnailMode(DetailCollection, isFullPhotoView);
            }
        }

        /// <summary>
        /// In photo view, a face detail view whose first face belongs to an unnamed person gets its
        /// size from the auto-size converter; other photo views use a square of the main thumbnail
        /// size. Thumbnail view converts the zoom size through the zoom converter.
        /// </summary>
        [PropertyDependency("IsFullPhotoView")]
        public Size? FaceItemSize
        {
            get
            {
                if (IsFullPhotoView)
                {
                    if (IsFaceDetailView)
                    {
                        var firstItem = DetailCollection.FirstOrDefault();
                        if (firstItem != null && firstItem.FaceKind == FaceState.UnnamedPerson)
                        {
                            return autoSizeThumbnailToScaleConverter.Convert(mainViewModel.ThumbnailSize, typeof(FacesBrowsingViewModelBase), 0, CultureInfo.CurrentCulture) as Size?;
                        }
                    }

                    return new Size(mainViewModel.ThumbnailSize, mainViewModel.ThumbnailSize);
                }
                else
                {
                    return zoomSizeToSizeConverter.Convert(mainViewModel.ThumbnailSize, typeof(FacesBrowsingViewModelBase), 28, CultureInfo.CurrentCulture) as Size?;
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the main view model and both
        /// converters exist before any property is read.
        /// </summary>
        private readonly IMainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
        private readonly ZoomSizeToSizeConverter zoomSizeToSizeConverter = new ZoomSizeToSizeConverter();
        private readonly AutoSizeThumbnailToScaleConverter autoSizeThumbnailToScaleConverter = new AutoSizeThumbnailToScaleConverter();

        /// <summary>
        /// Switches to the stack layout, resets its controls and requests a reload, forced when a
        /// pending change requires it. The query itself runs later, once the library adapter is
        /// idle.
        /// </summary>
        public void BuildFaceStackCollectionView()
        {
            if (FaceItemViewMode != FaceItemViewMode.FaceStack)
            {
                FaceItemViewMode = FaceItemViewMode.FaceStack;
            }

            ResetControls();
            BeginUpdateQuery((IsForceUpdated ? UpdateQueryMode.Force : UpdateQueryMode.Default));
            IsForceUpdated = false;
        }

        /// <summary>
        /// Opens the detail view only from the face stack; calls in any other layout are ignored.
        /// </summary>
        public void BuildFaceDetailView()
        {
            if (FaceItemViewMode != FaceItemViewMode.FaceStack)
            {
                return;
            }

            InternalBuildFaceDetailView();
        }

        /// <summary>
        /// If any selected group is a named person, unnamed groups are dropped; a lone unnamed
        /// group is accepted, and several unnamed groups open nothing. For example, selecting named
        /// Anna plus an unnamed person narrows the selection to Anna, reselects her faces and
        /// raises SelectedGroups before the grouping mode is chosen.
        /// </summary>
        protected void InternalBuildFaceDetailView()
        {
            if (SelectedGroups.IsNullOrEmpty())
            {
                return;
            }

            bool isUnnamedPersonSelected = false;
            IList<CollectionViewGroupWrapper> newList = null;
            if (SelectedGroups.Any(group => group.GroupingKind == FacePersonGroupingKind.NamedPerson))
            {
                newList = SelectedGroups.Where(group => group.GroupingKind == FacePersonGroupingKind.NamedPerson).ToList();
            }
            else if (SelectedGroups.Count() == 1)
            {
                newList = SelectedGroups;
                isUnnamedPersonSelected = true;
            }
            else
            {
                return;
            }

            if (newList.Count() != SelectedGroups.Count())
            {
                selectedGroups = newList;
                InternalSetSelectedItems(FlattenGroups(SelectedGroups));
                ReportPropertyChanged("SelectedGroups");
            }

                // Undefined here means no usable selection, so the view stays as it is.
                var groupingMode = GetFaceGroupingMode();

                if (groupingMode == FaceItemGroupingMode.Undefined)
                {
                    return;
                }

                // With one group the face filter is shown and every person leaves filter-person
                // mode; with several groups every person is marked as a filter person and the face
                // filter is hidden.
                if (!selectedItems.IsNullOrEmpty())
                {
                    if (selectedGroups.Count == 1)
                    {
                        IsFilterVisible = true;
                        var facesItemList = selectedItems.OfType<FaceItemViewModel>().ToList();
                        facesItemList.ForEach(face => face.Person.IsFilterPerson = false);

                        if (isUnnamedPersonSelected)
                        {
                            // For an unnamed person the key face is the root of the state
                            // calculation: it gets its own state first and is removed from the
                            // list, then the remaining faces take their state from the faces they
                            // matched.
                            var personKeyFaceItem = selectedGroups.First().KeyItem;

                            if (personKeyFaceItem == null || !facesItemList.Contains(personKeyFaceItem))
                             {
                                // don't allow user to show one person without its key face
                                return;
                            }
                            personKeyFaceItem.CalculateUnnamedFaceState(true);
                            facesItemList.Remove(personKeyFaceItem);

                            CalculateStateForUnnamedFaces(personKeyFaceItem, facesItemList);
                        }
                    }
                    else if (selectedGroups.Count > 1)
                    {
                        IsFilterVisible = false;
                        selectedItems.OfType<FaceItemViewModel>().ToList().ForEach(face => face.Person.IsFilterPerson = true);
                    }

                    // Changing the view mode here runs the view-mode handler before the new
                    // collection is built and installed below.
                    FaceItemViewMode = IsFullPhotoView ? FaceItemViewMode.FacePhotos : FaceItemViewMode.FaceThumbnail;
                    ResetControls();
                }
                else
                {
                    return;
                }

            // Builds and installs the grouped, sorted detail view from the selected faces,
            // remembers them as the selected person items, and queues selection of the first face.
            var selectedItemList = selectedItems.OfType<FaceItemViewModel>().ToList();
            var collectionView = BuildFaceCollectView(selectedItemList, groupingMode, isUnnamedPersonSelected);
            ResetDetailCollectionView(collectionView);

            selectedPersonItems = selectedItemList;

            ReportPropertyChanged("Title");

            SetSelectedItems(new[]{selectedItems.First()});
            ReportPropertyChanged("CanChangeMediaItemDisplayMode");
        }

        /// <summary>
        /// The sort keys go both to the custom sort and to the view's SortDescriptions, so
        /// ISelectionProvider.SortDescription reports the first key. Each face gets the current
        /// photo or thumbnail flag before it is added, so the view receives items in the right
        /// mode; a null list throws.
        /// </summary>
        private ICollectionView BuildFaceCollectView(IEnumerable<FaceItemViewModel> list, FaceItemGroupingMode groupingMode, bool isUnnamedPersonSelected)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            var groupDescription = GetGroupDescription(groupingMode);
            var sortDescriptions = FaceDetailSortDescriptions(isUnnamedPersonSelected);

            var tempCollection = new CustomObservableCollection<FaceItemViewModel>();
            CustomCollectionView collectionView = new CustomCollectionView(tempCollection,
                                                                        new DefaultCustomGroupFactory(false, groupDescription),
                                                                        new CustomSort(sortDescriptions),
                                                                        false);
            foreach (var item in sortDescriptions)
            {
                collectionView.SortDescriptions.Add(item);
            }

            foreach (var item in list)
            {
                item.IsPhotoView = IsFullPhotoView;
            }

            tempCollection.AddRange(list);

            return collectionView;
        }

        /// <summary>
        /// Positive keys are named persons; negative keys encode an unnamed person as the bitwise
        /// complement, so -6 means unnamed person 5; zero does nothing. A person already in the
        /// stack is shown from its group; otherwise the faces are loaded from the library. The new
        /// query id makes any running query stale.
        /// </summary>
        protected void InternalBuildFaceDetailView(long key)
        {
            if (key == 0)
            {
                return;
            }

            var isUnnamedPersonSelected = key < 0;
            var personKey = isUnnamedPersonSelected ? ~key : key;
            CollectionViewGroupWrapper groupWrapper = null;
            ObservableCollection<CollectionViewGroupWrapper> collection = personCollection;
            if (collection != null)
            {
                groupWrapper = collection.Where(person => person.PersonKey == personKey).FirstOrDefault(); ;
            }

            IsFilterVisible = true;
            if (groupWrapper != null)
            {
                InternalBuildFaceDetailView(groupWrapper.Items.OfType<FaceItemViewModel>(), isUnnamedPersonSelected);
            }
            else
            {
                // The old detail view is removed at once, and the new one is built when the last
                // chunk arrives.
                ResetDetailCollectionView(null);

                CustomObservableCollection<FaceItemViewModel> tempCollection = new CustomObservableCollection<FaceItemViewModel>();

                Trace.TraceInformation("ExecuteQuery for FaceItem");

                int queryId = GenerateNextQueryId();
                QueryStarted();

                ReportPropertyChanged("CanChangeMediaItemDisplayMode");
                LibraryAdapter.BeginInvoke(mediaLibrary =>
                {
                    // QueryStarted above is paired with QueryFinished from AddItemsInChunks'
                    // finally block, or with the one posted directly when the person is missing.
                    Person2 person = Person2.GetPerson(mediaLibrary.Entities, personKey);
                    // If the person no longer exists, no chunks are added. QueryStarted above is
                    // then matched by the QueryFinished posted here.
                    if (person == null)
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(QueryFinished));
                        return;
                    }

                    var facesPerson = new FacesPersonViewModel
                    {
                        PersonKey = person.PKPerson,
                        PersonName = person.PersonName,
                        PersonKeyFaceKey = person.FKKeyFace
                    };

                    var query = OnePersonQuery(mediaLibrary.Entities, person);
                    // Loads without filling the face cache. Each chunk is attached to a single
                    // person view model shared by every face, and the detail view is built once
                    // the final chunk has arrived.
                    AddItemsInChunks(queryId, tempCollection, query.GetEnumerator(), false, (chunkItems, isLastChunk) =>
                    {
                        facesPerson.AddFaces(chunkItems);
                        foreach (var item in chunkItems)
                        {
                            item.Person = facesPerson;
                        }

                        UpdateCollection(chunkItems);

                        if (isLastChunk)
                        {
                            InternalBuildFaceDetailView(tempCollection, isUnnamedPersonSelected);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// The key face is the first face for an unnamed person, or the face whose key equals the
        /// person's key face for a named one. Unnamed faces then get states computed from that
        /// root; the view is grouped by unnamed state or face kind and sorted, and the key face is
        /// selected when it was found.
        /// </summary>
        private void InternalBuildFaceDetailView(IEnumerable<FaceItemViewModel> list, bool isUnnamedPersonSelected)
        {
            var firstItem = isUnnamedPersonSelected ? list.FirstOrDefault() : list.FirstOrDefault(item => item.FaceKey == item.Person.PersonKeyFaceKey);

            FaceItemGroupingMode groupingMode = FaceItemGroupingMode.Undefined;
            ICollectionView collectionView = null;

            if (isUnnamedPersonSelected && firstItem != null)
            {
                firstItem.Person.IsFilterPerson = false;

                var facesItemList = list.ToList();
                firstItem.CalculateUnnamedFaceState(true, null);
                facesItemList.Remove(firstItem);

                CalculateStateForUnnamedFaces(firstItem, facesItemList);
            }

            groupingMode = isUnnamedPersonSelected ? FaceItemGroupingMode.UnnamedFaceState : FaceItemGroupingMode.FaceKind;

            collectionView = BuildFaceCollectView(list, groupingMode, isUnnamedPersonSelected);
            ResetDetailCollectionView(collectionView);

            selectedPersonItems = list.ToList();

            if (firstItem != null)
            {
                SetSelectedItems(new IUIMediaItem[] { firstItem });
            }

            ReportPropertyChanged("Title");
            ReportPropertyChanged("CanChangeMediaItemDisplayMode");
        }

        /// <summary>
        /// Walks the match links breadth first from the given face: every face in items whose
        /// matched face key equals the current face's key gets its state relative to that face and
        /// is queued in turn. With root R, faces A and B matching R and C matching A, states are
        /// set in the order A, B, C. Faces linked to no visited face keep their state.
        /// </summary>
        private static void CalculateStateForUnnamedFaces(FaceItemViewModel faceItem, IList<FaceItemViewModel> items)
        {
            if (faceItem == null)
            {
                return;
            }

            List<FaceItemViewModel> pendingFaceItems = new List<FaceItemViewModel>() { faceItem };
            int counter = 0;
            do
            {
                var currentItem = pendingFaceItems[counter];
                var calculationGroup = items.Where(item => item.MatchedFaceKey == currentItem.FaceKey).ToList();

                if (calculationGroup.Any())
                {
                    calculationGroup.ForEach(item => item.CalculateUnnamedFaceState(false, currentItem));
                    pendingFaceItems.AddRange(calculationGroup);
                }
                counter++;
            }
            while (counter < pendingFaceItems.Count);
        }

        /// <summary>
        /// Keeps the current group variant or opens the thumbnail one, then stores the grouping
        /// mode and group key before requesting a forced query, which reads both later. If the
        /// stack has never been filled, the next stack build is forced too.
        /// </summary>
        public void BuildGroupDetailCollectionView(long groupKey, FaceItemGroupingMode groupingMode)
        {
            if (FaceItemViewMode != FaceItemViewMode.FacesGroupThumbnail && FaceItemViewMode != FaceItemViewMode.FacesGroupPhoto)
            {
                FaceItemViewMode = FaceItemViewMode.FacesGroupThumbnail;
            }

            faceItemGroupingMode = groupingMode;
            ResetControls();

            currentGroupKey = groupKey;
            BeginUpdateQuery(UpdateQueryMode.Force);
            if (StackCollection.IsNullOrEmpty())
            {
                IsForceUpdated = true;
            }
        }

        /// <summary>
        /// In the stack layout a new stack view counts as building until its last chunk, and fresh
        /// person collections and views are created; the person filter mode is reset so
        /// UpdatePersonFilter filters the new views. Detail layouts swap the detail view; other
        /// modes install nothing.
        /// </summary>
        private void SetCurrentCollectionView(ICollectionView collectionView)
        {
            if (IsFaceStackView)
            {
                ++buildFaceStackViewReference;

                StackCollectionView = collectionView;

                personCollection = new ObservableCollection<CollectionViewGroupWrapper>();
                namedpersonCollection = new ObservableCollection<CollectionViewGroupWrapper>();
                NamedPersonCollectionView = CollectionViewSource.GetDefaultView(namedpersonCollection);
                NamedPersonCollectionView.GroupDescriptions.Add(new FaceStackGroupDescription());

                unnamedpersonCollection = new ObservableCollection<CollectionViewGroupWrapper>();
                UnnamedPersonCollectionView = CollectionViewSource.GetDefaultView(unnamedpersonCollection);
                UnnamedPersonCollectionView.GroupDescriptions.Add(new FaceStackGroupDescription());

                prePersonFilterMode = FacePersonFilterMode.Undefined;
                UpdatePersonFilter();
                ReportPropertyChanged("HasUnnamedPerson");
            }
            else if (IsFaceDetailView || IsGroupDetailView)
            {
                ResetDetailCollectionView(collectionView);
            }

            ReportPropertyChanged("CanChangeMediaItemDisplayMode");
        }

        /// <summary>
        /// Queues the notification so it is raised after the collection change has finished.
        /// </summary>
        private void PersonCollectionView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                ReportPropertyChanged("CanChangeMediaItemDisplayMode");
            }));
        }

        /// <summary>
        /// The handler is moved from the old view to the new one so only the installed view raises
        /// notifications; the filter is then reapplied because its target changed.
        /// </summary>
        private void ResetDetailCollectionView(ICollectionView collectionView)
        {
            if (DetailCollectionView != null)
            {
                DetailCollectionView.CollectionChanged -= DetailCollectionView_CollectionChanged;
            }

            DetailCollectionView = collectionView;

            if (DetailCollectionView != null)
            {
                DetailCollectionView.CollectionChanged += DetailCollectionView_CollectionChanged;
            }

            UpdateFilter();
        }

        /// <summary>
        /// Queues notifications for every property derived from the detail items, raised after the
        /// collection change has completed.
        /// </summary>
        private void DetailCollectionView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                ReportPropertyChanged(new string[] {"GroupPersonsCollection" ,"InternalSelectedItems", "IsDetailViewWithItem", "CanChangeMediaItemDisplayMode", "FaceItemSize"});
            }));
        }

        /// <summary>
        /// True for the main browsing mode, the face stack and both face detail variants; group and
        /// message modes are excluded.
        /// </summary>
        protected static bool CheckIsMainFaceBrowsingMode(FaceItemViewMode mode)
        {
            return mode == FaceItemViewMode.FaceMainBrowsing || mode == FaceItemViewMode.FaceStack ||
                    mode == FaceItemViewMode.FaceThumbnail || mode == FaceItemViewMode.FacePhotos;
        }

        #endregion

        #region private methods

        #region query

        /// <summary>
        /// Reads face groups whose sorting mode value is below 2 and projects them into group view
        /// models; null entities give a null query.
        /// </summary>
        protected static IQueryable<FacesGroupViewModel> GroupQuery(Entities entities)
        {
            if (entities == null)
            {
                return null;
            }

            var query = from faceGroup in entities.FaceGroup2
                        where faceGroup.SortingMode < 2
                        select new FacesGroupViewModel()
                        {
                            GroupKey = faceGroup.PKGroup,
                            GroupName = faceGroup.GroupName,
                            SortingMode = (FaceGroupSortingMode)faceGroup.SortingMode
                        };

            return query;
        }

        /// <summary>
        /// Picks the source: the faces of one group in the group layout with a group key, the faces
        /// of the selected persons in the face detail layout, and the base face query otherwise. A
        /// face detail layout without selected persons leaves no query and throws. Ordering follows
        /// the grouping mode, and modes not listed, including FaceKey and UnnamedFaceState, throw.
        /// </summary>
        private IOrderedQueryable<FaceItemViewModel> BuildQuery(Entities entities, FaceItemGroupingMode groupingMode, long groupKey)
        {
            IQueryable<FaceItemViewModel> query = null;

            if (groupKey != -1 && IsGroupDetailView)
            {
                query = GroupFacesQuery(entities, groupKey);
            }
            else if (IsFaceDetailView)
            {
                var personKeys = SelectedPersonItems.IsNullOrEmpty() ? null : SelectedPersonItems.Select(item => item.PersonKey).Distinct();
                if (!personKeys.IsNullOrEmpty())
                {
                    query = DetailFacesQuery(entities, personKeys);
                }
            }
            else
            {
                query = BaseQuery(entities);
            }

            if (query == null)
            {
                throw new ArgumentException("query is null");
            }

            IOrderedQueryable<FaceItemViewModel> orderedQuery;
            switch (groupingMode)
            {
                case FaceItemGroupingMode.Person:
                    orderedQuery = query.OrderBy(item => item.PersonName);
                    break;
                case FaceItemGroupingMode.Folder:
                    orderedQuery = query.OrderBy(item => item.EventName).ThenBy(item => item.RawFileName);
                    break;
                case FaceItemGroupingMode.Year:
                case FaceItemGroupingMode.Month:
                case FaceItemGroupingMode.Day:
                    orderedQuery = query.OrderBy(item => item.ItemCreationTime);
                    break;
                case FaceItemGroupingMode.Recent:
                    orderedQuery = query.OrderByDescending(item => item.ItemCreationTime);
                    break;
                case FaceItemGroupingMode.FaceKind:
                    orderedQuery = query.OrderBy(item => item.PersonName).ThenByDescending(item => item.FaceKindAsNumber);
                    break;
                case FaceItemGroupingMode.PersonKey:
                    orderedQuery = query.OrderBy(item => item.PersonKindAsNumber).ThenBy(item => item.PersonName).ThenBy(item => item.PersonKey);
                    break;
                default:
                    throw new ArgumentException("Unsupported grouping mode");
            }

            return orderedQuery;
        }

        /// <summary>
        /// Runs on the dispatcher: it builds the collection view, installs it and applies the
        /// filter before any data arrives. Only the group layout sorts through the view; the other
        /// layouts rely on grouping and query order. Loading then moves to the library adapter's
        /// thread.
        /// </summary>
        private void ExecuteQuery(int queryId, FaceItemGroupingMode groupingMode)
        {
            GroupDescription groupDescription = null;
            SortDescriptionCollection sortDescriptions = new SortDescriptionCollection();

            if (IsGroupDetailView)
            {
                sortDescriptions = PersonGroupSortDescriptions();
                groupDescription = new ImageVideoGroupDescription(string.Empty);
            }
            else
            {
                groupDescription = GetGroupDescription(groupingMode);
            }

            var collection = new CustomObservableCollection<FaceItemViewModel>();

            CustomCollectionView collectionView = new CustomCollectionView(collection,
                                                                        new DefaultCustomGroupFactory(!IsGroupDetailView, groupDescription),
                                                                        new CustomSort(sortDescriptions),
                                                                        false);

            SetCurrentCollectionView(collectionView);
            UpdateFilter();

            Trace.TraceInformation("ExecuteQuery for FaceItem");

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                bool isQueryAll = false;
                List<FaceItemViewModel> valueList = new List<FaceItemViewModel>();
                // The group layout always queries the library, because its faces come from a group
                // query rather than the face cache.
                if (allFaceCache.IsNullOrEmpty() || IsGroupDetailView)
                {
                    isQueryAll = true;
                    var query = BuildQuery(mediaLibrary.Entities, groupingMode, currentGroupKey);
                    AddItemsInChunks(queryId, collection, query.GetEnumerator(), isQueryAll, (chunkItems, isLastChuck) =>
                    {
                        UpdateCollection(chunkItems);
                    });
                }
                else
                {
                    // In folder mode the keys of cached faces inside the folder are collected once
                    // per path; later visits to the same folder reuse the index until the cache is
                    // reset.
                    if (IsFolderBrowsingMode)
                    {
                        List<long> keys;
                        if (!_folderFaceIndex.TryGetValue(CurrentFolderPath, out keys))
                        {
                            keys = new List<long>();
                            _folderFaceIndex[CurrentFolderPath] = keys;
                            foreach (var kvp in allFaceCache)
                            {
                                // Folder membership: drive name plus folder name lies in
                                // CurrentFolderPath or under it, ignoring case. This same test is
                                // used when filling the cache.
                                if ((kvp.Value.RawDriveName + kvp.Value.RawFolderName).IsInsideFolder(CurrentFolderPath))
                                {
                                    keys.Add(kvp.Key);
                                }
                            }
                        }

                        foreach (var key in keys)
                        {
                            FaceItemViewModel item;
                            if (allFaceCache.TryGetValue(key, out item))
                            {
                                valueList.Add(item);
                            }
                        }
                    }
                    else
                    {
                        valueList.AddRange(allFaceCache.Select(item => item.Value).ToList());
                    }

                    AddItemsInChunks(queryId, collection, valueList.GetEnumerator(), isQueryAll, (chunkItems, isLastChuck) =>
                    {
                        UpdateCollection(chunkItems);
                    });
                }
            });
        }

        /// <summary>
        /// Runs on the library thread and reads up to 400 items per chunk, posting each chunk to
        /// the dispatcher at Background priority. With 1000 items the chunks hold 400, 400 and 200,
        /// the last one flagged as final; with exactly 800, a third empty chunk carries the final
        /// flag. QueryFinished is posted in the finally block, so early returns keep the
        /// running-query count balanced.
        /// </summary>
        private void AddItemsInChunks(int queryId, CustomObservableCollection<FaceItemViewModel> collection, IEnumerator<FaceItemViewModel> enumerator, bool isQueryAll, Action<IEnumerable<FaceItemViewModel>, bool> chunkCallback)
        {
            try
            {
                bool firstChunk = true;
                bool lastChunk = false;

                do
                {
                    //  If the Initialize routine has timeout while re-initialing, clear the cache to avoid having old values
                    if (IsInitializeCanceled)
                    {
                        if (isQueryAll)
                        {
                            allFaceCache.Clear();
                        }
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            IsLoading = false;
                            IsInitializeCanceled = false;
                        }));
                        return;
                    }

                    var chunkItems = new List<FaceItemViewModel>(400);
                    for (int i = 0; i < 400; i++)
                    {
                        // A newer query id means this load has been superseded; it stops reading.
                        if (queryId < currentQueryId)
                        {
                            return;
                        }

                        if (IsInitializeCanceled)
                        {
                            if (isQueryAll)
                            {
                                allFaceCache.Clear();    //  Clear Cache so that old values are not persisted into the screen
                            }
                            Dispatcher.BeginInvoke((Action)(() =>
                            {
                                IsLoading = false;
                                IsInitializeCanceled = false;
                            }));
                            return;
                        }

                        if (enumerator.MoveNext())
                        {
                            // While filling the cache outside the group layout every face enters
                            // the cache, but only faces inside the current folder go into the
                            // visible chunk, so one full read serves every later folder. A face
                            // key already in the cache makes Add throw.
                            if (isQueryAll && !IsGroupDetailView)
                            {
                                if (!IsFolderBrowsingMode || (enumerator.Current.RawDriveName + enumerator.Current.RawFolderName).IsInsideFolder(CurrentFolderPath))
                                {
                                    chunkItems.Add(enumerator.Current);
                                }

                                allFaceCache.Add(enumerator.Current.FaceKey, enumerator.Current);
                            }
                            else
                            {
                                chunkItems.Add(enumerator.Current);
                            }
                        }
                        else
                        {
                            lastChunk = true;
                            break;
                        }
                    }

                    // The chunk flags are passed as delegate arguments, so each callback sees the
                    // values from when it was posted even though firstChunk changes right after.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action<bool, bool, List<FaceItemViewModel>>)((isFirstChunk, isLastChunk, cachedItems) =>
                    {
                        // The collection is cleared only when the first chunk arrives, so the
                        // previous content stays visible until new data replaces it.
                        if (isFirstChunk)
                        {
                            collection.Clear();
                        }
                        foreach (var item in cachedItems)
                        {
                            // A chunk of a superseded query is dropped on arrival, and the
                            // building count is lowered so the replaced stack view does not stay
                            // marked as loading.
                            if (queryId < currentQueryId)
                            {
                                if (buildFaceStackViewReference > 0)
                                {
                                    --buildFaceStackViewReference;
                                }

                                return;
                            }

                            if (IsInitializeCanceled)
                            {
                                if (isQueryAll)
                                {
                                    allFaceCache.Clear();    //  Clear Cache so that old values are not persisted into the screen
                                }
                                IsLoading = false;
                                IsInitializeCanceled = false;
                                return;
                            }

                            if (IsFaceDetailView || IsGroupDetailView)
                            {
                                item.IsPhotoView = IsFullPhotoView;
                            }
                        }
                        // After adding, the caller's per-chunk callback runs and the controls are
                        // reset; the final chunk ends the stack build, rebuilds the person lists
                        // and records the finished query id.
                        collection.AddRange(cachedItems);

                        if (chunkCallback != null)
                        {
                            chunkCallback(cachedItems, isLastChunk);
                        }

                        ResetControls();

                        if (isLastChunk)
                        {
                            if (buildFaceStackViewReference > 0)
                            {
                                --buildFaceStackViewReference;
                            }

                            RefreshPersonCollection();

                            if (lastFinishedQueryId < queryId)
                            {
                                lastFinishedQueryId = queryId;
                            }
                        }

                    }), firstChunk, lastChunk, chunkItems);
                    firstChunk = false;
                }
                while (enumerator.Current != null);
            }
            finally
            {
                enumerator.Dispose();
                Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(QueryFinished));
            }
        }

        /// <summary>
        /// Only the first running query raises the change and sets IsLoading on the application
        /// dispatcher; further queries just raise the count. Example: BeginUpdateQuery counts 1,
        /// UpdateQuery counts 2, BeginUpdateQuery's own finish drops to 1, and the load's finally
        /// drops to 0, so IsLoading stays true across the whole sequence.
        /// </summary>
        protected void QueryStarted()
        {
            if (Interlocked.Increment(ref numberOfRunningQueries) == 1)
            {
                ReportPropertyChanged("IsQueryRunning");

                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    IsLoading = true;
                    OnQueryStarted();
                }));
            }
        }

        /// <summary>
        /// Only the last finishing query raises the change and clears IsLoading and the cancel
        /// flag.
        /// </summary>
        protected void QueryFinished()
        {
            if (Interlocked.Decrement(ref numberOfRunningQueries) == 0)
            {
                ReportPropertyChanged("IsQueryRunning");

                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    IsLoading = false;
                    IsInitializeCanceled = false;
                    OnQueryFinished();
                }));
            }
        }

        protected virtual void OnQueryStarted()
        {
        }
        protected virtual void OnQueryFinished()
        {
        }

        /// <summary>
        /// Counts the query as running at once, waits until the library adapter is idle, then
        /// returns to the dispatcher to run UpdateQuery, which works on view state, and finishes
        /// its own count.
        /// </summary>
        protected void BeginUpdateQuery(UpdateQueryMode updateQueryMode)
        {
            QueryStarted();

            LibraryAdapter.BeginInvoke(DispatcherPriority.ApplicationIdle, mediaLibrary =>
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    UpdateQuery(updateQueryMode);
                    QueryFinished();
                }));
            });
        }

        /// <summary>
        /// Without a library nothing runs. The stack always groups by person key and a
        /// single-person face detail view by face kind. Identical parameters skip the reload unless
        /// the mode is Force or FolderChanged. The cache is kept for folder changes and group
        /// layouts and cleared otherwise, and a new query id makes older loads stale.
        /// </summary>
        private void UpdateQuery(UpdateQueryMode updateQueryMode)
        {
            if (!LibraryAdapter.IsLibraryAvailable)
            {
                return;
            }

            var parameters = GetEffectiveQueryParameters();

            if (IsFaceDetailView && !selectedGroups.IsNullOrEmpty() && selectedGroups.Count == 1)
            {
                parameters.GroupingMode = FaceItemGroupingMode.FaceKind;
            }
            else if (IsFaceStackView)
            {
                parameters.GroupingMode = FaceItemGroupingMode.PersonKey;
            }

            if (parameters.Equals(currentQueryParameters) && updateQueryMode != UpdateQueryMode.Force && updateQueryMode != UpdateQueryMode.FolderChanged)
            {
                return;
            }

            if (updateQueryMode != UpdateQueryMode.FolderChanged && !IsGroupDetailView)
            {
                ResetCache();
            }

            currentQueryParameters = parameters;
            int queryId = GenerateNextQueryId();
            QueryStarted();
            ExecuteQuery(queryId, parameters.GroupingMode);
        }

        /// <summary>
        /// Collects the state that decides whether a new query is needed: grouping mode,
        /// offline-file hiding and group key.
        /// </summary>
        private QueryParameters GetEffectiveQueryParameters()
        {
            QueryParameters parameters = new QueryParameters
                                         {
                                             IsActiveQuery = true,
                                             GroupingMode = faceItemGroupingMode,
                                             HideOfflineFiles = hideOfflineFiles,
                                             GroupKey = currentGroupKey,
                                         };

            return parameters;
        }

        /// <summary>
        /// Interlocked keeps ids unique when requested from different threads.
        /// </summary>
        private int GenerateNextQueryId()
        {
            return Interlocked.Increment(ref currentQueryId);
        }

        /// <summary>
        /// Hook called with each delivered chunk on the dispatcher; the base does nothing.
        /// </summary>
        protected virtual void UpdateCollection(IEnumerable<FaceItemViewModel> collection)
        {
        }

        #endregion

        /// <summary>
        /// Rebuilds the person lists from the stack view's groups, ordered by person kind number,
        /// name and key of each group's first face, so named persons come first. Each unnamed
        /// wrapper with a key face gets its face states computed from that face over the faces
        /// after the first one. After all wrappers exist, a second pass runs the same calculation
        /// again for each unnamed wrapper.
        /// </summary>
        private void RefreshPersonCollection()
        {
            if (IsFaceStackView)
            {
                if (personCollection != null)
                {
                    personCollection.Clear();
                    namedpersonCollection.Clear();
                    unnamedpersonCollection.Clear();

                    foreach (CollectionViewGroup group in StackCollectionView.Groups.OfType<CollectionViewGroup>()
                                                              // ascending so named persons come before unnamed persons
                                                              .OrderBy(personGroup => ((FaceItemViewModel)personGroup.Items[0]).PersonKindAsNumber)
                                                              .ThenBy(personGroup => ((FaceItemViewModel)personGroup.Items[0]).PersonName)
                                                              .ThenBy(personGroup => ((FaceItemViewModel)personGroup.Items[0]).PersonKey))
                    {
                        CollectionViewGroupWrapper groupWrapper = new CollectionViewGroupWrapper(group);

                        personCollection.Add(groupWrapper);

                        if (groupWrapper.GroupingKind == FacePersonGroupingKind.NamedPerson)
                        {
                            namedpersonCollection.Add(groupWrapper);
                        }
                        else
                        {
                            unnamedpersonCollection.Add(groupWrapper);
                            if (groupWrapper.KeyItem != FaceItemViewModel.Empty)
                            {
                                groupWrapper.KeyItem.CalculateUnnamedFaceState(true, null);
                                CalculateStateForUnnamedFaces(groupWrapper.KeyItem, groupWrapper.Items.OfType<FaceItemViewModel>().Skip(1).ToList());
                            }
                        }
                    }

                    var unnamedPersonItems = (from CollectionViewGroupWrapper person in personCollection
                                              where person.GroupingKind == FacePersonGroupingKind.UnnamedPerson && person.KeyItem != FaceItemViewModel.Empty
                                              select person).ToArray();
                    foreach (var item in unnamedPersonItems)
                    {
                        item.KeyItem.CalculateUnnamedFaceState(true, null);
                        CalculateStateForUnnamedFaces(item.KeyItem, item.Items.OfType<FaceItemViewModel>().Skip(1).ToList());
                    }
                }

                ReportPropertyChanged("HasUnnamedPerson");
                ReportPropertyChanged("CanChangeMediaItemDisplayMode");
            }
        }

        /// <summary>
        /// Brings the person lists in line with the stack view's groups without rebuilding:
        /// wrappers whose group has gone are removed from all three lists, and new groups get
        /// wrappers. Groups are compared by reference, so a regrouped person with a new group
        /// object is replaced.
        /// </summary>
        protected void DirectUpdatePersonCollection()
        {
            if (personCollection == null)
            {
                return;
            }

            List<CollectionViewGroup> existGroups = (from item in personCollection
                                                     select item.Group).ToList();

            object[] newGroups = (from object @group in StackCollectionView.Groups
                                  where !existGroups.Any(existGroup => existGroup == @group)
                                  select @group).ToArray();

            CollectionViewGroupWrapper[] expiredGroups = (from item in personCollection
                                                          where !StackCollectionView.Groups.Any(existGroup => existGroup == item.Group)
                                                          select item).ToArray();
            foreach (var item in expiredGroups)
            {
                personCollection.Remove(item);
                namedpersonCollection.Remove(item);
                unnamedpersonCollection.Remove(item);
            }

            foreach (var newGroup in newGroups)
            {
                if (newGroup != null)
                {
                    CollectionViewGroupWrapper groupWrapper = new CollectionViewGroupWrapper((CollectionViewGroup)newGroup);
                    if (groupWrapper.GroupingKind == FacePersonGroupingKind.NamedPerson)
                    {
                        // A new named person is inserted after every wrapper whose non-empty name
                        // sorts before it, ignoring case: with Anna and Carl, Bea goes to index 1.
                        int namedIndex = personCollection.Count(group => !string.IsNullOrEmpty(group.PersonName) && string.Compare(group.PersonName, groupWrapper.PersonName, StringComparison.CurrentCultureIgnoreCase) < 0);
                        personCollection.Insert(namedIndex, groupWrapper);
                        int all = namedpersonCollection.Count(group => !string.IsNullOrEmpty(group.PersonName) && string.Compare(group.PersonName, groupWrapper.PersonName, StringComparison.CurrentCultureIgnoreCase) < 0);
                        namedpersonCollection.Insert(all, groupWrapper);
                    }
                    else
                    {
                        // New unnamed persons get their face states from the key face, computed
                        // over all the group's faces, and are appended at the end.
                        if (groupWrapper.KeyItem != FaceItemViewModel.Empty)
                        {
                            groupWrapper.KeyItem.CalculateUnnamedFaceState(true, null);
                            CalculateStateForUnnamedFaces(groupWrapper.KeyItem, groupWrapper.Items.OfType<FaceItemViewModel>().ToList());
                        }
                        personCollection.Add(groupWrapper);
                        unnamedpersonCollection.Add(groupWrapper);
                    }
                }
            }
            ReportPropertyChanged("HasUnnamedPerson");
            ReportPropertyChanged("CanChangeMediaItemDisplayMode");
        }

        /// <summary>
        /// Removes the face from the stack source and lets the face item react to its removal; null
        /// is ignored.
        /// </summary>
        protected void RemoveFromStackCollection(FaceItemViewModel faceItem)
        {
            if (faceItem != null)
            {
                StackCollection.Remove(faceItem);
                faceItem.OnRemoved();
            }
        }

        #endregion

        #region IItemInfoSupportingViewModel members

        /// <summary>
        /// Item info is available in every mode except the license message and the description
        /// page.
        /// </summary>
        [PropertyDependency("FaceItemViewMode")]
        public bool IsItemInfoEnabled
        {
            get
            {
                return FaceItemViewMode != FaceItemViewMode.FaceLicenseMessage
                       && FaceItemViewMode != FaceItemViewMode.Description;
            }
        }

        public bool IsItemInfoVisible
        {
            get
            {
                return (bool)GetValue(IsItemInfoVisibleProperty);
            }
            set
            {
                SetValue(IsItemInfoVisibleProperty, value);
            }
        }

        #endregion

        #region Drag&Drop

        /// <summary>
        /// Drags from inside the application are judged here: quick tags can be copied anywhere; in
        /// the stack at least one face must be dragged, and in the face detail view at least one
        /// suggested face. Other internal drags are refused, and external data is left to the main
        /// view. Expired trials refuse every drop.
        /// </summary>
        public virtual int CanDrop(DragEventArgs e, int insertionIndex)
        {
            if (e == null || e.Data == null)
            {
                return (int)DragDropEffects.None;
            }

            if (LicenseHelper.IsTrialExpired())
            {
                return (int)DragDropEffects.None;
            }

            IList items = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (items != null)  //Drag source
            {
                if (!items.OfType<IDragSourceTag>().IsNullOrEmpty())
                {
                    return (int)DragDropEffects.Copy;
                }
                if (IsFaceStackView)
                {
                    if (!items.OfType<FaceItemViewModel>().Any())
                    {
                        return (int)DragDropEffects.None;
                    }
                    return (int)DragDropEffects.Copy;
                }
                if (IsFaceDetailView)
                {
                    if (!items.OfType<FaceItemViewModel>().Any(face => face.FaceKind == FaceState.SuggestedPerson))
                    {
                        return (int)DragDropEffects.None;
                    }
                    return (int)DragDropEffects.Copy;
                }

                return (int)DragDropEffects.None;
            }

            //Drag destination, For Person OSD
            return MainView.CanDrop(e, -1);
        }

        /// <summary>
        /// In the stack, quick tags may be dropped on anything, and face drags are accepted on a
        /// named person wrapper when the data value is below 10000; any other case is decided by
        /// the main view.
        /// </summary>
        public bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
        {
            if (e == null || e.Data == null)
            {
                return false;
            }

            if (IsFaceStackView)
            {
                IList items = e.Data.GetData(typeof(DragDropHelper)) as IList;
                if (items != null)  //Drag source
                {
                    if (!items.OfType<IDragSourceTag>().IsNullOrEmpty())
                    {
                        return true;
                    }
                    if (items.OfType<FaceItemViewModel>().ToList().IsNullOrEmpty())
                    {
                        return MainView.CanDropToTargetItem(e, targetItem, data);
                    }
                }

                CollectionViewGroupWrapper grouping = targetItem as CollectionViewGroupWrapper;
                if (grouping == null)
                {
                    return MainView.CanDropToTargetItem(e, targetItem, data);
                }
                if (grouping.GroupingKind == FacePersonGroupingKind.NamedPerson && data < 10000)
                {
                    return true;
                }
            }

            return MainView.CanDropToTargetItem(e, targetItem, data);
        }

        /// <summary>
        /// Handles internal drags dropped at a valid index. Quick tags are applied to a media item
        /// target or to the target person's faces, one per photo. Faces dropped on a named person
        /// in the stack merge every other person among them into that person; in the face detail
        /// view, faces dropped on the confirm pane confirm the suggested faces of the first dragged
        /// face's person, which meets ConfirmFaces' precondition. Everything else goes to the main
        /// view.
        /// </summary>
        public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            if (e.Data == null)
            {
                return;
            }

            IList items = e.Data.GetData(typeof(DragDropHelper)) as IList;
            if (items != null && items.Count > 0 && insertionIndex >= 0) //Drag source
            {
                var grouping = targetItem as CollectionViewGroupWrapper;
                var quickTags = items.OfType<IDragSourceTag>();
                if (!quickTags.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
                {
                    var mediaItem = targetItem as LibraryItemViewModel;
                    if (mediaItem != null)
                    {
                        CommonQuickTags.ApplyQuickTagToTargetItem(quickTags, new List<IMediaItem>() { mediaItem });
                    }
                    else if (grouping != null)
                    {
                        var dragItems = grouping.Items.OfType<FaceItemViewModel>().Distinct(new FaceItemComparer()).ToList();
                        CommonQuickTags.ApplyQuickTagToTargetItem(quickTags, dragItems);
                    }
                    return;
                }

                if (e.Effects == DragDropEffects.Move
                    || (e.Effects == DragDropEffects.Copy && !items.OfType<FaceItemViewModel>().IsNullOrEmpty()))
                {
                    var dragItems = items.OfType<FaceItemViewModel>().ToList();
                    if (dragItems.IsNullOrEmpty())
                    {
                        return;
                    }
                    if (IsFaceStackView)
                    {
                        if (grouping == null)
                        {
                            return;
                        }

                        var personKeys = dragItems.Select(face => face.PersonKey).Distinct().Where(personKey => personKey != grouping.PersonKey).ToList();
                        if (personKeys.IsNullOrEmpty())
                        {
                            return;
                        }

                        if (grouping.GroupingKind == FacePersonGroupingKind.NamedPerson)
                        {
                            FaceOperations.RenamePersons(personKeys, grouping.PersonName, grouping.PersonKey);

                            if (IsFolderBrowsingMode)
                            {
                                GAnalyticsHelper.TrackLevelThreeEvent("Face View", "Manage Photo_Folders", "Drag Photo to Person");
                            }
                            else
                            {
                                GAnalyticsHelper.TrackLevelThreeEvent("Face View", "Manage Photo_Library", "Drag Photo to Person");
                            }
                        }
                    }
                    else if (IsFaceDetailView)
                    {
                        if (FaceDetailViewHelper.Instance.IsConfirmGroupPanelHover) // dragged faces dropped onto the confirm pane
                        {
                            var personKey = dragItems.First().PersonKey;
                            ConfirmFaces(dragItems.Where(face => face.FaceKind == FaceState.SuggestedPerson && face.PersonKey == personKey).Select(item => item).ToList(), personKey); 
                        }
                    } 
                }
            }
            else
            {
                MainView.Drop(e, -1, targetItem);
            }
        }

        #endregion

        #region IDragSource implementation

        /// <summary>
        /// Drag sources get every raw selected face, without the per-file reduction of
        /// SelectedItems.
        /// </summary>
        IList IDragSource.Items
        {
            get
            {
                return selectedItems.OfType<FaceItemViewModel>().ToList();
            }
        }

        #endregion

        #region ISelectionProvider Members

        /// <summary>
        /// The selection seen by other views: GroupSelectedItems in the group layout, otherwise the
        /// filtered list with one face per photo.
        /// </summary>
        [PropertyDependency("InternalSelectedItems")]
        public IEnumerable<IUIMediaItem> SelectedItems
        {
            get
            {
                if (IsGroupDetailView)
                {
                    return GroupSelectedItems;
                }

                return InternalSelectedItems;
            }
        }

        [PropertyDependency("SelectedItems")]
        IEnumerable ISelectionProvider.SelectedItems
        {
            get
            {
                return SelectedItems;
            }
        }

        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsSingleSelection
        {
            get
            {
                return SelectedItems.Count() == 1;
            }
        }

        [PropertyDependency("SelectedItems")]
        bool ISelectionProvider.IsEmptySelection
        {
            get
            {
                return SelectedItems.Count() == 0;
            }
        }

        /// <summary>
        /// Selection from this view is reported as coming from a grouping header.
        /// </summary>
        Elnolin.Sdk.ViewModels.SelectionSource ISelectionProvider.SelectionSource
        {
            get
            {
                return Elnolin.Sdk.ViewModels.SelectionSource.GroupingHeader;
            }
        }

        /// <summary>
        /// Exposes the source of the active view, or null in layouts without one.
        /// </summary>
        IEnumerable ISelectionProvider.Items
        {
            get
            {
                if (ActiveCollectionView != null)
                {
                    return ActiveCollectionView.SourceCollection;
                }
                return null;
            }
        }

        GroupDescription ISelectionProvider.Description
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reports only the first sort key of the active view; in the face detail view that is the
        /// unnamed face state or face kind key.
        /// </summary>
        SortDescription? ISelectionProvider.SortDescription
        {
            get
            {
                if (ActiveCollectionView != null && ActiveCollectionView.SortDescriptions.Any())
                {
                    return ActiveCollectionView.SortDescriptions.First();
                }
                return null;
            }
        }

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add
            {
                selectionChanged += value;
            }

            remove
            {
                selectionChanged -= value;
            }
        }

        #endregion

        #region ZoomPane

        /// <summary>
        /// Zooming is offered everywhere except on the description page.
        /// </summary>
        [PropertyDependency("FaceItemViewMode")]
        public virtual bool CanZoom
        {
            get
            {
                return FaceItemViewMode != FaceItemViewMode.Description;
            }
        }

        [PropertyDependency("FaceItemViewMode")]
        public virtual bool IsZoomVisible
        {
            get
            {
                var viewMode = FaceItemViewMode;
                return viewMode == FaceItemViewMode.FaceStack || viewMode == FaceItemViewMode.FaceThumbnail || viewMode == FaceItemViewMode.FacePhotos || viewMode == FaceItemViewMode.FacesGroupThumbnail || viewMode == FaceItemViewMode.FacesGroupPhoto;
            }
        }

        #endregion

        #region ThumbnailPane

        /// <summary>
        /// True once there are person wrappers or a non-empty detail view.
        /// </summary>
        public virtual bool CanChangeMediaItemDisplayMode
        {
            get
            {
                return !PersonCollection.IsNullOrEmpty() || !DetailCollectionView.IsNullOrEmpty();
            }
        }

        [PropertyDependency("FaceItemViewMode")]
        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get
            {
                return false;
            }
        }

        [PropertyDependency("FaceItemViewMode")]
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return MediaItemDisplayMode.MediaItem;
            }

            set
            {
            }
        }
        
        #endregion ThumbnailPane

        #region IBrowsingExtension Members

        /// <summary>
        /// A new list is returned on every call, naming the single position this extension
        /// occupies.
        /// </summary>
        public IEnumerable<string> Positions
        {
            get
            {
                return new List<string>(){"PositionRight4"};
            }
        }

        #endregion
    }
}
