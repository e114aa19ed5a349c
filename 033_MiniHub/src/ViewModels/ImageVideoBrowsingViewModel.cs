/*
 * Serves as the shared base for timeline views of photos and videos. The constructor takes
 * grouping from a persisted setting. It takes sorting from the shared CommonSettings, or from the
 * command-line sort order when a client application is given, and then builds the grouped
 * collection view. A sorting change rebuilds the whole view, while a grouping change only swaps
 * the group description and persists the day flag. FilteringModes lazily wraps the three filter
 * choices, MediaKinds reads its current item, and choosing a different mode refreshes the view.
 * Most commands are built on demand by SdkBrowsingCommands.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using MiniHub.Helper;
using MiniHub.ViewModels;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics.Extensions;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.ViewModels;
using System.Collections.Generic;
using System.Windows.Data;
using Settings = MiniHub.Properties.Settings;

namespace MiniHub.ViewModels
{
    public abstract class ImageVideoBrowsingViewModel : MiniHubTimelineBrowsingViewModel, IDragSource
    {
        private double scrollSpeed;
        /// <summary>
        /// The first entry combines both flags, so the default current item shows photos and videos
        /// together.
        /// </summary>
        private readonly ImageVideoFilterModes[] rawFilterModes = { ImageVideoFilterModes.Photos | ImageVideoFilterModes.Videos, ImageVideoFilterModes.Photos, ImageVideoFilterModes.Videos };
        private ICollectionView filteringModes;
        private ImageVideoFilterModes currentFilterMode;
        /// <summary>
        /// This field initializer runs before the constructor body, resolving MainViewModel from
        /// the container once and keeping its command for the lifetime of this view model.
        /// </summary>
        private readonly System.Windows.Input.ICommand openInDefaultAppCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().OpenInDefaultAppCommand;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected ImageVideoBrowsingViewModel() : base(MiniHub.Properties.Settings.Default, new[] { MediaItemGroupingMode.Day })
        {
            // Any exception during setup is traced and swallowed, so construction still completes
            // even if the view was not created.
            try
            {
                // Grouping comes from the persisted flag, so when OnGroupingModeChanged writes
                // IsDayGrouping back it sees an equal value and the setter returns without saving.
                this.GroupingMode = this.IsDayGrouping ? CalendarGroupingMode.Day : CalendarGroupingMode.Month;

                // With no client application argument, sorting follows the shared setting and is
                // kept in sync through its change event. Otherwise only a SortingOrder equal to
                // "Ascending", ignoring case, gives ascending. For example "ascending" sorts
                // oldest first, while null or "Asc" sorts newest first.
                if (ArgumentProcessor.Instance.ClientApplication.IsNullOrEmpty())
                {
                    this.SortingMode = CommonSettings.Instance.IsTimelineSortAscending ? CalendarSortingMode.CreationTimeAscending : CalendarSortingMode.CreationTimeDescending;
                    CommonSettings.Instance.PropertyChanged += this.CommonSettings_PropertyChanged;
                }
                else
                {
                    this.SortingMode = ArgumentProcessor.Instance.SortingOrder != null && ArgumentProcessor.Instance.SortingOrder.Equals("Ascending", StringComparison.OrdinalIgnoreCase) ? CalendarSortingMode.CreationTimeAscending : CalendarSortingMode.CreationTimeDescending;
                }
                // The date bound follows the sort direction: DateTime.MaxValue when newest first,
                // DateTime.MinValue when oldest first.
                this.CreateCollectionView(DateBasedGroupDescriptionFactory.CreateGroupDescription(this.GroupingMode, this.SortingMode), this.SortingMode == CalendarSortingMode.CreationTimeDescending ? DateTime.MaxValue : DateTime.MinValue);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// Only IsTimelineSortAscending matters; other shared settings changing are ignored. The
        /// new SortingMode is then handled by OnSortingModeChanged, which rebuilds the collection
        /// view.
        /// </summary>
        private void CommonSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsTimelineSortAscending")
            {
                this.SortingMode = CommonSettings.Instance.IsTimelineSortAscending ? CalendarSortingMode.CreationTimeAscending : CalendarSortingMode.CreationTimeDescending;
            }
        }

        protected override System.Collections.Generic.IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                // The as cast makes a missing or non-enum current item null, and GetValueOrDefault
                // turns that into no flags, so nothing is yielded. Reading FilteringModes here
                // also creates it on first use. Example: with Photos|Videos current and both
                // support flags set, Image then Video are yielded; with Videos current, only Video
                // is yielded.
                var filterMode = this.FilteringModes.CurrentItem as ImageVideoFilterModes?;
                if (ArgumentProcessor.Instance.IsImageBrowsingSupported && filterMode.GetValueOrDefault().HasFlag(ImageVideoFilterModes.Photos))
                {
                    yield return MediaKind.Image;
                }

                if (ArgumentProcessor.Instance.IsVideoBrowsingSupported && filterMode.GetValueOrDefault().HasFlag(ImageVideoFilterModes.Videos))
                {
                    yield return MediaKind.Video;
                }
            }
        }

        protected override string ContentType => "ContentType.ImageVideo";

        protected virtual IEnumerable<string> SupportedMediaItemViewModes
        {
            get
            {
                yield return "MiniHub.ItemViewMode.ImageAndVideo";
            }
        }

        public bool IsDayGrouping 
        {
            get { return Settings.Default.ImageVideoBrowsingViewModel_IsDayGrouping; }
            set
            {
                // The equality check breaks the cycle from this setter to GroupingMode, then
                // OnGroupingModeChanged, then back to this setter with the same value.
                if (Settings.Default.ImageVideoBrowsingViewModel_IsDayGrouping == value)
                {
                    return;
                }

                // The setting is saved immediately, so the choice survives a restart.
                Settings.Default.ImageVideoBrowsingViewModel_IsDayGrouping = value;
                Settings.Default.Save();
                ReportPropertyChanged(nameof(IsDayGrouping));

                // The GroupingMode update is posted through BeginInvoke, so it runs after the
                // setter returns rather than inside it.
                this.BeginInvoke(() =>
                {
                    this.GroupingMode = IsDayGrouping ? CalendarGroupingMode.Day : CalendarGroupingMode.Month;
                });
            }
        }

        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get { return MediaItemDisplayMode.LargeImageOrVideoPosterAndMetadata; }
        }

        public double ScrollSpeed
        {
            get { return this.scrollSpeed; }
            // Only a change larger than double.Epsilon is stored and notified, so assigning the
            // current value raises nothing.
            set { if (Math.Abs(this.scrollSpeed - value) > double.Epsilon) { this.scrollSpeed = value; ReportPropertyChanged(nameof(ScrollSpeed)); } }
        }

        public override bool IsRefreshView
        {
            get
            {
                // This getter has a side effect. When the main view model has IsAddSelection set
                // and this view is active, it clears the flag and reports false once; the next
                // read reports true.
                MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                if (mainViewModel.IsAddSelection && this.IsActive)
                {
                    mainViewModel.IsAddSelection = false;
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Registered as a dependency property so bindings see each replacement; it stays null
        /// until a collection view is first supplied.
        /// </summary>
        public static readonly DependencyProperty NavigationCalendarProperty =
                DependencyProperty.Register("NavigationCalendar", typeof(NavigationCalendar), typeof(ImageVideoBrowsingViewModel));

        public NavigationCalendar NavigationCalendar
        {
            get { return (NavigationCalendar)GetValue(NavigationCalendarProperty); }
            set { SetValue(NavigationCalendarProperty, value); }
        }

        protected override void OnCollectionViewChanged(GroupingCollectionView newValue)
        {
            // The previous calendar is disposed before the new one is created, so each collection
            // view has exactly one live calendar, built with the current SortingMode.
            if (this.NavigationCalendar != null)
            {
                this.NavigationCalendar.Dispose();
            }

            this.NavigationCalendar = new NavigationCalendar(newValue, this.SortingMode);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            // Clearing the flag on deactivation keeps a pending add selection from making
            // IsRefreshView report false after this view has become inactive.
            mainViewModel.IsAddSelection = false;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
        }

        protected override void OnSearchStringChanged()
        {
            // The base search handling is posted to the dispatcher instead of running inline, so
            // it executes after the current dispatcher work completes.
            this.Dispatcher.BeginInvoke(new Action(this.OnSeachedFileKeysQueried), new object[0]);
        }

        private void OnSeachedFileKeysQueried()
        {
            base.OnSearchStringChanged();
        }

        protected override void OnGroupingModeChanged(CalendarGroupingMode newValue)
        {
            this.IsDayGrouping = newValue == CalendarGroupingMode.Day;
            // The null check covers the case where no collection view exists yet, such as grouping
            // being set in the constructor before CreateCollectionView runs.
            if (this.CollectionView != null)
            {
                this.CollectionView.GroupDescription = DateBasedGroupDescriptionFactory.CreateGroupDescription(newValue, this.SortingMode);
            }
        }

        protected override void OnSortingModeChanged(CalendarSortingMode newValue)
        {
            // Unlike grouping, a sorting change builds a whole new collection view with a matching
            // group description and date bound, which in turn replaces NavigationCalendar.
            this.CreateCollectionView(DateBasedGroupDescriptionFactory.CreateGroupDescription(this.GroupingMode, newValue), this.SortingMode == CalendarSortingMode.CreationTimeDescending ? DateTime.MaxValue : DateTime.MinValue);
        }

        System.Collections.IList IDragSource.Items
        {
            // The drag payload holds only selected items that implement IMediaItem, copied into a
            // new list on each read.
            get { return this.SelectedItems.OfType<Ellemex.Framework.SmmContracts.MediaLibrary.IMediaItem>().ToList(); }
        }

        public override bool IsMediaFilterSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the filtering modes.
        /// </summary>
        public ICollectionView FilteringModes
        {
            get
            {
                // Created on first access. The default view over the array is moved to its first
                // item before the handler is attached, so that initial move triggers no refresh.
                // currentFilterMode is primed so later events can tell a real change from a
                // repeat.
                if (this.filteringModes == null)
                {
                    this.filteringModes = CollectionViewSource.GetDefaultView(this.rawFilterModes);
                    filteringModes.MoveCurrentToFirst();
                    this.filteringModes.CurrentChanged += this.filteringModes_CurrentChanged;
                    this.currentFilterMode = (ImageVideoFilterModes)this.filteringModes.CurrentItem;
                }
                return this.filteringModes;
            }
        }

        /// <summary>
        /// Called when the user selects a new filtering mode.
        /// This triggers the filter operation.
        /// </summary>
        private void filteringModes_CurrentChanged(object sender, EventArgs e)
        {
            // Currency events that land on the mode already in use are ignored, so RefreshView
            // runs only on an actual change.
            if (this.currentFilterMode == (ImageVideoFilterModes)this.filteringModes.CurrentItem)
            {
                return;
            }

            this.currentFilterMode = (ImageVideoFilterModes)this.filteringModes.CurrentItem;
            this.RefreshView();
        }

        /// <summary>
        /// Each command getter below builds a new command on every read rather than caching one,
        /// except OpenInDefaultAppCommand, which returns the main view model's command taken at
        /// construction.
        /// </summary>
        public System.Windows.Input.ICommand OpenFileDialogCommand
        {
            get { return SdkBrowsingCommands.OpenFileDialogCommand(this); }
        }

        public System.Windows.Input.ICommand OpenInDefaultAppCommand
        {
            get { return this.openInDefaultAppCommand; }
        }

        public System.Windows.Input.ICommand OpenInMediaHomeCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInMediaHomeCommand(this); }
        }

        public System.Windows.Input.ICommand OpenInRecodeCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInRecodeCommand(this); }
        }

        public System.Windows.Input.ICommand OpenInVisionCommand
        {
            get
            {
                return SdkBrowsingCommands.CreateOpenInVisionCommandSimple(this);
            }
        }

        public override System.Windows.Input.ICommand OpenInWindowsExplorerCommand => SdkBrowsingCommands.CreateOpenInWindowsExplorerCommand(this);

        public System.Windows.Input.ICommand RemoveFromLibraryCommand => SdkBrowsingCommands.CreateRemoveFromLibraryCommand(this);

        /// <summary>
        /// Both delete commands come from the same factory and differ only in toRecycle: true sends
        /// items to the recycle bin, false deletes them permanently.
        /// </summary>
        public System.Windows.Input.ICommand DeleteItemCommand => SdkBrowsingCommands.CreateDeleteItemCommand(this, toRecycle: true);

        public System.Windows.Input.ICommand PermanentDeleteItemCommand => SdkBrowsingCommands.CreateDeleteItemCommand(this, toRecycle: false);
    }
}
