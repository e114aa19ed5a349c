/*
 * Drives the tracker property panel: it mirrors the timeline format, follows the selected track
 * and builds one editable row per mosaic or blur effect hidden on that track. SetDataSource
 * attaches a TimelineViewModel, takes its selection collections, picks the current track and runs
 * RefreshSelectedStatus, which clears and rebuilds the rows between two state updates.
 * Movie-selection and hidden-effect events repeat the refresh, the former queued on the
 * dispatcher. The mosaic and blur groups from CategoryManager's property category are wrapped as
 * tracker categories, and each group is later linked to its matching effect row.
 */
using MotionTracker.EditingView;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.EffectProperties;
using SelleVan.EffectProperties.Interface;
using SelleVan.Editing;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Utilities;
using SelleVan.Utilities.UndoRedo;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    public class PropertyViewModel : TreeViewItemViewModel
    {
        private CategoryViewModel TemplateCategoryVM;
        private TrackerCategoryViewModel _mosaicCategoryVM;
        private TrackerCategoryViewModel _blurCategoryVM;
        /// <summary>
        /// Every collection registered here is disposed and cleared by ClearCollections and walked
        /// by _timeline_PropertyChanged; it holds just _trackerCustomEffects.
        /// </summary>
        private List<ObservableCollection<PropertyItemBaseViewModel>> _collectionManager;
        private ObservableCollection<VisualItemViewModel> _currentSelectItems;
        private ObservableCollection<TrackViewModel> _currentSelectTracks;
        private TrackViewModel _currentSelectTrack;
        /// <summary>
        /// Track the effect rows were last built for; HandleMovieSelectedChanged skips rebuilding
        /// while the current track is still this one and rows exist.
        /// </summary>
        private TrackViewModel _lastRebuildTrack;
        /// <summary>
        /// Effect item view models with effect_PropertyChanged attached, kept so ClearCollections
        /// can detach the handler before rows are rebuilt.
        /// </summary>
        private List<VisualItemViewModel> _watchedItems = new List<VisualItemViewModel>();
        internal TimelineViewModel _timeline;
        private ObservableCollection<PropertyItemBaseViewModel> _trackerCustomEffects;

        private double _timelineFrameRate;
        private double _timelineResolutionWidth;
        private double _timelineResolutionHeight;
        private int _sampleRate;
        /// <summary>
        /// Aspect ratio starts at 1.0; all format fields are replaced from the editing settings
        /// when SetDataSource calls SetDefaultFormat.
        /// </summary>
        private double _timelineAspectRatioValue = 1.0;

        public PropertyViewModel()
            : base(null)
        {
            // Builds the template category at once when CategoryManager is ready, or defers it
            // until its InitializeCompleted event.
            Initialize();

            EditingSolution.GetEvent<MovieSelectedChangedEvent>().Subscribe(HandleMovieSelectedChanged);
            EditingSolution.GetEvent<HiddenEffectsChangedEvent>().Subscribe(HandleHiddenEffectsChangedChanged);

            _collectionManager = new List<ObservableCollection<PropertyItemBaseViewModel>>();
            //  should match the order the collections are setup/bound to the UI.
            _trackerCustomEffects = new ObservableCollection<PropertyItemBaseViewModel>();

            _collectionManager.Add(_trackerCustomEffects);
        }

        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<Object>(OnLoaded);
            }
        }

        public ICommand UnLoadedCommand
        {
            get
            {
                return new DelegateCommand<Object>(OnUnLoaded);
            }
        }

        private void OnLoaded(Object sender)
        {
            // Wheel forwarding is wired only in thumbnail mode. Each named tree view is looked up
            // in the loaded element's name scope and skipped if absent. Each tracker category
            // holds its single group at index 0, as added in GetPropertyCategory.
            if (ViewMode == AssetsViewMode.ThumbnailMode)
            {
                UIElement uc = (sender as FrameworkElement).FindName("mosaicTreeView") as UIElement;
                if (uc != null)
                {
                    uc.PreviewMouseWheel += new MouseWheelEventHandler(scrollViewer_PreviewMouseWheel);
                }

                UIElement uc2 = (sender as FrameworkElement).FindName("blurTreeView") as UIElement;
                if (uc2 != null)
                {
                    uc2.PreviewMouseWheel += new MouseWheelEventHandler(scrollViewer_PreviewMouseWheel);
                }

                UIElement uc3 = (sender as FrameworkElement).FindName("fieldsTreeView") as UIElement;
                if (uc3 != null)
                {
                    uc3.PreviewMouseWheel += new MouseWheelEventHandler(scrollViewer_PreviewMouseWheel);
                }
                if (_mosaicCategoryVM != null)
                {
                    ((_mosaicCategoryVM.Children[0] as TrackerGroupViewModel)).OnLoaded();
                }
                if (_blurCategoryVM != null)
                {
                    ((_blurCategoryVM.Children[0] as TrackerGroupViewModel)).OnLoaded();
                }
            }
        }

        /// <summary>
        /// Re-raises the wheel as a bubbling MouseWheel event from the tree view itself and marks
        /// the preview handled. The tree view's inner scroller never sees it, and ancestors such as
        /// an outer scroll area receive it instead. The sender is cast to TreeView, so only tree
        /// views should get this handler.
        /// </summary>
        private void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = e.Source;
            ((System.Windows.Controls.TreeView)sender).RaiseEvent(eventArg);
            e.Handled = true;
        }

        private void OnUnLoaded(Object sender)
        {

        }
        public AssetsViewMode ViewMode
        {
            get { return (AssetsViewMode)GetValue(ViewModeProperty); }
            set { SetValue(ViewModeProperty, value); }
        }

        /// <summary>
        /// Defaults to ThumbnailMode, the only mode in which OnLoaded forwards mouse wheel events.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(AssetsViewMode), typeof(PropertyViewModel), new UIPropertyMetadata(AssetsViewMode.ThumbnailMode, OnViewModeChanged));

        private static void OnViewModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(String), typeof(PropertyViewModel), new UIPropertyMetadata(""));

        public bool IsSelectedNoneOnTimeline
        {
            get { return (bool)GetValue(IsSelectedNoneOnTimelineProperty); }
            set { SetValue(IsSelectedNoneOnTimelineProperty, value); }
        }

        /// <summary>
        /// True until UpdateGeneralProperties sees at least one selected item.
        /// </summary>
        public static readonly DependencyProperty IsSelectedNoneOnTimelineProperty =
            DependencyProperty.Register("IsSelectedNoneOnTimeline", typeof(bool), typeof(PropertyViewModel), new UIPropertyMetadata(true));

        public bool HasValidItems
        {
            get { return (bool)GetValue(HasValidItemsProperty); }
            set { SetValue(HasValidItemsProperty, value); }
        }

        public static readonly DependencyProperty HasValidItemsProperty =
            DependencyProperty.Register("HasValidItems", typeof(bool), typeof(PropertyViewModel), new UIPropertyMetadata(false));

        /// <summary>
        /// Built on first read if Initialize did not produce it. While CategoryManager is still
        /// initializing this returns null, and InitializeCategory raises a change for this property
        /// once the category is built.
        /// </summary>
        public CategoryViewModel TemplateCategoryViewModel
        {
            get
            {
                if (TemplateCategoryVM == null)
                {
                    CreateTemplateCategory();
                }
                return TemplateCategoryVM;
            }
        }

        public TrackerCategoryViewModel MosaicCategoryVM
        {
            get
            {
                return _mosaicCategoryVM;
            }
        }

        public TrackerCategoryViewModel BlurCategoryVM
        {
            get
            {
                return _blurCategoryVM;
            }
        }

        public ObservableCollection<PropertyItemBaseViewModel> TrackerCustomEffects
        {
            get
            {
                return _trackerCustomEffects;
            }
        }

        /// <summary>
        /// Taken from the current editing solution on every read rather than stored.
        /// </summary>
        internal History History
        {
            get
            {
                return EditingViewSolution.Current.History;
            }
        }

        /// <summary>
        /// Each format setter raises a change only when the value differs, so repeated
        /// SetDefaultFormat calls with the same settings are silent.
        /// </summary>
        public double TimelineFrameRate
        {
            get
            {
                return _timelineFrameRate;
            }
            set
            {
                if (_timelineFrameRate != value)
                {
                    _timelineFrameRate = value;
                    NotifyChildrenTimelineFormatChanged("TimelineFrameRate");
                    OnPropertyChanged("TimelineFrameRate");
                }
            }
        }

        public double TimelineAspectRatioValue
        {
            get
            {
                return _timelineAspectRatioValue;
            }
            private set
            {
                if (_timelineAspectRatioValue != value)
                {
                    _timelineAspectRatioValue = value;
                    NotifyChildrenTimelineFormatChanged("TimelineAspectRatioValue");
                    OnPropertyChanged("TimelineAspectRatioValue");
                }
            }
        }

        public double TimelineResolutionWidth
        {
            get
            {
                return _timelineResolutionWidth;
            }
            private set
            {
                if (_timelineResolutionWidth != value)
                {
                    _timelineResolutionWidth = value;
                    NotifyChildrenTimelineFormatChanged("TimelineResolutionWidth");
                    OnPropertyChanged("TimelineResolutionWidth");
                }
            }
        }

        public double TimelineResolutionHeight
        {
            get
            {
                return _timelineResolutionHeight;
            }
            private set
            {
                if (_timelineResolutionHeight != value)
                {
                    _timelineResolutionHeight = value;
                    NotifyChildrenTimelineFormatChanged("TimelineResolutionHeight");
                    OnPropertyChanged("TimelineResolutionHeight");
                }
            }
        }

        public int SampleRate
        {
            get
            {
                return _sampleRate;
            }

            private set
            {
                if (_sampleRate != value)
                {
                    _sampleRate = value;
                    NotifyChildrenTimelineFormatChanged("SampleRate");
                    OnPropertyChanged("SampleRate");
                }
            }
        }

        /// <summary>
        /// The timeline must be non-null. Any previous timeline is detached first so its
        /// notifications stop reaching this panel. Format values come from the editing settings,
        /// not from the timeline. The current track is the first selected item's parent track, else
        /// the first selected track, else null; for example, no items and tracks [T1, T2] picks T1.
        /// The handler is attached last, so no timeline notification arrives during the refresh.
        /// </summary>
        public void SetDataSource(TimelineViewModel timeline)
        {
            if (_timeline != null)
            {
                _timeline.PropertyChanged -= new PropertyChangedEventHandler(_timeline_PropertyChanged);
            }

            this._timeline = timeline;
            SetDefaultFormat();

            _currentSelectItems = timeline.SelectItems;
            _currentSelectTracks = timeline.SelectTracks;
            if (_currentSelectItems != null && _currentSelectItems.Count > 0)
            {
                _currentSelectTrack = _currentSelectItems[0].ParentTrack;
            }
            else if (_currentSelectTracks != null && _currentSelectTracks.Count > 0)
            {
                _currentSelectTrack = _currentSelectTracks[0];
            }
            else
            {
                _currentSelectTrack = null;
            }
            RefreshSelectedStatus();

            timeline.PropertyChanged += new PropertyChangedEventHandler(_timeline_PropertyChanged);
        }

        /// <summary>
        /// UpdateGeneralProperties runs before and again after the rebuild, so HasValidItems and
        /// the linked panels are refreshed once more after the effect rows for the track exist.
        /// </summary>
        private void RefreshSelectedStatus()
        {
            UpdateGeneralProperties();
            RebuildCollections();
            UpdateGeneralProperties();
        }

        private void SetDefaultFormat()
        {
            TimelineFrameRate = EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
            TimelineResolutionWidth = EditingViewSolution.Current.Setting.Resolution.Width;
            TimelineResolutionHeight = EditingViewSolution.Current.Setting.Resolution.Height;
            TimelineAspectRatioValue = EditingViewSolution.Current.Setting.AspectRatio.DoubleValue;
            SampleRate = EditingViewSolution.Current.Setting.SamplingRate.Value;
        }

        private void NotifyChildrenTimelineFormatChanged(String formatName)
        {
        }
        /// <summary>
        /// Any timeline property change refreshes key frame status on every effect row, then is
        /// re-raised here under the same name so bindings to like-named properties on this view
        /// model update.
        /// </summary>
        private void _timeline_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (ObservableCollection<PropertyItemBaseViewModel> collection in _collectionManager)
            {
                foreach (PropertyItemBaseViewModel item in collection)
                {
                    PropertyEffectItemViewModel effectItem = item as PropertyEffectItemViewModel;
                    if (effectItem != null)
                    {
                        effectItem.UpdataKeyFrameStatus();
                    }
                }
            }
            OnPropertyChanged(e.PropertyName);
        }



        /// <summary>
        /// Either builds now or waits for CategoryManager. The waiting handler removes itself and
        /// marshals to this object's dispatcher thread when raised from another thread.
        /// </summary>
        private void CreateTemplateCategory()
        {
            if (CategoryManager.Instance.IsInitialized)
            {
                GetPropertyCategory();
            }
            else
            {
                CategoryManager.Instance.InitializeCompleted += new EventHandler(Instance_InitializeCompleted);
            }
        }

        private void Instance_InitializeCompleted(object sender, EventArgs e)
        {
            CategoryManager.Instance.InitializeCompleted -= Instance_InitializeCompleted;

            if (this.CheckAccess())
            {
                GetPropertyCategory();
            }
            else
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(GetPropertyCategory));
            }
        }

        /// <summary>
        /// Groups match by raw key or by localized text, for example "BasicVFX.Mosaic" or its
        /// translation, so both forms of a group name are recognized. Each match wraps the group
        /// model in a new TrackerGroupViewModel inside a new TrackerCategoryViewModel, so a later
        /// match of the same kind replaces the earlier one. InitializeCategory runs even when no
        /// category is returned.
        /// </summary>
        private void GetPropertyCategory()
        {
            Category category = CategoryManager.Instance.GetCategory(CategoryType.Property);
            if (category != null)
            {
                this.TemplateCategoryVM = new CategoryViewModel(category, null);
                foreach (TreeViewItemViewModel g in this.TemplateCategoryVM.Children)
                {
                    StaticGroupViewModel item = g as StaticGroupViewModel;
                    if (item != null)
                    {
                        if (item.Name.Equals("BasicVFX.Mosaic") || item.Name.Equals(EditingSolution.EngineManager.LoadString("BasicVFX.Mosaic")))
                        {
                            // The group is added to its category before InitializeCategory runs on
                            // it, and then expanded.
                            TrackerGroupViewModel vm = new TrackerGroupViewModel(item.Model, null);
                            vm.Name = EditingSolution.EngineManager.LoadString(item.Name);
                            this._mosaicCategoryVM = new TrackerCategoryViewModel();
                            _mosaicCategoryVM.Children.Add(vm);
                            vm.InitializeCategory();
                            vm.IsExpanded = true;
                        }
                        else if (item.Name.Equals("BasicVFX.Blur") || item.Name.Equals(EditingSolution.EngineManager.LoadString("BasicVFX.Blur")))
                        {
                            TrackerGroupViewModel vm = new TrackerGroupViewModel(item.Model, null);
                            vm.Name = EditingSolution.EngineManager.LoadString(item.Name);
                            this._blurCategoryVM = new TrackerCategoryViewModel();
                            _blurCategoryVM.Children.Add(vm);
                            vm.InitializeCategory();
                            vm.IsExpanded = true;
                        }
                    }
                }
                // The default view over the groups has its filter cleared, so every group in the
                // template category is shown.
                ICollectionView collectionView = CollectionViewSource.GetDefaultView(this.TemplateCategoryVM.Children);
                if (collectionView != null)
                {
                    collectionView.Filter = null;
                }
            }
            InitializeCategory();
        }

        private void Initialize()
        {
            if (this.TemplateCategoryVM == null)
            {
                CreateTemplateCategory();
            }
            else
            {
                InitializeCategory();
            }
        }

        /// <summary>
        /// Raises change notifications for all three category properties so bound views pick up
        /// categories built after construction or on the dispatcher.
        /// </summary>
        private void InitializeCategory()
        {
            this.OnPropertyChanged("TemplateCategoryViewModel");
            this.OnPropertyChanged("MosaicCategoryVM");
            this.OnPropertyChanged("BlurCategoryVM");
        }

        #region Handle Event

        /// <summary>
        /// Rebuilds immediately on the raising thread, without the selection checks used for
        /// movie-selection changes.
        /// </summary>
        private void HandleHiddenEffectsChangedChanged(HiddenEffectsChangedEventArgs args)
        {
            RebuildCollections();
        }

        /// <summary>
        /// Ignored in area manual mode. Otherwise the work is queued on the dispatcher, so it reads
        /// the selection as it stands when the queued work runs.
        /// </summary>
        private void HandleMovieSelectedChanged(MovieSelectedChangedEventArgs args)
        {
            if (EditingSolution.TrackingMethod == TrackingMethod.AreaManualMode)
            {
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // This runs later on the dispatcher and reads the collections taken from the
                // timeline; before SetDataSource both are null and are treated as empty.
                if ((_currentSelectItems == null || _currentSelectItems.Count == 0) && (_currentSelectTracks == null || _currentSelectTracks.Count == 0))
                {
                    HasValidItems = false;
                    return;
                }
                // Here the first selected track takes precedence over an item's parent track,
                // unlike in SetDataSource.
                if (_currentSelectTracks != null && _currentSelectTracks.Count > 0)
                {
                    _currentSelectTrack = _currentSelectTracks[0];
                }

                UpdateGeneralProperties();
                // Rows are rebuilt only when the track differs from the last rebuilt one or no
                // rows exist, and the state update above left HasValidItems true.
                if (_lastRebuildTrack == _currentSelectTrack && TrackerCustomEffects.Count > 0)
                {
                    return;
                }
                if (HasValidItems)
                {
                    RebuildCollections();
                }
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Handlers on watched items are removed before the rows are disposed, so no effect
        /// notification reaches rows that are being torn down.
        /// </summary>
        private void ClearCollections()
        {
            if (_watchedItems.Count > 0)
            {
                foreach (VisualItemViewModel item in _watchedItems)
                {
                    item.PropertyChanged -= new PropertyChangedEventHandler(effect_PropertyChanged);
                }
                _watchedItems.Clear();
            }

            //  dispose of the view model items
            foreach (ObservableCollection<PropertyItemBaseViewModel> collection in _collectionManager)
            {
                if (collection.Count > 0)
                {
                    foreach (PropertyItemBaseViewModel item in collection)
                    {
                        item.Dispose();
                    }
                    collection.Clear();
                }
            }
        }

        /// <summary>
        /// Returns early before SetDataSource provides the selection. HasValidItems becomes true
        /// only for a MotionTrackingTrackViewModel with children; for other track types it keeps
        /// its previous value. With exactly one selected track, an empty track expands the tracking
        /// options, and the clip-art and text panels load from the track's EffectTrack.
        /// </summary>
        private void UpdateGeneralProperties()
        {
            if (_currentSelectItems == null)
            {
                return;
            }
            IsSelectedNoneOnTimeline = _currentSelectItems.Count <= 0;

            if (ValidateSelectedItems())
            {
                if (_currentSelectTrack != null && _currentSelectTrack is MotionTrackingTrackViewModel)
                {
                    HasValidItems = _currentSelectTrack.Children.Count != 0;
                    if (_currentSelectTracks.Count == 1)
                    {
                        if (!HasValidItems)
                        {
                            EditingViewSolution.EditViewModel.TrackerViewModel.IsTrackingOptionExpanded = true;
                        }
                        EditingViewSolution.EditViewModel.ClipArtPropertyViewModel.GetClipArtProperty((_currentSelectTrack as EffectTrackViewModel).DataModel as EffectTrack);
                        EditingViewSolution.EditViewModel.TextPropertyViewModel.GetFontProperty((_currentSelectTrack as EffectTrackViewModel).DataModel as EffectTrack);
                    }
                }
            }
            else
            {
                EditingViewSolution.EditViewModel.TrackerViewModel.Title = string.Empty;
                HasValidItems = false;
            }
        }

        /// <summary>
        /// A selection counts as valid whenever a current track exists; the selected item list is
        /// not inspected.
        /// </summary>
        private bool ValidateSelectedItems()
        {
            if (_currentSelectTrack == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The track's first child is watched for start and duration changes handled in
        /// item_PropertyChanged. Only hidden effects whose GUID is Mosaic or Blur become rows.
        /// _lastRebuildTrack is recorded even when the track has no hidden effects, so an unchanged
        /// selection with no rows still gets rebuilt later.
        /// </summary>
        private void RebuildCollections()
        {
            ClearCollections();

            ValidateSelectedItems();

            if (_currentSelectTrack != null)
            {
                if (_currentSelectTrack.Children.Count > 0)
                {
                    _currentSelectTrack.Children[0].PropertyChanged += new PropertyChangedEventHandler(item_PropertyChanged);
                }
                MotionTrackingTrack track = (_currentSelectTrack.DataModel as MotionTrackingTrack);
                if (track != null && track.HiddenEffects != null)
                {
                    _trackerCustomEffects.Clear();

                    foreach (EffectItem effect in track.HiddenEffects)
                    {
                        if (effect.NeeGuid == EffectGuids.Mosaic || effect.NeeGuid == EffectGuids.Blur)
                        {
                            // Recorded in _watchedItems so ClearCollections can detach the
                            // visibility handler attached below.
                            EffectItemViewModel item = new EffectItemViewModel(effect, this);
                            _watchedItems.Add(item);
                            if (effect.NeeGuid == EffectGuids.Mosaic)
                            {
                                item.Name = EditingSolution.EngineManager.LoadString("BasicVFX.Mosaic");
                            }
                            else if (effect.NeeGuid == EffectGuids.Blur)
                            {
                                item.Name = EditingSolution.EngineManager.LoadString("BasicVFX.Blur");
                            }
                            item.PropertyChanged += new PropertyChangedEventHandler(effect_PropertyChanged);
                            PropertyEffectItemViewModel propertyItem = new PropertyEffectItemViewModel(item, this, true);
                            propertyItem.IsExpanded = true;
                            // Row visibility starts from the effect's own flag;
                            // LongPropertyViewModel reads this flag to decide whether a value edit
                            // records the effect as added.
                            propertyItem.IsVisible = effect.IsVisible;
                            _trackerCustomEffects.Add(propertyItem);

                            // Linking the row to its tracker group lets that group edit the same
                            // row shown in the list; a missing category just leaves the row
                            // unlinked.
                            if (effect.NeeGuid == EffectGuids.Mosaic && _mosaicCategoryVM != null)
                            {
                                (_mosaicCategoryVM.Children[0] as TrackerGroupViewModel).PropertyEffectItemViewModel = propertyItem;
                            }
                            else if (effect.NeeGuid == EffectGuids.Blur && _blurCategoryVM != null)
                            {
                                (_blurCategoryVM.Children[0] as TrackerGroupViewModel).PropertyEffectItemViewModel = propertyItem;
                            }
                        }
                    }
                }

                _lastRebuildTrack = _currentSelectTrack;
            }
        }

        /// <summary>
        /// Only visibility changes matter here. The track's linked-effects flag is true if at least
        /// one hidden effect is visible; for example, mosaic hidden and blur visible gives true.
        /// </summary>
        private void effect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            String name = e.PropertyName;
            switch (name)
            {
                case "IsKeyFrameEnable":
                    break;
                case "IsVisible":
                    if (_currentSelectTrack != null)
                    {
                        MotionTrackingTrack track = (_currentSelectTrack.DataModel as MotionTrackingTrack);
                        if (track != null)
                        {
                            bool isVisibleLinkedItem = false;
                            foreach (EffectItem item in track.HiddenEffects)
                            {
                                if (item.IsVisible)
                                {
                                    isVisibleLinkedItem = true;
                                    break;
                                }
                            }
                            _currentSelectTrack.IsLinkedEffectsVisible = isVisibleLinkedItem;
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// For a fixed-area track, a start or duration change on its first clip sets the tracker's
        /// start to the clip start and its end to start plus duration; for example, start 4 and
        /// duration 6 gives end 10. The handler reads _currentSelectTrack, so it runs against the
        /// current selection, not the track that raised it.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            String name = e.PropertyName;
            switch (name)
            {
                case "StartTime":
                case "Duration":
                    if (_currentSelectTrack.IsFixedArea && _currentSelectTrack.Children.Count > 0)
                    {
                        if (_currentSelectTrack.Children[0] is EffectItemViewModel)
                        {
                            EffectItemViewModel clip = _currentSelectTrack.Children[0] as EffectItemViewModel;
                            EditingViewSolution.EditViewModel.TrackerViewModel.StartTime = clip.StartTime;
                            EditingViewSolution.EditViewModel.TrackerViewModel.EndTime = clip.StartTime + clip.Duration;
                        }
                    }
                    break;
                case "ThumbnailSource":
                    break;
                case "EffectsViewList":
                    break;
                default: break;
            }
        }
        #endregion
    }

}
