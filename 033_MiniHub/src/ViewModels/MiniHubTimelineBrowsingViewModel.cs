/*
 * Calendar/timeline browsing view model over the local library. It keeps a collection view of
 * grouping modes whose current item is restored from settings and saved back on change, keyed by
 * the concrete subclass type. The GroupingMode and SortingMode dependency properties forward each
 * change to empty virtual hooks for subclasses. When the library is updated externally, it reloads
 * File entities from the store, refreshes the view, and after a 200 ms timer reapplies the earlier
 * top item and selection. The scanner start and the drag data building match
 * MiniHubBrowsingViewModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using TimeSpan = System.TimeSpan;

namespace MiniHub.ViewModels
{
    public abstract class MiniHubTimelineBrowsingViewModel : TimelineBrowsingViewModelBase, ISelectedItemsProvider, ISelectionProvider, IItemInfoSupportingViewModel, IDragDataProvider, IDragSource
    {
        /// <summary>
        /// Default view over the grouping modes passed to the constructor. Its current item is the
        /// selected grouping mode, and that is the value persisted in settings.
        /// </summary>
        private readonly ICollectionView mediaItemGroupingModes;
        private readonly ApplicationSettingsBase settings;

        /// <summary>
        /// Defaults to Day, and changes are routed through GroupingMode_PropertyChanged to
        /// OnGroupingModeChanged.
        /// </summary>
        public static readonly DependencyProperty GroupingModeProperty = DependencyProperty.Register("GroupingMode", typeof(CalendarGroupingMode), typeof(MiniHubTimelineBrowsingViewModel), new UIPropertyMetadata(CalendarGroupingMode.Day, GroupingMode_PropertyChanged));
        public static readonly DependencyProperty SortingModeProperty = DependencyProperty.Register("SortingMode", typeof(CalendarSortingMode), typeof(MiniHubTimelineBrowsingViewModel), new UIPropertyMetadata(CalendarSortingMode.Ascending, SortingMode_PropertyChanged));
        /// <summary>
        /// One timer per instance, reused by every external update.
        /// </summary>
        private DispatcherTimer refreshTimer = new DispatcherTimer();
        /// <summary>
        /// The Tick handler currently attached to refreshTimer, kept so the next update can detach
        /// it.
        /// </summary>
        private EventHandler pendingRestore;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected MiniHubTimelineBrowsingViewModel(ApplicationSettingsBase settings, IEnumerable<MediaItemGroupingMode> rawMediaItemGroupingModes)
        {
            // Any exception is traced and swallowed, so construction still completes. Fields
            // assigned before the failure keep their values and later ones stay null.
            try
            {
                mediaItemGroupingModes = CollectionViewSource.GetDefaultView(rawMediaItemGroupingModes);

                this.settings = settings;

                // The saved mode is loaded before CurrentChanged is subscribed, so restoring it
                // does not trigger the save handler.
                this.settings.LoadCurrent(mediaItemGroupingModes, GetType());
                mediaItemGroupingModes.CurrentChanged += mediaItemGroupingModes_CurrentChanged;

            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
         }

        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        public override string Title
        {
            get { return string.Empty; }
        }


        public override bool IsBrowsingView
        {
            get { return true; }
        }

        public bool CanSingleSelect
        {
            get { return true; }
        }

        protected ApplicationSettingsBase SettingsBase
        {
            get { return settings; }
        }

        private void mediaItemGroupingModes_CurrentChanged(object sender, EventArgs e)
        {
            OnMediaItemGroupingModeChanged();
        }

        protected virtual void OnMediaItemGroupingModeChanged()
        {
            // The property change is always raised, but settings are saved only when the view has
            // a current item. CurrentItem is null when the view is positioned before the first or
            // after the last item.
            ReportPropertyChanged("MediaItemGroupingMode");

            if (mediaItemGroupingModes.CurrentItem != null)
            {
                // GetType() is the runtime type, so each subclass stores its own grouping mode.
                settings.SaveCurrent(mediaItemGroupingModes, GetType());
            }
        }

        public CalendarGroupingMode GroupingMode
        {
            get { return (CalendarGroupingMode)GetValue(GroupingModeProperty); }
            set { SetValue(GroupingModeProperty, value); }
        }

        private static void GroupingMode_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = ((MiniHubTimelineBrowsingViewModel)d);
            viewModel.OnGroupingModeChanged((CalendarGroupingMode)e.NewValue);
        }

        /// <summary>
        /// Empty hook for subclasses, called with the new GroupingMode value.
        /// </summary>
        protected virtual void OnGroupingModeChanged(CalendarGroupingMode newValue)
        {
        }

        public CalendarSortingMode SortingMode
        {
            get { return (CalendarSortingMode)GetValue(SortingModeProperty); }
            set { SetValue(SortingModeProperty, value); }
        }

        private static void SortingMode_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = ((MiniHubTimelineBrowsingViewModel)d);
            viewModel.OnSortingModeChanged((CalendarSortingMode)e.NewValue);
        }

        /// <summary>
        /// Empty hook for subclasses, called with the new SortingMode value.
        /// </summary>
        protected virtual void OnSortingModeChanged(CalendarSortingMode newValue)
        {
        }


        protected bool IsMatchingStringFilter(string source)
        {
            // A null source never matches. An empty SearchQuery matches every non-null source,
            // because IndexOf of an empty string returns 0. SearchQuery must not be null, since
            // IndexOf throws on a null value.
            if (source == null) return false;
            return source.IndexOf(SearchQuery, StringComparison.CurrentCultureIgnoreCase) != -1;
        }

        protected override void OnQueryFinished()
        {
            base.OnQueryFinished();

            // Uses the counter shared with MiniHubBrowsingViewModel, so the first finished query
            // of either view model starts the scan.
            MiniHubBrowsingViewModel.StartScannerOnce();
        }

        protected override DateTime DefaultStartDateForCollectionView
        {
            // Oldest starts from DateTime.MaxValue, and every other sorting mode starts from
            // DateTime.MinValue.
            get { return SortingMode == CalendarSortingMode.Oldest ? DateTime.MaxValue : DateTime.MinValue; }
        }

        protected override void OnExternalMediaLibraryUpdate()
        {
            // External updates are ignored while IsRefreshView is false.
            if (!IsRefreshView)
                return;

            MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                 {
                     // StoreWins overwrites the cached File entities with database values before
                     // the view is rebuilt. The view work is then posted back through BeginInvoke.
                     mediaLibrary.Entities.Refresh(RefreshMode.StoreWins, mediaLibrary.Entities.File);

                     BeginInvoke(() =>
                         {
                             // Top item and selection are captured before RefreshView so the
                             // pre-refresh position can be reapplied.
                             CompoundIndex topItem = CollectionView.TopItem;
                             IEnumerable<object> items = CollectionView.SelectedItems;

                             RefreshView();

                             // Stopping and restarting restarts the interval on each update. For
                             // example, updates at 0 ms and 150 ms give a single restore at about
                             // 350 ms, using the second capture.
                             refreshTimer.Stop();
                             // The earlier Tick handler is removed before the new one is added, so
                             // only the latest captured position is restored.
                             if (pendingRestore != null)
                                 refreshTimer.Tick -= pendingRestore;
                             // The handler stops the timer after running, so the restore happens
                             // once per burst of updates.
                             pendingRestore = (sender, e) => {
                                 CollectionView.TopItem = topItem;
                                 CollectionView.SelectItems(items);
                                 refreshTimer.Stop();
                             };
                             refreshTimer.Tick += pendingRestore;
                             refreshTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
                             refreshTimer.Start();
                         });
                 });
        }

        #region IDragDataProvider Implementation
        /// <summary>
        /// Builds the same data as MiniHubBrowsingViewModel.Create: online paths, FileKeys of
        /// library items, and paths of OneDrive offline files. Each format is set only when it is
        /// non-empty.
        /// </summary>
        public DataObject Create(IList items)
        {
            var dragObject = new DataObject();

            var filenames = new StringCollection();
            var keyList = new FileKeyList();

            foreach (var item in items.OfType<IMediaItem>())
            {
                if (!item.IsFileOffline)
                    filenames.Add(item.Uri.LocalPath);

                var library = item as LibraryItemViewModel;

                if (library != null)
                {
                    keyList.Add(library.FileKey);

                    if (item.IsFileOffline && library.IsOneDriveFileOffline)
                        filenames.Add(item.Uri.LocalPath);
                }
            }

            if (!keyList.Empty)
                dragObject.SetData(keyList);

            if (filenames.Count > 0)
            {
                dragObject.SetData("Shell IDList Array", NativeMethods.CreateShellIDList(filenames));
                dragObject.SetFileDropList(filenames);
            }
            // Sent on every drag data creation, including empty ones.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Handover files from NMB to applications", "Handover files from NMB to applications via D&D");
            
            return dragObject;
        }

        #endregion IDragDataProvider Implementation

        #region ICommands
        public IList Items
        {
            // Each read builds a new list of the currently selected items that are IMediaItem.
            get { return CollectionView.SelectedItems.OfType<IMediaItem>().ToList(); }
        }

        public override ICommand ShowItemInfoCommand
        {
            get { return CommandsViewModelBase.CreateShowItemInfoCommand(this); }
        }
        #endregion ICommands
    }
}
