/*
 * Presents one timeline track as a tree node and keeps its children in step with the underlying
 * Track model. Existing items are turned into child view models at construction, and later model
 * collection changes flow through TrackViewModel_CollectionChanged to add or drop them. Model
 * property changes are re-raised under view names. Editing calls such as insert, cut, move, shift
 * and gap closing mostly pass straight to the model, whose collection events then rebuild the
 * children. The visual parts (content element, adorners, drag handlers, header menu hooks) exist
 * only between the Loaded and Unloaded commands bound by the view, so the methods that touch them
 * check for null first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using SelleVan.Common;
using SelleVan.Assets.Interface;
using SelleVan.Editing;
using Track = SelleVan.Editing.Track;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Movie.Interface;
using MotionTracker.MTResources;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Derived tracks can override Height, ResizeAffectedTrack, RelativeTrack,
    /// IsResizeThumbVisible, GetMouseOverTrack, InsertItems and QueryCanDrop. The base versions
    /// report this track alone: it resizes itself, has no relative track and always shows its
    /// resize thumb.
    /// </summary>
    public class TrackViewModel : TreeViewItemViewModel
    {
        #region Member

        /// <summary>
        /// Every data property reads and writes through this model. Its item collection and
        /// PropertyChanged events are subscribed in the constructor and unsubscribed in Dispose, so
        /// the model must not be swapped.
        /// </summary>
        protected readonly Track _model;
        /// <summary>
        /// Set to VideoTrack in the constructor. It feeds TimeLineConstant.GetTrackHeightByType
        /// wherever a preset height is turned into pixels.
        /// </summary>
        protected TrackViewModelType _vModelTrackType;

        /// <summary>
        /// Attaches and detaches the content element's UI events and owns the resize thumb and
        /// rename state. It also supplies TopOffset, BottomOffset and GetDraggingTime for hit tests
        /// during drags.
        /// </summary>
        protected TrackEventHelper _eventHelper;
        /// <summary>
        /// Recorded when the content track loads. ActualHeight uses its height while the node is
        /// expanded, and mouse positions for the gap command are taken relative to it.
        /// </summary>
        protected FrameworkElement _contentTrack;
        /// <summary>
        /// Looked up by the name "TrackingProcessBorder" and cast with as to Grid, so it stays null
        /// when that element is missing or not a Grid. BeginAnimation and EndAnimation then do
        /// nothing.
        /// </summary>
        protected FrameworkElement _trackBorder;

        /// <summary>
        /// Both adorners are built on the "TimelineTrackGrid" child when the content loads. They
        /// are detached and set to null on unload.
        /// </summary>
        protected TrackDraggingAdroner _draggingAdorner;
        protected TrackLockedAdroner _lockedAdorner;

        protected bool _trackEditable = true;
        private List<ThumbnailStatusItem> _thumbnailStatusList;

        /// <summary>
        /// Timeline time under the mouse when the content context menu last opened. It drives both
        /// the can-execute test and the work of the delete-gap command.
        /// </summary>
        private long _gapPosition;

        private DelegateCommand<object> _deleteGapCommand;
        /// <summary>
        /// Created on the first read of IContentTrackPasteCommand. Until then the context-menu
        /// handler skips refreshing it.
        /// </summary>
        protected DelegateCommand<object> _contentTrackPasteCommand;

        private IDragDropHandler _trackMoveDragDropHandler;
        private IDragDropHandler _trackContentDragDropHandler;

        private bool _isDraggingOver = false;

        /// <summary>
        /// Filled once in the constructor and bound as the track header's context menu entries.
        /// </summary>
        private List<MenuItemSource> _trackHeaderMenuItems = new List<MenuItemSource>();

        /// <summary>
        /// Flat list of item view models plus the valid fade transitions of source items. It
        /// differs from Children, which holds only item view models in model order.
        /// </summary>
        protected ObservableCollection<TreeViewItemViewModel> _viewItemsList = new ObservableCollection<TreeViewItemViewModel>();

        /// <summary>
        /// Kept so the header menu can switch this entry between the hide and show captions each
        /// time it opens.
        /// </summary>
        private MenuItemSource _hideTrackMenu;

        /// <summary>
        /// Changes call UpdateLockedAdorner, so the locked overlay follows every height update from
        /// loading or resizing.
        /// </summary>
        public static readonly DependencyProperty FinalTrackHeightProperty = DependencyProperty.Register("FinalTrackHeight", typeof(double), typeof(TrackViewModel), new UIPropertyMetadata(0.0d, OnFinalTrackHeightPropertyChanged));

        public static readonly DependencyProperty IsLinkedEffectsVisibleProperty =
            DependencyProperty.Register("IsLinkedEffectsVisible", typeof(bool), typeof(TrackViewModel), new UIPropertyMetadata(false));
        #endregion
        #region Constructors

        /// <summary>
        /// Order matters in the constructor. The model collection is hooked first, then existing
        /// items are mirrored, then selection, height, the model's PropertyChanged and the header
        /// menu are set up.
        /// </summary>
        public TrackViewModel(Track track,
            TreeViewItemViewModel vieeModel)
            : base(vieeModel)
        {
            _model = track;

            _eventHelper = new TrackEventHelper(this);

            _vModelTrackType = TrackViewModelType.VideoTrack;

            // The delete-gap command can run only when some visual item starts strictly after
            // _gapPosition. With items starting at 0 and 500, a gap position of 300 enables it,
            // while 500 or 600 disables it.
            _deleteGapCommand = new DelegateCommand<object>((param) => { DeleteAndCloseGap(); },
                                    (param) =>
                                    {
                                        return Children.Select(item => new { itemViewModel = item, vItem = item as VisualItemViewModel })
                                                       .Where(a => a.vItem != null && a.vItem.StartTime > _gapPosition)
                                                       .Select(a => a.vItem.StartTime).Count() > 0;
                                    });

            ((INotifyCollectionChanged)_model.ReadOnlyItems).CollectionChanged += new NotifyCollectionChangedEventHandler(TrackViewModel_CollectionChanged);

            VisualItemViewModel vTemp;
            // Mirrors items in model order, so a Children index matches a ReadOnlyItems index.
            // HandleChildrenCollectionChanged relies on this when it uses the event's starting
            // indexes.
            foreach (VisualItem viteminTrack in track.ReadOnlyItems)
            {
                vTemp = ViewModelCreater.CreateVisualItemViewModel(viteminTrack, this);
                Children.Add(vTemp);
                _viewItemsList.Add(vTemp);
                if (vTemp is SourceItemViewModel)
                {
                    // AddTransitionItem lists a fade transition only when it reports IsValid, so
                    // source items without real fades add nothing extra to the flat list.
                    AddTransitionItem((vTemp as SourceItemViewModel).FadeInTransition);
                    AddTransitionItem((vTemp as SourceItemViewModel).FadeOutTransition);
                }
                // Source items whose data model has a LinkedItem are registered with the timeline
                // so the paired items can be found from there.
                if ((vTemp is SourceItemViewModel) && (((vTemp as SourceItemViewModel).DataModel as SourceItem).LinkedItem != null))
                {
                    Timeline.AddLinkedItem(vTemp as SourceItemViewModel);
                }

                // Called only after the view model is in Children and the flat list, so the item
                // can already see its parent track.
                vTemp.OnAddedToTrack();
            }

            // A model already marked selected makes this the only selected track, replacing any
            // earlier selection.
            if (track.IsSelected && !Timeline.SelectTracks.Contains(this))
            {
                Timeline.SelectTracks.Clear();
                Timeline.SelectTracks.Add(this);
            }

            // Starting value from the preset height for this type. OnContentTrackloaded and the
            // content element's SizeChanged later replace it with measured heights.
            FinalTrackHeight = TimeLineConstant.GetTrackHeightByType(Height, this.TrackViewModelType);
            _model.PropertyChanged += new PropertyChangedEventHandler(Track_PropertyChanged);

            // Menu order is Add track, Add fixed area when allowed, Rename, Hide/Show, Remove,
            // Remove others, Remove all. The last three use timeline-wide commands.
            this.TrackHeaderMenuItems.Add(new MenuItemSource(Strings.EditingUIAddTrack, TimelineCommands.AddTrackCommand));
            // for trackers will add extra fixed areas, we shouldn't enable this function for AI tracker
            if (Timeline.TrackingMethod != TrackingMethod.AITrack)
            {
                this.TrackHeaderMenuItems.Add(new MenuItemSource(Strings.EditingUIAddFixedArea, TimelineCommands.AddFixedAreaCommand));
            }
            this.TrackHeaderMenuItems.Add(new MenuItemSource(Strings.EditingUIRenameTrack, new TrackRenameCommand(this)));
            // Takes one instance from IHideTrackCommand, which builds a new command on each read,
            // and keeps the entry so its caption can be updated later.
            _hideTrackMenu = new MenuItemSource(Strings.EditingUIHideTrack, IHideTrackCommand);
            this.TrackHeaderMenuItems.Add(_hideTrackMenu);
            // This track is passed as the command parameter so the removal commands know which
            // header was clicked.
            this.TrackHeaderMenuItems.Add(new MenuItemSource(Strings.EditingUIRemoveTrack, TimelineCommands.RemoveSelectedTracksCommand, this));
            this.TrackHeaderMenuItems.Add(new MenuItemSource(Strings.EditingUIRemoveOtherTrackers, TimelineCommands.RemoveOtherTracksCommand, this));
            this.TrackHeaderMenuItems.Add(new MenuItemSource(Strings.EditingUIRemoveAllTrackers, TimelineCommands.RemoveAllTracksCommand));
        }

        #endregion

        #region Properties

        public ObservableCollection<TreeViewItemViewModel> ViewItemsList
        {
            get { return _viewItemsList; }
        }

        public override bool IsExpanded
        {
            // The change hook runs only on a real change. The old value is passed as !value, which
            // is correct because the two values were just found to differ.
            set
            {
                if (base.IsExpanded != value)
                {
                    base.IsExpanded = value;

                    OnIsExpandedChanged(!value, value);
                }
            }
            get
            {
                return base.IsExpanded;
            }
        }

        public TrackViewModelType TrackViewModelType
        {
            get
            {
                return _vModelTrackType;
            }
        }

        public bool IsItemsVisible
        {
            get { return _model.IsItemsVisible; }
            // Each real change is wrapped in its own undo unit from the model's history, with
            // EditingViewSolution.OnTimelineChanged as the callback. Setting the same value
            // records nothing.
            set
            {
                if (_model.IsItemsVisible != value)
                {
                    History.Start("UndoUnit_IsItemsVisible", EditingViewSolution.OnTimelineChanged);
                    _model.IsItemsVisible = value;
                    History.Commit();
                }
            }
        }

        public bool IsTrackEditable
        {
            get { return _trackEditable; }
            set
            {
                if (value != _trackEditable)
                {
                    _trackEditable = value;
                    OnPropertyChanged("IsTrackEditable");
                }
            }
        }

        public bool IsDraggingOver
        {
            get { return _isDraggingOver; }
            // Raises the change notification on every set, even when the value is unchanged.
            set { _isDraggingOver = value; OnPropertyChanged("IsDraggingOver"); }
        }

        public double ActualHeight
        {
            // Takes the preset height for the type, or UserDefinedHeight when the preset is User.
            // While expanded, the loaded content element can make it taller. Example: preset 40
            // and an expanded content height of 120 give 120. When collapsed the result stays 40.
            get
            {
                double trackHeight = 0d;

                if (Height != TrackHeight.User)
                {
                    trackHeight = TimeLineConstant.GetTrackHeightByType(Height, this.TrackViewModelType);
                }
                else
                {
                    trackHeight = UserDefinedHeight;
                }

                if (IsExpanded && _contentTrack != null)
                {
                    trackHeight = Math.Max(trackHeight, _contentTrack.ActualHeight);
                }

                return trackHeight;
            }
        }

        public double MinHeight
        {
            // When expanded, the extra height above the base is kept and MIN_TRACK_HEIGHT is added
            // to it. Example: base 40 and ActualHeight 120 give 80 + MIN_TRACK_HEIGHT. When
            // collapsed the result is MIN_TRACK_HEIGHT alone.
            get
            {
                if (IsExpanded)
                {
                    double height = 0d;
                    if (Height != TrackHeight.User)
                    {
                        height = TimeLineConstant.GetTrackHeightByType(Height, this.TrackViewModelType);
                    }
                    else
                    {
                        height = UserDefinedHeight;
                    }
                    return ActualHeight - height + TimeLineConstant.MIN_TRACK_HEIGHT;
                }
                else
                {
                    return TimeLineConstant.MIN_TRACK_HEIGHT;
                }
            }
        }

        public TimelineViewModel Timeline
        {
            // Walks up the parent chain on every read rather than caching the timeline.
            get { return FindParent<TimelineViewModel>(); }
        }

        public double MaxHeight
        {
            // Mirrors MinHeight with MAX_TRACK_HEIGHT, so the resize limits move by the same
            // expanded extra height.
            get
            {
                if (IsExpanded)
                {
                    double height = 0d;
                    if (Height != TrackHeight.User)
                    {
                        height = TimeLineConstant.GetTrackHeightByType(Height, this.TrackViewModelType);
                    }
                    else
                    {
                        height = UserDefinedHeight;
                    }
                    return ActualHeight - height + TimeLineConstant.MAX_TRACK_HEIGHT;
                }
                else
                {
                    return TimeLineConstant.MAX_TRACK_HEIGHT;
                }
            }
        }

        public long Duration
        {
            get { return _model.Duration; }
        }

        /// <summary>
        /// Which used to get/set whether the track is visibility in movie windows and realtime preview at ceartain time
        /// </summary>
        public bool IsVisible
        {
            // Passes straight to the model with no change notification of its own.
            // Track_PropertyChanged forwards the model's IsVisible event and updates the locked
            // adorner.
            get { return _model.IsVisible; }
            set { _model.IsVisible = value; }
        }

        public virtual TrackViewModel ResizeAffectedTrack
        {
            get
            {
                return this;
            }
        }

        public virtual TrackViewModel RelativeTrack
        {
            get
            {
                return null;
            }
        }

        public virtual bool IsResizeThumbVisible
        {
            get { return true; }
        }

        internal bool AllowAction
        {
            // Insertion by pixel offset is refused on hidden tracks through this flag.
            get { return IsVisible; }
        }

        public virtual TrackHeight Height
        {
            get { return _model.Height; }
            // Switching to any preset resets UserDefinedHeight to 0, so a later return to User
            // starts from zero rather than an old size. Only Height is raised here.
            set
            {
                if (_model.Height != value)
                {
                    if (value != TrackHeight.User)
                    {
                        UserDefinedHeight = 0;
                    }
                    _model.Height = value;
                    OnPropertyChanged("Height");
                }
            }
        }

        public virtual TLGeometry TrackerShape
        {
            get { return _model.DefaultShape; }
            // Raises TrackerShape only when the model's DefaultShape actually changes.
            set
            {
                if (_model.DefaultShape != value)
                {
                    _model.DefaultShape = value;
                    OnPropertyChanged("TrackerShape");
                }
            }
        }

        public double UserDefinedHeight
        {
            get { return _model.UserDefinedHeight; }
            // Notifies on every set without comparing to the old value.
            set { _model.UserDefinedHeight = value; OnPropertyChanged("UserDefinedHeight"); }
        }

        public TrackType Type
        {
            get { return _model.Type; }
        }

        public string Name
        {
            get { return _model.Name; }
            set { _model.Name = value; }
        }

        internal bool IsDraggingAdornerVisiable
        {
            // The getter reads the adorner directly, so read it only while the content track is
            // loaded. The setter is ignored when there is no adorner.
            get
            {
                return _draggingAdorner.IsVisible;
            }
            set
            {
                if (_draggingAdorner != null)
                {
                    if (value == true)
                    {
                        _draggingAdorner.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _draggingAdorner.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        internal Track DataModel
        {
            get
            {
                return _model;
            }
        }

        public bool IsFixedArea
        {
            // True only for an EffectTrack model flagged as a fixed area. Every other track type
            // gives false.
            get
            {
                return _model is EffectTrack && (_model as EffectTrack).IsFixedArea;
            }
        }

        public AssetType SupportedItemAssetTypes
        {
            // A flag set. IsSupportDragItem tests dragged asset types against it bitwise.
            get
            {
                return _model.SupportedItemAssetTypes;
            }
        }

        public List<ThumbnailStatusItem> ThumbnailStatusList
        {
            // Built on the first read and then reused. Video tracks get four options and audio
            // tracks two, while any other type gets an empty list.
            get
            {
                if (_thumbnailStatusList == null)
                {
                    _thumbnailStatusList = new List<ThumbnailStatusItem>();
                    if (this.Type == TrackType.Video)
                    {
                        _thumbnailStatusList.Add(new ThumbnailStatusItem(this) { Title = ThumbNailStatus.None, DisplayString = "No thumbnail" });
                        _thumbnailStatusList.Add(new ThumbnailStatusItem(this) { Title = ThumbNailStatus.Beginning, DisplayString = "Thumbnail at the beginning" });
                        _thumbnailStatusList.Add(new ThumbnailStatusItem(this) { Title = ThumbNailStatus.BeginningEnd, DisplayString = "Thumbnail at the beginning and at the end" });
                        _thumbnailStatusList.Add(new ThumbnailStatusItem(this) { Title = ThumbNailStatus.FilmStrip, DisplayString = "Show filmstrip" });
                    }
                    else if (this.Type == TrackType.Audio)
                    {
                        _thumbnailStatusList.Add(new ThumbnailStatusItem(this) { Title = ThumbNailStatus.AudioNothing, DisplayString = "Nothing" });
                        _thumbnailStatusList.Add(new ThumbnailStatusItem(this) { Title = ThumbNailStatus.AudioWaveform, DisplayString = "Waveform" });
                    }
                }
                return _thumbnailStatusList;
            }
        }
        public List<MenuItemSource> TrackHeaderMenuItems
        {
            get
            {
                return _trackHeaderMenuItems;
            }
        }

        /// <summary>
        /// 返回Track的视图
        /// </summary>
        internal FrameworkElement View
        {
            get
            {
                return _contentTrack;
            }
        }

        public ThumbNailStatus ViewMode
        {
            // Translates the model's per-type view mode enums into the shared ThumbNailStatus.
            // Other track types always read None, and the setter ignores them.
            get
            {
                switch (_model.Type)
                {
                    case TrackType.Video:
                        return ConvertToThumbNailStatus((_model as VideoTrack).ViewMode);
                    case TrackType.Audio:
                        return ConvertToThumbNailStatus((_model as AudioTrack).ViewMode);
                    default:
                        return ThumbNailStatus.None;
                }
            }
            set
            {
                switch (_model.Type)
                {
                    case TrackType.Video:
                        (_model as VideoTrack).ViewMode = VConvertFromThumbNailStatus(value);
                        break;
                    case TrackType.Audio:
                        (_model as AudioTrack).ViewMode = AConvertFromThumbNailStatus(value);
                        break;
                    default:
                        break;
                }
            }
        }

        #region Drag Drop
        /// <summary>
        /// move track的drag and drop的handler
        /// </summary>
        public IDragDropHandler TrackMoveDragDrop
        {
            // Created in OnHeaderTrackloaded when missing and cleared on header unload, so it
            // exists only while the header is loaded.
            get { return _trackMoveDragDropHandler; }
            set
            {
                _trackMoveDragDropHandler = value; OnPropertyChanged("TrackMoveDragDrop");
            }
        }

        /// <summary>
        /// track content的drag and drop的handler
        /// </summary>
        public IDragDropHandler TrackContentDragDrop
        {
            // Created in OnContentTrackloaded on the track grid when missing and cleared on
            // content unload.
            get { return _trackContentDragDropHandler; }
            set
            {
                _trackContentDragDropHandler = value; OnPropertyChanged("TrackContentDragDrop");
            }
        }
        #endregion

        public virtual bool IsSelected
        {
            // A view model without a model reports not selected, and setting the property then
            // does nothing.
            get
            {
                if (_model == null)
                    return false;

                return _model.IsSelected;
            }
            set
            {
                if (_model != null)
                {
                    // The model raises IsSelected, and Track_PropertyChanged uses it to keep
                    // Timeline.SelectTracks in step. This setter only adds the shape and highlight
                    // side effects.
                    _model.IsSelected = value;

                    if (value)
                    {
                        // Selecting a track makes its default shape the current tracker shape for
                        // drawing.
                        EditingViewSolution.EditViewModel.TrackerViewModel.CurrentTrackerShape = (TrackerShape)_model.DefaultShape;
                    }
                    else
                    {
                        IsHighLight = false;
                    }
                }
            }
        }

        public bool IsHighLight
        {
            get { return _model.IsHighLight; }
            set
            {
                // Raises IsHighLight on every set. Deselection clears it both here and in
                // Track_PropertyChanged.
                _model.IsHighLight = value;
                OnPropertyChanged("IsHighLight");
            }
        }

        #region Visual Items

        public double FinalTrackHeight
        {
            get { return (double)GetValue(FinalTrackHeightProperty); }
            set { SetValue(FinalTrackHeightProperty, value); }
        }

        private static void OnFinalTrackHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TrackViewModel registers this property, so the cast cannot fail.
            TrackViewModel track = (TrackViewModel)d;
            track.UpdateLockedAdorner();
        }

        public bool IsLinkedEffectsVisible
        {
            get { return (bool)GetValue(IsLinkedEffectsVisibleProperty); }
            set { SetValue(IsLinkedEffectsVisibleProperty, value); }
        }
        #endregion

        #region Commands

        public ICommand ContentTrackLoaded
        {
            get
            {
                // Each read builds a new command. The view binds these to the content element's
                // load and unload, passing the element as the parameter.
                return new DelegateCommand<object>(OnContentTrackloaded);
            }
        }

        public ICommand ContentTrackUnLoaded
        {
            get
            {
                return new DelegateCommand<object>(OnContentTrackUnloaded);
            }
        }

        public ICommand HeaderTrackLoaded
        {
            get
            {
                // The header load and unload handlers get the header element as the parameter and
                // hook or unhook its context menu and move grid.
                return new DelegateCommand<object>(OnHeaderTrackloaded);
            }
        }

        public ICommand HeaderTrackUnLoaded
        {
            get
            {
                return new DelegateCommand<object>(OnHeaderTrackUnloaded);
            }
        }

        public ICommand IUpdateThumbNailCommand
        {
            get
            {
                // A fresh command per read. It needs a defined ThumbNailStatus value as its
                // parameter, as UpdateThumbNailCommand checks.
                return new UpdateThumbNailCommand(this);
            }
        }

        public ICommand IDeleteAndCloseGapCommand
        {
            get
            {
                return _deleteGapCommand;
            }
        }

        public ICommand IHideTrackCommand
        {
            get
            {
                // Toggles IsItemsVisible, which goes through the undo history.
                return new DelegateCommand<object>(HideTrack);
            }
        }

        public ICommand ILockTrackCommand
        {
            get
            {
                return new DelegateCommand<object>(LockTrack);
            }
        }

        public ICommand IContentTrackPasteCommand
        {
            get
            {
                // Can-execute needs the global paste command to be available and the timeline to
                // accept pasting onto this track.
                if (_contentTrackPasteCommand == null)
                {
                    _contentTrackPasteCommand = new DelegateCommand<object>((param) => { PasteCommandExecute(); }, (param) => { return CanPasteCommandExecute(); });
                }
                return _contentTrackPasteCommand;
            }
        }
        #endregion
        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // The flat list is cleared before the children are disposed. Children are removed from
            // the end so RemoveAt never shifts entries still to be visited.
            if (disposing)
            {
                _viewItemsList.Clear();

                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    Children[i].Dispose();
                    Children.RemoveAt(i);
                }

                ((INotifyCollectionChanged)_model.ReadOnlyItems).CollectionChanged -= new NotifyCollectionChangedEventHandler(TrackViewModel_CollectionChanged);

                // Removing a new delegate works because delegate equality compares target and
                // method, matching the handler added in the constructor.
                _model.PropertyChanged -= new PropertyChangedEventHandler(Track_PropertyChanged);
            }

            base.Dispose(disposing);
        }

        private void TrackViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While the timeline is adding asynchronously, handling is queued on the dispatcher at
            // Input priority. The captured event args are then applied after the current work
            // finishes, not inside the model's change.
            if (FindParent<TimelineViewModel>().IsAddingAsyn)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { HandleChildrenCollectionChanged(sender, e); }));
            }
            else
            {
                HandleChildrenCollectionChanged(sender, e);
            }
        }

        private void HandleChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Children are inserted and removed at the model's starting indexes, which holds only
            // while Children and ReadOnlyItems stay in the same order.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        List<VisualItem> insertList = new List<VisualItem>();

                        foreach (var item in e.NewItems)
                        {
                            VisualItem i = item as VisualItem;
                            if (i != null)
                            {
                                insertList.Add(i);
                            }
                        }

                        // The new view model goes to Children at the model's index but is appended
                        // to the flat list, whose order does not follow the timeline.
                        VisualItemViewModel viewItem = ViewModelCreater.CreateVisualItemViewModel(e.NewItems[0] as VisualItem, this);
                        Children.Insert(e.NewStartingIndex, viewItem);
                        _viewItemsList.Add(viewItem);
                        if (viewItem is SourceItemViewModel)
                        {
                            AddTransitionItem((viewItem as SourceItemViewModel).FadeInTransition);
                            AddTransitionItem((viewItem as SourceItemViewModel).FadeOutTransition);
                        }
                        if ((viewItem is SourceItemViewModel) && (((viewItem as SourceItemViewModel).DataModel as SourceItem).LinkedItem != null))
                        {
                            Timeline.AddLinkedItem(viewItem as SourceItemViewModel);
                        }

                        viewItem.OnAddedToTrack();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // An index past the end of Children is ignored, so a removal that was never
                    // mirrored does nothing.
                    if (e.OldStartingIndex < Children.Count)
                    {
                        TreeViewItemViewModel o = Children[e.OldStartingIndex];
                        if (o is SourceItemViewModel)
                        {
                            // Fade transitions leave the flat list before the item is disposed, so
                            // no disposed item's transitions stay listed.
                            RemoveTransitionItem((o as SourceItemViewModel).FadeInTransition);
                            RemoveTransitionItem((o as SourceItemViewModel).FadeOutTransition);
                        }
                        _viewItemsList.Remove(Children[e.OldStartingIndex]);
                        Children[e.OldStartingIndex].Dispose();
                        Children.RemoveAt(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset drops every child from the end backwards, removing transitions and
                    // disposing each one.
                    for (int i = Children.Count - 1; i >= 0; i--)
                    {
                        TreeViewItemViewModel o = Children[i];
                        if (o is SourceItemViewModel)
                        {
                            RemoveTransitionItem((o as SourceItemViewModel).FadeInTransition);
                            RemoveTransitionItem((o as SourceItemViewModel).FadeOutTransition);
                        }
                        _viewItemsList.Remove(Children[i]);
                        Children[i].Dispose();
                        Children.RemoveAt(i);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace and Move are not mirrored into Children. They are only written to
                    // the trace as errors.
                    NVTrace.ErrorOutput("[TrackViewModel] TimelineTracks NotifyCollectionChangedAction.Replace");
                    break;
                case NotifyCollectionChangedAction.Move:
                    NVTrace.ErrorOutput("[TrackViewModel] TimelineTracks NotifyCollectionChangedAction.Replace");
                    break;
                default:
                    break;
            }
        }

        public void UpdateLockedAdorner()
        {
            // Does nothing until the content track has loaded and created the adorner.
            if (_lockedAdorner != null)
            {
                _lockedAdorner.Update();
            }
        }

        protected virtual void Track_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model names IsItemsLocked and IsItemsLockEnabled are re-raised as IsLocked and
            // IsLockEnabled. All other names are forwarded unchanged before the reactions below.
            string propertyName = e.PropertyName;

            if (string.Equals(e.PropertyName, "IsItemsLocked"))
            {
                propertyName = "IsLocked";
            }
            else if (string.Equals(e.PropertyName, "IsItemsLockEnabled"))
            {
                propertyName = "IsLockEnabled";
            }
            OnPropertyChanged(propertyName);

            if (string.Equals(propertyName, "IsLocked"))
            {
                // Lock and visibility changes both update the locked adorner, which only reacts
                // when the track is hidden.
                SyncLocked2Items();
                UpdateLockedAdornerVisibility();
            }

            if (string.Equals(propertyName, "IsVisible"))
            {
                UpdateLockedAdornerVisibility();
            }

            if (string.Equals(propertyName, "IsSelected"))
            {
                if (IsSelected)
                {
                    // A newly selected track joins SelectTracks. If it is already there, a
                    // MovieSelectedChangedEvent with null arguments is published instead.
                    if (!Timeline.SelectTracks.Contains(this))
                    {
                        Timeline.SelectTracks.Add(this);
                    }
                    else
                    {
                        EditingSolution.GetEvent<MovieSelectedChangedEvent>().Publish(new MovieSelectedChangedEventArgs(null, null));
                    }
                }
                else
                {
                    if (Timeline.SelectTracks.Contains(this))
                    {
                        // Deselection takes the track out of SelectTracks and clears the
                        // highlight.
                        Timeline.SelectTracks.Remove(this);
                    }
                    IsHighLight = false;
                }
            }
        }

        protected virtual void OnIsExpandedChanged(bool oldValue, bool newValue)
        {
            // Collapsing drops each source item's effects list. A selected item whose content
            // isn't selected gets itself set as the selected content.
            if (oldValue == true && newValue == false)
            {
                foreach (TreeViewItemViewModel item in Children)
                {
                    SourceItemViewModel visualItem = item as SourceItemViewModel;
                    if (visualItem != null)
                    {
                        visualItem.EffectsViewList = null;
                        if (visualItem.IsSelected && !visualItem.IsSelectedContent)
                        {
                            visualItem.SetSelectedContent(visualItem);
                        }
                    }
                }
            }

            // Expanding asks each source item to show its effect panel again.
            if (newValue == true && oldValue == false)
            {
                foreach (TreeViewItemViewModel item in Children)
                {
                    SourceItemViewModel visualItem = item as SourceItemViewModel;
                    if (visualItem != null)
                    {
                        visualItem.NotifyShowEffectPanel();
                    }
                }
            }
        }

        protected virtual void OnResizeThumbLoaded(object sender)
        {
            Thumb resizeThumb = sender as Thumb;
            if (resizeThumb != null)
            {
                // Only Thumb senders are passed on, so other elements are ignored.
                _eventHelper.InitResizeThumb(resizeThumb);
            }
        }

        protected virtual void OnResizeThumbUnLoaded(object sender)
        {
            Thumb resizeThumb = sender as Thumb;
            if (resizeThumb != null)
            {
                _eventHelper.UnInitResizeThumb(resizeThumb);
            }
        }

        protected virtual void OnContentTrackloaded(object sender)
        {
            var contentTrack = sender as FrameworkElement;
            // Computed before _contentTrack is replaced, so the expanded-height part uses whatever
            // element was stored before this call.
            FinalTrackHeight = ActualHeight;
            if (contentTrack != null)
            {
                _contentTrack = contentTrack;

                // The dragging and locked adorners are both attached to the "TimelineTrackGrid"
                // child of the content element.
                FrameworkElement trackGrid = FrameworkElementExtension.FindChildByName(contentTrack, "TimelineTrackGrid");

                _draggingAdorner = new TrackDraggingAdroner(trackGrid);

                _lockedAdorner = new TrackLockedAdroner(trackGrid, this);
                // Run straight after the adorner exists, so a track that is already hidden starts
                // with the overlay collapsed.
                UpdateLockedAdornerVisibility();

                _trackBorder = FrameworkElementExtension.FindChildFromName("TrackingProcessBorder", contentTrack) as Grid;

                _eventHelper.AttachUIEvent(contentTrack);

                // The SizeChanged handler keeps FinalTrackHeight equal to the element's measured
                // height from here on.
                contentTrack.SizeChanged += new SizeChangedEventHandler(element_SizeChanged);

                contentTrack.ContextMenuOpening += new ContextMenuEventHandler(element_ContextMenuOpening);

                // An existing handler is kept, so reloading without an unload does not replace it.
                if (this.TrackContentDragDrop == null)
                {
                    this.TrackContentDragDrop = new TrackContentDragDrop(trackGrid, this);
                }
            }
        }

        void element_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Converts the mouse X into timeline time at the current zoom, so the gap commands act
            // on the spot that was right-clicked.
            Point mousePoint = Mouse.GetPosition(_contentTrack);
            _gapPosition = TimeLineConstant.ConvertUIWidthToTime(FindParent<TimelineViewModel>().Zoom, mousePoint.X);
            // Can-execute results are refreshed before the menu shows, because they depend on the
            // new _gapPosition and on clipboard state.
            _deleteGapCommand.RaiseCanExecuteChanged();

            if (_contentTrackPasteCommand != null)
                _contentTrackPasteCommand.RaiseCanExecuteChanged();

            TimelineCommands.FitSlideshowToMusicCommand.RaiseCanExecuteChanged();
            TimelineCommands.FitMusicToSlideshowCommand.RaiseCanExecuteChanged();
        }

        protected virtual void OnContentTrackUnloaded(object sender)
        {
            // Both adorners are detached first, even when the sender is not a FrameworkElement.
            var contentTrack = sender as FrameworkElement;

            if (_draggingAdorner != null)
            {
                _draggingAdorner.Detach();
                _draggingAdorner = null;
            }

            if (_lockedAdorner != null)
            {
                _lockedAdorner.Detach();
                _lockedAdorner = null;
            }

            if (contentTrack != null)
            {
                // Handlers are removed with fresh delegates, which match the ones added on load.
                _eventHelper.DetachUIEvent(contentTrack);

                contentTrack.SizeChanged -= new SizeChangedEventHandler(element_SizeChanged);

                contentTrack.ContextMenuOpening -= new ContextMenuEventHandler(element_ContextMenuOpening);

                if (this.TrackContentDragDrop != null)
                {
                    this.TrackContentDragDrop = null;
                }
            }
        }

        protected virtual void OnHeaderTrackloaded(object sender)
        {
            // Hooks the header's context menu so commands are re-evaluated each time it opens.
            FrameworkElement headerTrack = sender as FrameworkElement;

            if (headerTrack != null && headerTrack.ContextMenu != null)
            {
                headerTrack.ContextMenu.Opened += HeaderTrackContextMenu_Opened;
            }

            // The "TrackMoveGrid" part handles dragging the track up or down. The move border and
            // the drag handler are set up only when it exists.
            FrameworkElement moveTrackGrid = FrameworkElementExtension.FindChildFromName("TrackMoveGrid", headerTrack);
            if (moveTrackGrid != null)
            {
                moveTrackGrid.MouseLeftButtonDown += new MouseButtonEventHandler(moveGrid_MouseLeftButtonDown);
                moveTrackGrid.MouseLeftButtonUp += new MouseButtonEventHandler(moveGrid_MouseLeftButtonUp);
                moveTrackGrid.MouseLeave += new MouseEventHandler(moveGrid_MouseLeave);
                moveTrackGrid.MouseMove += new MouseEventHandler(moveGrid_MouseMove);

                if (this.TrackMoveDragDrop == null)
                {
                    this.TrackMoveDragDrop = new TrackMoveDragDrop(moveTrackGrid, headerTrack, this);
                }
            }
        }

        protected virtual void OnHeaderTrackUnloaded(object sender)
        {
            var headerTrack = sender as FrameworkElement;

            if (headerTrack != null && headerTrack.ContextMenu != null)
            {
                headerTrack.ContextMenu.Opened -= HeaderTrackContextMenu_Opened;
            }

            FrameworkElement moveTrackGrid = FrameworkElementExtension.FindChildFromName("TrackMoveGrid", headerTrack);
            if (moveTrackGrid != null)
            {
                moveTrackGrid.MouseLeftButtonDown -= new MouseButtonEventHandler(moveGrid_MouseLeftButtonDown);
                moveTrackGrid.MouseLeftButtonUp -= new MouseButtonEventHandler(moveGrid_MouseLeftButtonUp);
                moveTrackGrid.MouseLeave -= new MouseEventHandler(moveGrid_MouseLeave);
                moveTrackGrid.MouseMove -= new MouseEventHandler(moveGrid_MouseMove);

                if (this.TrackMoveDragDrop != null)
                {
                    this.TrackMoveDragDrop = null;
                }
            }
        }

        private void moveGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the move grid. Pressing on it shows the "trackMoveBorder" child as
            // move feedback.
            FrameworkElement headerTrack = sender as FrameworkElement;

            if (headerTrack != null)
            {
                FrameworkElement moveBorder = FrameworkElementExtension.FindChildFromName("trackMoveBorder", headerTrack);
                if (moveBorder != null)
                {
                    moveBorder.Visibility = Visibility.Visible;
                }
            }
        }

        private void moveGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button hides the move border again.
            FrameworkElement headerTrack = sender as FrameworkElement;

            if (headerTrack != null)
            {
                FrameworkElement moveBorder = FrameworkElementExtension.FindChildFromName("trackMoveBorder", headerTrack);
                if (moveBorder != null)
                {
                    moveBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void moveGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the grid also hides the border, so it does not stay visible when the button
            // is released elsewhere.
            FrameworkElement headerTrack = sender as FrameworkElement;

            if (headerTrack != null)
            {
                FrameworkElement moveBorder = FrameworkElementExtension.FindChildFromName("trackMoveBorder", headerTrack);
                if (moveBorder != null)
                {
                    moveBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void moveGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement)
            {
                // Sets the hand cursor on every mouse move over the grid, since Mouse.SetCursor
                // lasts only until the next cursor query.
                Mouse.SetCursor(Cursors.Hand);
            }
        }

        protected void UpdateLockedAdornerVisibility()
        {
            // Acts only when the track is hidden: it shows the content context menu and collapses
            // the locked overlay. A visible track leaves both unchanged. _contentTrack is set
            // whenever the adorner exists, since both come from the same load.
            if (_lockedAdorner != null)
            {
                if (IsVisible == false)
                {
                    _contentTrack.ContextMenu.Visibility = Visibility.Visible;
                    _lockedAdorner.Visibility = Visibility.Collapsed;
                }
            }
        }

        void element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each measured size change goes to FinalTrackHeight, which in turn updates the locked
            // adorner.
            FinalTrackHeight = (sender as FrameworkElement).ActualHeight;
        }

        private void HeaderTrackContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;

            // Composite commands are asked to raise their own change notification. For plain
            // commands, the generated MenuItem is enabled from CanExecute(null) directly.
            foreach (MenuItemSource itemSource in menu.Items)
            {
                if (itemSource != null)
                {
                    CompositeCommand compositeCommand = itemSource.Command as CompositeCommand;
                    if (compositeCommand != null)
                    {
                        compositeCommand.RaiseCanExecuteChanged();
                    }
                    else if (itemSource.Command != null)
                    {
                        MenuItem menuItem = menu.ItemContainerGenerator.ContainerFromItem(itemSource) as MenuItem;
                        menuItem.IsEnabled = itemSource.Command.CanExecute(null);
                    }
                }
            }

            if(_hideTrackMenu != null)
            {
                // The caption follows the model's item visibility as the menu opens: hide while
                // items show, show while they are hidden.
                _hideTrackMenu.Header = IsItemsVisible == true ? Strings.EditingUIHideTrack : Strings.EditingUIShowTrack;
            }
        }

        private void SyncLocked2Items()
        {
            foreach (TreeViewItemViewModel item in Children)
            {
                var vItem = item as VisualItemViewModel;
            }
        }
        #endregion

        public virtual TrackViewModel GetMouseOverTrack(double verticalOffset)
        {
            TrackViewModel track = null;
            // The bounds are inclusive and hidden tracks never match. Example: TopOffset 100 and
            // BottomOffset 140 give this track for 100 or 140, and null for 141.
            if (IsVisible && verticalOffset >= TopOffset && verticalOffset <= BottomOffset)
            {
                track = this;
            }

            return track;
        }

        public double TopOffset
        {
            get
            {
                return _eventHelper.TopOffset;
            }
        }

        public double BottomOffset
        {
            get
            {
                return _eventHelper.BottomOffset;
            }
        }

        public History History
        {
            // The model's undo history, used as the undo unit for IsItemsVisible changes.
            get { return _model.UndoHistory; }
        }

        public void AddTransitionItem(TransitionItemViewModel item)
        {
            // Invalid transitions are never listed, so removing one later finds nothing.
            if (item.IsValid)
            {
                _viewItemsList.Add(item);
            }
        }
        public void RemoveTransitionItem(TransitionItemViewModel item)
        {
            // Checks membership first, so removing a transition that was never added does nothing.
            if (_viewItemsList.Contains(item))
                _viewItemsList.Remove(item);
        }

        public void RemoveVisualItem(VisualItem item, TrackOperateMode mode)
        {
            // Only the model changes here. The view model goes away when the model's Remove event
            // reaches HandleChildrenCollectionChanged.
            _model.Remove(item, mode);
        }

        public void RemoveAll()
        {
            _model.RemoveAll();
        }

        public void BeginAnimation()
        {
            // Returns at once before the tracking border has loaded.
            if (_trackBorder == null)
                return;

            // The border is disabled while the storyboard runs. Any exception from looking up or
            // starting the storyboard is swallowed.
            _trackBorder.IsEnabled = false;
            FrameworkElement trackBoard = FrameworkElementExtension.FindChildByName(_trackBorder, "TrackBoard");
            if (trackBoard.RenderTransform != null)
            {
                try
                {
                    (trackBoard.Resources["TrackStoryboard"] as Storyboard).Begin();
                }
                catch (Exception e)
                {
                }
            }
        }

        public void EndAnimation()
        {
            if (_trackBorder == null)
                return;

            // Re-enables the border and pauses, rather than stops, the same storyboard.
            _trackBorder.IsEnabled = true;
            FrameworkElement trackBoard = FrameworkElementExtension.FindChildByName(_trackBorder, "TrackBoard");
            if (trackBoard.RenderTransform != null)
            {
                try
                {
                    (trackBoard.Resources["TrackStoryboard"] as Storyboard).Pause();
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// 可以被覆盖，看看需求
        /// </summary>
        /// <param name="items"></param>
        /// <param name="startPoint"></param>
        public virtual void InsertItems(List<VisualItem> items, double offset, TrackOperateMode mode, DragStatus status = DragStatus.None)
        {
            // Hidden tracks accept nothing. The pixel offset is converted to time at the current
            // zoom before the time-based overload runs.
            if (AllowAction)
            {
                long startPoint = TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, offset);
                InsertItems(items, startPoint, mode);
            }
        }

        public void CutItem(VisualItem item, long cutTime)
        {
            // The model performs the cut, and the resulting collection changes update Children.
            _model.Cut(item, cutTime);
        }

        public virtual void InsertItems(List<VisualItem> items, long startPoint, TrackOperateMode mode)
        {
            _model.Insert(items, startPoint, mode);
        }

        public void ShiftInsert(IList<VisualItem> items, long startTime, long shiftDuration)
        {
            // Item times are treated as relative to startTime. Example: items at 0 and 200 with
            // startTime 1000 become 1000 and 1200 before the model shift-inserts them with
            // shiftDuration.
            foreach (var item in items)
            {
                item.StartTime += startTime;
            }
            _model.ShiftInsert(items, startTime, shiftDuration);
        }

        public bool MoveIemsToTrack(TrackViewModel targetTrack, long movePoint, TrackOperateMode trackOperateMode, long shiftStart, long shiftDuration, bool sourceCopy = false)
        {
            if(targetTrack == null)
            {
                return false;
            }

            // Collects the data models of this track's selected children. Every child is expected
            // to be a VisualItemViewModel.
            var selectedItems = Children.Where(item => (item as VisualItemViewModel).IsSelected).Select(item => (item as VisualItemViewModel).DataModel).ToList();

            // Returns false when nothing is selected, or when the offset is 0 and the first
            // selected item already belongs to the target track. Because && binds tighter than ||,
            // a zero offset to another track still moves the items.
            if (selectedItems.Count == 0
                || movePoint == 0 && selectedItems[0].Parent == targetTrack._model)
                return false;

            foreach (var item in selectedItems)
            {
                //check the transitions item
                if (item is SourceItem)
                {
                    var sourceItem = item as SourceItem;
                    // A fade-in that crosses into the previous item goes back to that item as its
                    // fade-out. This happens when the previous item has no fade-out and ends where
                    // the transition ends. Example: previous item 0–1000 and transition ending at
                    // 1000.
                    if (sourceItem.FadeInTransition != null && sourceItem.FadeInTransition.CrossItem != null)
                    {
                        var preItem = _model.GetPreviousItem(sourceItem) as SourceItem;
                        if (preItem != null && preItem.FadeOutTransition == null && preItem.StartTime + preItem.Duration == sourceItem.FadeInTransition.StartTime + sourceItem.FadeInTransition.Duration)
                        {
                            preItem.FadeOutTransition = sourceItem.FadeInTransition;
                            preItem.FadeOutTransition.TransitionType = TransitionType.FadeOut;
                            preItem.FadeOutTransition.CrossItem = null;
                            sourceItem.FadeInTransition = null;
                        }
                    }
                    // A next item's crossing fade-in that belongs to this item and ends at this
                    // item's end becomes this item's own fade-out. The moved item then carries the
                    // transition away from its neighbour.
                    if (sourceItem.FadeOutTransition == null)
                    {
                        var nextItem = _model.GetNextItem(sourceItem) as SourceItem;
                        if (nextItem != null && nextItem.FadeInTransition != null && nextItem.FadeInTransition.CrossItem == sourceItem &&
                            nextItem.FadeInTransition.StartTime + nextItem.FadeInTransition.Duration == sourceItem.StartTime + sourceItem.Duration)
                        {
                            sourceItem.FadeOutTransition = nextItem.FadeInTransition;
                            sourceItem.FadeOutTransition.TransitionType = TransitionType.FadeOut;
                            sourceItem.FadeOutTransition.CrossItem = null;
                            nextItem.FadeInTransition = null;
                        }

                    }
                }
            }
            // Shift mode goes through ShiftMove with the shift range. Every other mode uses a
            // plain move. In both cases the target track performs the work with this track's model
            // as the source.
            if (trackOperateMode == TrackOperateMode.Shift)
            {
                targetTrack.ShiftMove(_model, selectedItems, movePoint, shiftStart, shiftDuration, sourceCopy);
            }
            else
            {
                targetTrack.MoveItemsFromTrack(_model, selectedItems, movePoint, trackOperateMode, sourceCopy);
            }   
            return true;
        }

        /// <summary>
        /// move item的函数 
        /// </summary>
        /// <param name="targetTrack"></param>
        /// <param name="point"></param>
        /// <param name="trackOperateMode"></param>
        public void MoveIemsToTrack(TrackViewModel targetTrack, long movePoint, TrackOperateMode trackOperateMode, List<VisualItemViewModel> items, long shiftStart, long shiftDuration)
        {
            // Moves exactly the given items, never copies, and skips the selection and crossfade
            // handling of the other overload.
            var selectedItems = items.Select(i => i.DataModel).ToList();
            if (trackOperateMode == TrackOperateMode.Shift)
            {
                targetTrack.ShiftMove(_model, selectedItems, movePoint, shiftStart, shiftDuration, false);
            }
            else
            {
                targetTrack.MoveItemsFromTrack(_model, selectedItems, movePoint, trackOperateMode, false);
            }
        }


        public void ShiftTrack(long startTime, long shiftOffset)
        {
            _model.Shift(startTime, shiftOffset);
        }

        public void ShiftRemove(long startTime, long shiftOffset)
        {
            _model.ShiftRemove(startTime, shiftOffset);
        }

        public void ShiftMove(Track fromTrack, List<VisualItem> items, long moveOffset, long shiftStart, long shiftDuration, bool sourceCopy = false)
        {
            // Passes the target track's own selected items to the model along with the moved ones,
            // so the model can treat both during the shift.
            var moveVItems = Children.Where(item => (item as VisualItemViewModel).IsSelected).Select(item => (item as VisualItemViewModel).DataModel).ToList();

            _model.ShiftMove(fromTrack, items, moveOffset, shiftStart, shiftDuration, moveVItems, sourceCopy);
        }

        public void MoveIemsToTrack(TrackOperateMode trackOperateMode, int emptyTrackNumber, long offsetPoint)
        {
            //for move to new Track
            for (int i = 0; i < emptyTrackNumber; i++)
            {
                // Adds emptyTrackNumber tracks before the new one, so the moved items land that
                // many rows further down.
                Timeline.AddTrack(true, true);
            }

            List<VisualItem> moveVItems = null;
            List<VisualItem> moveAudioItems = null;
            VideoTrackViewModel videoTrack = null;
            AudioTrackViewModel audioTrack = null;
            // Any track that is not a VideoTrackViewModel is treated as an AudioTrackViewModel.
            // Its parent video track supplies the video selection, and the video list stays null
            // when there is none.
            if (this is VideoTrackViewModel)
            {
                videoTrack = this as VideoTrackViewModel;
                audioTrack = (this as VideoTrackViewModel).AudioTrack;
                moveVItems = videoTrack.Children.Where(item => (item as VisualItemViewModel).IsSelected).Select(item => (item as VisualItemViewModel).DataModel).ToList();
                if ((this as VideoTrackViewModel).AudioTrack != null)
                {
                    moveAudioItems = audioTrack.Children.Where(item => (item as VisualItemViewModel).IsSelected).Select(item => (item as VisualItemViewModel).DataModel).ToList();
                }
            }
            else
            {
                audioTrack = this as AudioTrackViewModel;
                videoTrack = (this as AudioTrackViewModel).FindParent<VideoTrackViewModel>();
                if (videoTrack != null)
                {
                    moveVItems = videoTrack.Children.Where(item => (item as VisualItemViewModel).IsSelected).Select(item => (item as VisualItemViewModel).DataModel).ToList();
                }
                moveAudioItems = Children.Where(item => (item as VisualItemViewModel).IsSelected).Select(item => (item as VisualItemViewModel).DataModel).ToList();
            }

            //create video track
            Track newVideoTrack = new VideoTrack();
            // The new track and its audio track are made visible before the items go in.
            newVideoTrack.IsVisible = true;
            (newVideoTrack as VideoTrack).AudioTrack.IsVisible = true;

            if (moveVItems != null)
            {
                foreach (var item in moveVItems)
                {
                    // Each item is offset before it is removed from its old track with the given
                    // mode. It is then added to the new track in Insert mode, and that track is
                    // added to the timeline last.
                    item.StartTime += offsetPoint;
                    videoTrack.RemoveVisualItem(item, trackOperateMode);
                    newVideoTrack.Insert(item, TrackOperateMode.Insert);
                }
            }
            if (moveAudioItems != null)
            {
                foreach (var item in moveAudioItems)
                {
                    item.StartTime += offsetPoint;
                    audioTrack.RemoveVisualItem(item, trackOperateMode);
                    (newVideoTrack as VideoTrack).AudioTrack.Insert(item, TrackOperateMode.Insert);
                }
            }
            Timeline.AddTrack(newVideoTrack as VideoTrack);
        }

        //move item from a track
        public void MoveItemsFromTrack(Track fromTrack, List<VisualItem> items, long movePoint, TrackOperateMode trackOperateMode, bool sourceCopy = false)
        {
            // Runs on the target track. The model moves or copies the items from fromTrack at
            // movePoint.
            _model.Move(fromTrack, items, movePoint, trackOperateMode, sourceCopy);
        }

        public int GetTrackIndex()
        {
            int index;
            if (this is AudioTrackViewModel)
            {
                // An audio track nested under a video track reports its parent's row, so the pair
                // shares one index in Timeline.Children.
                if ((this as AudioTrackViewModel).Parent is VideoTrackViewModel)
                    index = Timeline.Children.IndexOf((base.Parent as VideoTrackViewModel));
                else
                    index = Timeline.Children.IndexOf(this);
            }
            else
            {
                index = Timeline.Children.IndexOf(this);
            }
            return index;
        }

        public long GetMovingItemLeftPoint()
        {
            // Needs a loaded dragging adorner with at least one item. The left-most StartOffset is
            // converted back to time at the current zoom.
            return TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, _draggingAdorner.DraggingItems.Min(item => item.StartOffset));
        }


        public virtual bool IsSupportDragItem(AssetType type, DragStatus status)
        {
            // True when any bit overlaps. Example: supported Video|Image with Image dragged gives
            // true, and Audio gives false.
            return (SupportedItemAssetTypes & type) > 0;
        }

        public virtual TrackViewModel GetAffectedTrack(int offset)
        {
            // Shifts this track's row by offset and returns null past either end. Example: row 2
            // with offset -1 gives row 1, and with offset -3 gives null.
            var index = GetTrackIndex();
            TimelineViewModel timeline = GetRootElement() as TimelineViewModel;
            var track = default(TrackViewModel);
            index += offset;
            if (index >= 0 && index < timeline.Children.Count)
            {
                track = timeline.Children[index] as TrackViewModel;
            }
            return track;
        }

        internal virtual bool QueryCanDrop(double offset, TrackOperateMode mode, DragStatus status, TrackViewModel fromTrack, bool hasAdditionalAudio)
        {
            bool canDrop = false;
            TimelineViewModel timeline = Timeline;
            // A new file can drop when no item covers the drop time t (start <= t < end) or when
            // mode is not the enum's zero value. Example: an item spanning 100–300 leaves t = 300
            // free.
            if (status == DragStatus.NewFile)
            {
                canDrop = (Children.Count(item => ((VisualItemViewModel)item).StartTime <= TimeLineConstant.ConvertUIWidthToTime(timeline.Zoom, offset)
                                                && ((VisualItemViewModel)item).StartTime + ((VisualItemViewModel)item).Duration > TimeLineConstant.ConvertUIWidthToTime(timeline.Zoom, offset)) == 0 || mode != 0);
            }
            else if (status == DragStatus.CurrentFiles)
            {

                // For a drag of existing items, each selected item of the source track is tested
                // at the drop time plus its own StartTime against unselected items here. The first
                // clash stops the loop. Any other status is never droppable.
                var itemViewList = fromTrack.Children.Select(item => new { itemViewModel = item, vItem = item as VisualItemViewModel })
                                   .Where(a => a.vItem.IsSelected)
                                   .Select(a => a.vItem).ToList();
                foreach (var item in itemViewList)
                {
                    long itemTime = TimeLineConstant.ConvertUIWidthToTime(timeline.Zoom, offset) + item.StartTime;
                    canDrop = (Children.Count(it => !(it as VisualItemViewModel).IsSelected
                                                 && ((VisualItemViewModel)it).StartTime <= itemTime
                                                 && ((VisualItemViewModel)it).StartTime + ((VisualItemViewModel)it).Duration > itemTime
                                            ) == 0 || mode != 0);
                    if (canDrop == false)
                        break;
                }
            }
            return canDrop;
        }

        internal virtual bool QueryCanDrop(long newStartTime, long newDuration)
        {
            // Rejects a matching start, a span that starts before an item and reaches past its
            // start, or a start inside an item. Example: with an item at 100–300, start 300 for 50
            // passes and start 50 for 60 fails.
            foreach (var item in Children)
            {
                var vItem = item as VisualItemViewModel;

                if (newStartTime == vItem.StartTime)
                    return false;

                if (newStartTime < vItem.StartTime && newStartTime + newDuration > vItem.StartTime ||
                    newStartTime > vItem.StartTime && newStartTime < vItem.StartTime + vItem.Duration)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Judge seleted track and paste track is reverse track or not.
        /// </summary>
        /// <param name="targetTrack"></param>
        /// <returns></returns>
        public bool IsRelativeTrack(TrackViewModel track)
        {
            // True when either track is the tree parent of the other, such as a video track and
            // its nested audio track. A null argument gives false.
            bool ret = false;
            if (track != null)
            {
                ret = (this.Parent == track) || (track.Parent == this);
            }
            return ret;
        }

        public void ReplaceItem(VisualItem sourceItem, VisualItem targetItem, bool basicEffectOnly = true)
        {
            // By default only the basic effects are carried over from the source item to the
            // target item.
            _model.Replace(sourceItem, targetItem, basicEffectOnly);
        }

        internal virtual void UpdateDraggingAdrner(List<VisualItemViewModel> items, double offset)
        {
            if (IsVisible == false)
                return;

            if(_draggingAdorner != null)
            {
                List<DraggingItem> dItems = new List<DraggingItem>();

                // Looks for the scroll viewer around the content. Without one, no item is filtered
                // out.
                ScrollViewer timelineScrollViewer = View != null? FrameworkElementExtension.FindParentByName(View, "Timeline_ContentTrackScrollViewer") as ScrollViewer : null;

                foreach (var item in items)
                {
                    DraggingItem dItem = new DraggingItem();
                    dItem.StartOffset = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, item.StartTime);
                    dItem.Duration = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, item.Duration);
                    dItem.Text = item.Name;

                    //添加有效的DragItem
                    if(timelineScrollViewer == null || dItem.StartOffset <= timelineScrollViewer.ActualWidth + timelineScrollViewer.HorizontalOffset)
                    {
                        dItems.Add(dItem);
                    }
                }

                UpdateDraggingAdorner(dItems, offset);
            }
        }

        internal virtual void UpdateDraggingAdrner(List<DraggingItem> items, double offset)
        {
            // Same guards as the other overload, for callers that already have pixel-space
            // dragging items.
            if (IsVisible == false)
                return;

            if (_draggingAdorner != null)
            {
                UpdateDraggingAdorner(items, offset);
            }
        }

        internal void UpdateDraggingAdorner(List<DraggingItem> dItems, double offset)
        {
            if (IsVisible == false)
                return;

            if (_draggingAdorner != null)
            {
                // Updates the adorner and then makes it visible.
                _draggingAdorner.UpdateDraggingAdorner(dItems, offset);
                IsDraggingAdornerVisiable = true;
            }
        }

        public virtual double GetDraggingTime(DragEventArgs e)
        {
            // The event helper converts the drag position into timeline time.
            return _eventHelper.GetDraggingTime(e);
        }

        private void UpdateThumbnailStatus(ThumbNailStatus status)
        {
            // Goes through the ViewMode setter, which maps the status onto the model's video or
            // audio view mode.
            ViewMode = status;
        }

        private void DeleteAndCloseGap()
        {
            long leftPoint = 0;
            long rightPoint = long.MaxValue;

            // Finds the nearest item start after the gap (rightPoint) and the latest item end
            // before it (leftPoint, default 0). Because of the else-if, an item starting after the
            // gap is never checked for its end.
            foreach (var item in Children)
            {
                var vItem = item as VisualItemViewModel;
                if (vItem != null)
                {
                    var temp = vItem.StartTime;
                    var leftTemp = vItem.StartTime + vItem.Duration;
                    if (temp > _gapPosition && temp < rightPoint)
                    {
                        rightPoint = temp;
                    }
                    else if (leftTemp < _gapPosition && leftTemp > leftPoint)
                    {
                        leftPoint = leftTemp;
                    }
                }
            }

            // Runs only when some item starts after the gap. Example: items 0–200 and 500–800 with
            // a gap at 300 remove 300 units starting at 200.
            if (rightPoint != long.MaxValue)
            {
                var tl = this.FindParent<TimelineViewModel>();

                if (tl != null)
                {
                    // Picture-in-picture groups spanning the right edge are ungrouped first, so
                    // the shift does not split a group across the gap.
                    UnGroupPiPByCutTime(rightPoint);

                    ShiftRemove(leftPoint, rightPoint - leftPoint);

                    // The playhead follows the removal. With the example above, 600 becomes 300,
                    // 250 snaps to 200 and 100 stays put.
                    if (tl.CurrentTime > rightPoint)
                        tl.CurrentTime -= (rightPoint - leftPoint);
                    else if (tl.CurrentTime > leftPoint)
                        tl.CurrentTime = leftPoint;
                }
            }
        }

        private void UnGroupPiPByCutTime(long cutTime)
        {
            var tl = this.FindParent<TimelineViewModel>();
            if (tl != null)
            {
                // Searches every track of the timeline. Only the first picture-in-picture item per
                // track that strictly straddles cutTime is ungrouped.
                foreach (var track in tl.DataModel.ReadOnlyTracks)
                {
                    foreach (var item in track.ReadOnlyItems)
                    {
                        if (item.GroupType == ItemGroupType.PiP &&
                            item.StartTime < cutTime &&
                            (item.StartTime + item.Duration) > cutTime)
                        {
                            tl.UnGroupInternal(item);
                            break;
                        }
                    }
                }
            }
        }

        private void HideTrack(object parameter)
        {
            // Toggles item visibility through IsItemsVisible, so the change can be undone.
            IsItemsVisible = !IsItemsVisible;
        }

        private void LockTrack(object parameter)
        {
        }

        private void DeleteTrack(object parameter)
        {
            Timeline.RemoveTrack(_model);
        }

        protected bool CanPasteCommandExecute()
        {
            // Pasting onto this track needs the global paste command available first. Without a
            // parent timeline the answer is then true, otherwise the timeline decides for Insert
            // mode.
            if (!TimelineCommands.PasteItemsCommand.CanExecute(null))
                return false;

            TimelineViewModel tlViewModel = FindParent<TimelineViewModel>();
            if (tlViewModel != null)
            {
                return tlViewModel.CanItemsPaste(this, TrackOperateMode.Insert);
            }
            return true;
        }

        protected void PasteCommandExecute()
        {
            //From Paste Command
            if (!TimelineCommands.PasteItemsCommand.CanExecute(null))
                return;
            // Checks again before executing, since the clipboard state can change between the menu
            // opening and the click.
            TimelineCommands.PasteItemsCommand.Execute(null);
        }

        protected List<VisualItem> CreateAudioItems(List<VisualItem> sItems)
        {
            // Builds linked audio items for source items whose media has an audio stream. It
            // changes the source items: their StartTime, their LinkedItem, and the order-dependent
            // shift.
            List<VisualItem> aItems = new List<VisualItem>();
            AudioItem audioItem = null;
            long tempTimeCaculate = 0;

            // This loop is used to create the linked audio item
            foreach (VisualItem item in sItems)
            {
                SourceItem sourcedItem = item as SourceItem;
                if (sourcedItem != null)
                {
                    IMediaAsset mediaAsset = sourcedItem.AssetID.MediaAsset;
                    // The running extra length is added to every source item, with or without
                    // audio, so later items move right past longer audio before theirs is built.
                    sourcedItem.StartTime += tempTimeCaculate;
                    if (mediaAsset != null
                        && mediaAsset.HasAudioStream)
                    {
                        long leftOffset = sourcedItem.LeftOffset;
                        long duration = sourcedItem.Duration;
                        long totalFramesAudio = RefTime.DurationToFrameCount(mediaAsset.AudioStreamDuration, sourcedItem.FrameRate);
                        // Audio frames left after the left trim. Example: 1000 frames with
                        // LeftOffset 100 leave 900.
                        long rightOffset = totalFramesAudio - leftOffset;

                        if (rightOffset > 0)
                        {
                            long rightTmp = sourcedItem.RightOffset;
                            // A right trim is kept only when the source had one. Example: 900 left
                            // and Duration 600 give a right trim of 300, and 900 left with
                            // Duration 1000 gives 0.
                            if (rightTmp > 0)
                            {
                                if (rightOffset <= duration)
                                    rightTmp = 0;
                                else
                                    rightTmp = rightOffset - duration;
                            }

                            audioItem = new AudioItem(mediaAsset.ID, sourcedItem.StartTime, sourcedItem.FrameRate, leftOffset, rightTmp);
                            audioItem.Label = mediaAsset.Label2;
                            audioItem.LinkedItem = sourcedItem;
                            sourcedItem.LinkedItem = audioItem;
                            audioItem.IsSelected = sourcedItem.IsSelected;
                            aItems.Add(audioItem);

                            // Audio longer than its source pushes the following items. Example:
                            // audio 100 longer moves the next source item's StartTime by 100.
                            if (audioItem.Duration > sourcedItem.Duration)
                            {
                                tempTimeCaculate += audioItem.Duration - sourcedItem.Duration;
                            }
                        }
                    }
                }
            }

            return aItems;
        }

        private static ThumbNailStatus ConvertToThumbNailStatus(TrackVideoViewMode viewMode)
        {
            // Unknown video modes read as None.
            switch (viewMode)
            {
                case TrackVideoViewMode.Beginning:
                    {
                        return ThumbNailStatus.Beginning;
                    }
                case TrackVideoViewMode.BeginningEnd:
                    {
                        return ThumbNailStatus.BeginningEnd;
                    }
                case TrackVideoViewMode.FilmStrip:
                    {
                        return ThumbNailStatus.FilmStrip;
                    }
                default:
                    {
                        return ThumbNailStatus.None;
                    }

            }
        }

        private static ThumbNailStatus ConvertToThumbNailStatus(TrackAudioViewMode viewMode)
        {
            // Unknown audio modes read as AudioNothing.
            switch (viewMode)
            {
                case TrackAudioViewMode.Waveform:
                    {
                        return ThumbNailStatus.AudioWaveform;
                    }
                case TrackAudioViewMode.Envelope:
                    {
                        return ThumbNailStatus.AudioEnvelope;
                    }
                default:
                    {
                        return ThumbNailStatus.AudioNothing;
                    }

            }
        }

        private static TrackVideoViewMode VConvertFromThumbNailStatus(ThumbNailStatus status)
        {
            // Statuses that are not video statuses, including audio ones, become
            // TrackVideoViewMode.None.
            switch (status)
            {
                case ThumbNailStatus.Beginning:
                    {
                        return TrackVideoViewMode.Beginning;
                    }
                case ThumbNailStatus.BeginningEnd:
                    {
                        return TrackVideoViewMode.BeginningEnd;
                    }
                case ThumbNailStatus.FilmStrip:
                    {
                        return TrackVideoViewMode.FilmStrip;
                    }
                default:
                    {
                        return TrackVideoViewMode.None;
                    }

            }
        }

        private static TrackAudioViewMode AConvertFromThumbNailStatus(ThumbNailStatus status)
        {
            // Statuses that are not audio statuses become TrackAudioViewMode.Nothing.
            switch (status)
            {
                case ThumbNailStatus.AudioWaveform:
                    {
                        return TrackAudioViewMode.Waveform;
                    }
                case ThumbNailStatus.AudioEnvelope:
                    {
                        return TrackAudioViewMode.Envelope;
                    }
                default:
                    {
                        return TrackAudioViewMode.Nothing;
                    }

            }
        }

        #region Commands
        protected class UpdateThumbNailCommand : ViewModelCommandBase<TrackViewModel>
        {
            public UpdateThumbNailCommand(TrackViewModel viewModel)
                : base(viewModel)
            {
            }

            public override bool CanExecuteExternal(object parameter)
            {
                // Accepts an enum value or its exact, case-sensitive name, since Enum.IsDefined
                // checks names for strings. A null parameter is rejected.
                return (parameter != null && Enum.IsDefined(typeof(ThumbNailStatus), parameter));
            }

            public override void Execute(object parameter)
            {
                // Parsing ToString() handles both the enum value and its name form that the
                // can-execute test allows.
                ThumbNailStatus status = (ThumbNailStatus)Enum.Parse(typeof(ThumbNailStatus), parameter.ToString());
                viewModel.UpdateThumbnailStatus(status);
            }
        }

        protected class TrackRenameCommand : ViewModelCommandBase<TrackViewModel>
        {
            public TrackRenameCommand(TrackViewModel viewModel)
                : base(viewModel, true)
            {
            }

            public override void Execute(object parameter)
            {
                // Puts the event helper into rename mode so the header shows its name editor.
                viewModel._eventHelper.ChangeRenameStatus(true);
            }

            public override bool CanExecuteExternal(object parameter)
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// One row of the thumbnail options list. It pairs a status with its caption and shares the
        /// owning track.
        /// </summary>
        public class ThumbnailStatusItem
        {
            private TrackViewModel _track;

            public ThumbnailStatusItem(TrackViewModel viewModel)
            {
                _track = viewModel;
            }

            public ThumbNailStatus Title { get; set; }

            public string DisplayString { get; set; }

            public ICommand IUpdateThumbNailCommand
            {
                get
                {
                    // Builds a new command per read, bound to the owning track.
                    return new TrackViewModel.UpdateThumbNailCommand(_track);
                }
            }

            public bool IsSelected
            {
                get
                {
                    // Worked out on each read from the track's current ViewMode, with no change
                    // notification from this class.
                    return _track.ViewMode == Title;
                }
            }
        }
    }
}
