/*
 * Presents one transition on a timeline track as a view model attached to a source-item parent. It
 * forwards its properties to a TransitionItem model when there is one, and otherwise falls back to
 * the parent's timing. OnLoaded wires mouse and thumb handlers onto the view, and OnUnLoaded or
 * Dispose unwires them. Dragging a left or right thumb trims the transition: DragStarted opens a
 * trim adorner and seeds _finalTime, each DragDelta clamps the proposed edge, and DragCompleted
 * writes StartTime and Duration back. For cross transitions, OnDragBegin captures the mouse,
 * MouseMove slides the parent's FadeInAdorner, and left button up commits the new StartTime.
 */
using MotionTracker.MTResources;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.EffectProperties.Interface;
using SelleVan.Editing;
using Track = SelleVan.Editing.Track;
using SelleVan.Movie.Interface;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Implements IDragBeginHandler so a drag source can call OnDragBegin. It returns no drag
    /// adorner and a zero offset, so the visible feedback during a cross-transition drag comes from
    /// the parent item's FadeInAdorner instead.
    /// </summary>
    public class TransitionItemViewModel : VisualItemViewModel, IDragBeginHandler
    {
        /// <summary>
        /// Fetched from the view at each thumb DragStarted; DragCompleted removes the trim adorner
        /// from this same layer.
        /// </summary>
        private AdornerLayer _adornerLayer;

        /// <summary>
        /// Trim adorner created anew for every thumb drag; DragDelta updates its Rect to show the
        /// proposed edge.
        /// </summary>
        private EditingToolAdorner _adorner;

        /// <summary>
        /// Found by the name "ContentRoot" when the view loads and cleared again on unload.
        /// </summary>
        private FrameworkElement _parentView;

        /// <summary>
        /// Pixel shift of the dragged thumb edge since the drag began, rounded by zoom. It is reset
        /// to 0 at DragStarted and snapped to the limit when the pointer goes past it.
        /// </summary>
        private double _offset;

        /// <summary>
        /// True from OnDragBegin until the left button is released, pressed again, or the right
        /// button is pressed; only cross transitions set it.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// True from a thumb's DragStarted to its DragCompleted; DragDelta and DragCompleted do
        /// nothing while it is false.
        /// </summary>
        private bool _isTrimming;

        /// <summary>
        /// Pixel distance from the parent's start to this transition's start, recorded at
        /// OnDragBegin. It is negative when the transition begins before the parent, and is reset
        /// to 0 on release.
        /// </summary>
        private double _originalOffset;

        /// <summary>
        /// Set while the pointer hovers over the part of a cross transition that lies before the
        /// parent's start, and cleared once it leaves that part.
        /// </summary>
        private bool _isMovingCorssed;

        /// <summary>
        /// Holds the proposed edge time during a trim; -1 means no trim is pending.
        /// </summary>
        private long _finalTime = -1L;

        /// <summary>
        /// Drag start position relative to the view, taken from DragBeginEventArgs.
        /// </summary>
        private Point _startPoint = new Point(0.0, 0.0);

        private bool _isValid;

        /// <summary>
        /// Builds a view model backed by a transition model.
        /// </summary>
        public TransitionItemViewModel(TransitionItem item, TreeViewItemViewModel parent)
            : base(item, parent)
        {
        }

        /// <summary>
        /// Builds a view model with no model, so StartTime, Duration, IsLocked and Name fall back
        /// to the parent or to defaults.
        /// </summary>
        public TransitionItemViewModel(TreeViewItemViewModel parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Always reports a fixed high value.
        /// </summary>
        public override int ZIndex
        {
            get
            {
                return 99999;
            }
            set
            {
                // The assigned value is discarded; only a change notification is raised, so
                // bindings re-read the constant.
                base.OnPropertyChanged("ZIndex");
            }
        }

        public Guid ID
        {
            get
            {
                // The "as" cast gives null for a missing or non-transition model, so reading this
                // then throws NullReferenceException.
                return (_model as TransitionItem).NeeGuid;
            }
        }

        public SourceItemViewModel ParentItem
        {
            get
            {
                // Null when the parent is not a SourceItemViewModel. The StartTime and Duration
                // fallbacks dereference it, so a model-less transition needs a source parent.
                return base.Parent as SourceItemViewModel;
            }
        }

        public SourceItemViewModel CrossItem
        {
            get;
            set;
        }

        /// <summary>
        /// Hides the base DataModel rather than overriding it, so callers that go through the base
        /// type use the base member instead.
        /// </summary>
        internal VisualItem DataModel
        {
            get
            {
                return base.DataModel;
            }
            set
            {
                // Assigning the same reference does nothing, so it neither re-subscribes nor calls
                // OnAddedToTrack again.
                if (_model != value)
                {
                    if (_model != null)
                    {
                        // Detaching from the old model first stops a replaced model from still
                        // driving this view model's change handler.
                        _model.PropertyChanged -= new PropertyChangedEventHandler(VisuaiItem_PropertyChanged);
                    }

                    if (value != null)
                    {
                        value.PropertyChanged += new PropertyChangedEventHandler(VisuaiItem_PropertyChanged);
                    }

                    _model = value;

                    // Runs after _model is stored, so OnAddedToTrack sees the new model.
                    OnAddedToTrack();

                    base.OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsMouseOverCrossed
        {
            get
            {
                // Only cross transitions can reach before the parent's start, so every other type
                // reports false.
                if (DataModel != null && TransitionType == TransitionType.CrossTransition)
                {
                    Point mousePosition = MouseUtilities.GetMousePosition(_view);

                    // The mouse X within the view is converted to a time and added to StartTime.
                    // For example, StartTime 900 with a mouse point mapping to 50 gives 950, which
                    // is before a parent start of 1000, so the result is true.
                    long mouseTime = StartTime + TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, mousePosition.X);

                    if (mouseTime < ParentItem.StartTime)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsMouseOver
        {
            get
            {
                // Before loading or after unloading there is no view, and the mouse is treated as
                // not over it.
                if (_view == null)
                {
                    return false;
                }

                return _view.IsMouseOver;
            }
        }

        public override long Duration
        {
            get
            {
                // Without a model the transition spans its parent, and any set is ignored.
                if (DataModel == null)
                {
                    return ParentItem.Duration;
                }

                return base.Duration;
            }
            set
            {
                if (DataModel != null)
                {
                    base.Duration = value;
                }
            }
        }

        public override long StartTime
        {
            get
            {
                // Without a model it starts with its parent, and any set is ignored.
                if (DataModel == null)
                {
                    return ParentItem.StartTime;
                }

                return base.StartTime;
            }
            set
            {
                if (DataModel != null)
                {
                    base.StartTime = value;
                }
            }
        }

        public override bool IsLocked
        {
            get
            {
                // A model-less transition is never locked, and setting the flag has no effect.
                if (DataModel == null)
                {
                    return false;
                }

                return base.IsLocked;
            }
            set
            {
                if (DataModel != null)
                {
                    base.IsLocked = value;
                }
            }
        }

        public override string Name
        {
            get
            {
                // A model-less transition has no name, so bindings receive null.
                if (DataModel == null)
                {
                    return null;
                }

                return base.Name;
            }
            set
            {
                if (DataModel != null)
                {
                    base.Name = value;
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                // The previous value is kept so the track registration below changes only on a
                // real false-to-true or true-to-false switch; setting the same value again leaves
                // the track untouched.
                var oldValue = _isValid;
                _isValid = value;

                if (value)
                {
                    // On becoming valid, the model-backed display properties are re-announced so
                    // bindings stop showing the fallbacks.
                    base.OnPropertyChanged("StartTime");
                    base.OnPropertyChanged("Duration");
                    base.OnPropertyChanged("ThumbnailSource");
                    base.OnPropertyChanged("Name");
                }
                else
                {
                    // An invalid transition cannot stay selected.
                    if (this.IsSelected)
                    {
                        UnSetSelected();
                    }
                }

                if (ParentItem != null)
                {
                    // The owning track is found through the parent item's ancestors, so a
                    // transition without a source parent is never registered.
                    var track = ParentItem.FindParent<TrackViewModel>();
                    if (track != null)
                    {
                        // It is added only while its parent is still a child of that track, so a
                        // parent already removed does not bring its transition back.
                        if (value && !oldValue && track.Children.Contains(ParentItem))
                        {
                            track.AddTransitionItem(this);
                        }
                        else if (!value && oldValue)
                        {
                            track.RemoveTransitionItem(this);
                        }
                    }
                }

                // Raised on every set, even when the value is unchanged.
                base.OnPropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Transition type
        /// </summary>
        public TransitionType TransitionType
        {
            get
            {
                // With no model the enum's default value is returned. A model of another type
                // would make the cast null and throw.
                if (_model == null)
                {
                    return default(TransitionType);
                }

                return (_model as TransitionItem).TransitionType;
            }
            set
            {
                if (_model != null)
                {
                    (_model as TransitionItem).TransitionType = value;
                }
            }
        }

        /// <summary>
        /// Transition audio fade type
        /// </summary>
        public AudioFadeType AudioFadeType
        {
            get
            {
                // Unlike the neighbouring accessors, this one also returns None when the model is
                // some other VisualItem type.
                if (_model == null || !(_model is TransitionItem))
                {
                    return AudioFadeType.None;
                }

                return (_model as TransitionItem).AudioFadeType;
            }
        }

        public bool IsPropertyExpanded
        {
            get
            {
                if (_model == null)
                {
                    return false;
                }

                return (_model as TransitionItem).IsPropertyExpanded;
            }
            set
            {
                if (_model != null)
                {
                    (_model as TransitionItem).IsPropertyExpanded = value;
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                if (_model == null)
                {
                    // A model-less transition counts as visible, and sets are ignored.
                    return true;
                }

                return (_model as TransitionItem).IsVisible;
            }
            set
            {
                if (_model != null)
                {
                    (_model as TransitionItem).IsVisible = value;
                }
            }
        }

        public PropertySet TransitionProperty
        {
            get
            {
                // There is no null guard; this needs a TransitionItem model.
                return (_model as TransitionItem).TransitionProperty;
            }
        }

        public ItemEventHelper ParentItemEventHelper
        {
            get
            {
                // Null when there is no source parent, instead of throwing.
                if (ParentItem == null)
                {
                    return null;
                }

                return ParentItem.ItemEventHelper;
            }
        }

        public bool IsCustom
        {
            get
            {
                // There is no null guard; this needs a TransitionItem model.
                return (_model as TransitionItem).IsCustom;
            }
        }

        /// <summary>
        /// Gets the i double click command.
        /// </summary>
        /// <value>The i double click command.</value>
        public ICommand IDoubleClickCommand
        {
            get
            {
                // Each read builds a new command whose CanExecute follows IsValid.
                return new DoubleClickCommand(this);
            }
        }

        /// <summary>
        /// Gets the Set Duration command.
        /// </summary>
        /// <value>The set duration command.</value>
        public ICommand SetDurationCommand
        {
            get
            {
                // Each read builds a new command that always reports itself executable.
                return new DelegateCommand<object>((param) =>
                {
                }, (param) =>
                {
                    return true;
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the five element handlers added in OnLoaded; the thumb and context-menu
            // handlers are removed in OnUnLoaded.
            if (disposing && _view != null)
            {
                _view.MouseLeftButtonDown -= new MouseButtonEventHandler(element_MouseLeftButtonDown);
                _view.MouseMove -= new MouseEventHandler(element_MouseMove);
                _view.MouseLeave -= new MouseEventHandler(element_MouseLeave);
                _view.MouseLeftButtonUp -= new MouseButtonEventHandler(element_PreviewMouseLeftButtonUp);
                _view.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(element_PreviewMouseRightButtonDown);
            }

            base.Dispose(disposing);
        }

        #region abstract method implementations

        /// <summary>
        /// Remove itself from the parent.
        /// </summary>
        public override void RemoveItSelf(TrackOperateMode mode)
        {
            // The mode is ignored; removal is delegated to the parent, so this requires a source
            // parent.
            ParentItem.RemoveTransition(this);
        }

        protected override void OnLoaded(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;

            if (element != null)
            {
                // MouseLeftButtonUp is the bubbling event even though the handler's name says
                // Preview.
                element.MouseLeftButtonDown += new MouseButtonEventHandler(element_MouseLeftButtonDown);
                element.MouseLeftButtonUp += new MouseButtonEventHandler(element_PreviewMouseLeftButtonUp);
                element.MouseMove += new MouseEventHandler(element_MouseMove);
                element.MouseLeave += new MouseEventHandler(element_MouseLeave);
                element.PreviewMouseRightButtonDown += new MouseButtonEventHandler(element_PreviewMouseRightButtonDown);
                // Stored before the thumb lookup, which searches this view's name scope.
                _view = element;
                _parentView = element.FindParentByName("ContentRoot");

                // A thumb missing from the template just gets no trim handlers on that side.
                Thumb leftThumb = _view.FindName("ItemLeftThumb") as Thumb;
                Thumb rightThumb = _view.FindName("ItemRightThumb") as Thumb;

                if (leftThumb != null)
                {
                    leftThumb.DragDelta += new DragDeltaEventHandler(LeftThumb_DragDelta);
                    leftThumb.DragStarted += new DragStartedEventHandler(LeftThumb_DragStarted);
                    leftThumb.DragCompleted += new DragCompletedEventHandler(LeftThumb_DragCompleted);
                    leftThumb.MouseEnter += new MouseEventHandler(LeftThumb_MouseEnter);
                }

                if (rightThumb != null)
                {
                    rightThumb.DragDelta += new DragDeltaEventHandler(RightThumb_DragDelta);
                    rightThumb.DragStarted += new DragStartedEventHandler(RightThumb_DragStarted);
                    rightThumb.DragCompleted += new DragCompletedEventHandler(RightThumb_DragCompleted);
                    rightThumb.MouseEnter += new MouseEventHandler(RightThumb_MouseEnter);
                }

                // Only a context menu present at load time gets the Opened handler.
                if (element.ContextMenu != null)
                {
                    element.ContextMenu.Opened += new RoutedEventHandler(ContextMenu_Opened);
                }
            }
        }

        /// <summary>
        /// Mirrors OnLoaded. Fresh delegates still unsubscribe because delegate equality compares
        /// target and method.
        /// </summary>
        protected override void OnUnLoaded(object sender)
        {
            FrameworkElement element = sender as FrameworkElement;

            if (element != null)
            {
                element.MouseLeftButtonDown -= new MouseButtonEventHandler(element_MouseLeftButtonDown);
                element.MouseLeftButtonUp -= new MouseButtonEventHandler(element_PreviewMouseLeftButtonUp);
                element.MouseMove -= new MouseEventHandler(element_MouseMove);
                element.MouseLeave -= new MouseEventHandler(element_MouseLeave);
                element.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(element_PreviewMouseRightButtonDown);

                Thumb leftThumb = element.FindName("ItemLeftThumb") as Thumb;
                Thumb rightThumb = element.FindName("ItemRightThumb") as Thumb;

                if (leftThumb != null)
                {
                    leftThumb.DragDelta -= new DragDeltaEventHandler(LeftThumb_DragDelta);
                    leftThumb.DragStarted -= new DragStartedEventHandler(LeftThumb_DragStarted);
                    leftThumb.DragCompleted -= new DragCompletedEventHandler(LeftThumb_DragCompleted);
                    leftThumb.MouseEnter -= new MouseEventHandler(LeftThumb_MouseEnter);
                }

                if (rightThumb != null)
                {
                    rightThumb.DragDelta -= new DragDeltaEventHandler(RightThumb_DragDelta);
                    rightThumb.DragStarted -= new DragStartedEventHandler(RightThumb_DragStarted);
                    rightThumb.DragCompleted -= new DragCompletedEventHandler(RightThumb_DragCompleted);
                    rightThumb.MouseEnter -= new MouseEventHandler(RightThumb_MouseEnter);
                }

                if (element.ContextMenu != null)
                {
                    element.ContextMenu.Opened -= new RoutedEventHandler(ContextMenu_Opened);
                }

                // Clearing the view makes IsMouseOver false and stops Dispose from detaching
                // again.
                _view = null;
                _parentView = null;
            }
        }

        private void OnDoubleClick()
        {
            // The manipulate-item event is published even when no timeline ancestor is found.
            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.GetMainpulateItem, DataModel));

            TimelineViewModel timeVM = FindParent<TimelineViewModel>();

            if (timeVM != null)
            {
                // Trigger tab "Properties"
                EditingSolution.GetEvent<PropertyExpandTabEvent>().Publish(EventArgs.Empty);

                /// Move time cursor to start time of this item
                if (timeVM.CurrentTime < StartTime || timeVM.CurrentTime > StartTime + Duration)
                {
                    EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(timeVM.CurrentTime, StartTime));
                }

                // Trigger double click event, Property list will start to load
                EditingSolution.GetEvent<PropertyActionEvent>().Publish(new PropertyActionEventArgs(PropertyAction.AcceptDoubleClick, this));
            }
        }

        #region This methods is copy from Clip UI movie

        #region methods from Clip RightThumb while the transition type is not the fadeout
        /// <summary>
        /// Shows the trim-left cursor only for a valid transition that is not a fade-in; otherwise
        /// it copies the view's cursor.
        /// </summary>
        private void LeftThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsValid && TransitionType != TransitionType.FadeInTransition)
            {
                (sender as Thumb).Cursor = CursorHelper.TrimLeft;
                return;
            }

            (sender as Thumb).Cursor = _view.Cursor;
        }

        /// <summary>
        /// Same as the left thumb, but a fade-out gets the view's cursor instead of trim-right.
        /// </summary>
        private void RightThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsValid && TransitionType != TransitionType.FadeOutTransition)
            {
                (sender as Thumb).Cursor = CursorHelper.TrimRight;
                return;
            }

            (sender as Thumb).Cursor = _view.Cursor;
        }

        /// <summary>
        /// Commits a right trim by changing Duration only, so the start stays fixed. With StartTime
        /// 1000, Duration 500 and _finalTime 1800, Duration becomes 800.
        /// </summary>
        private void RightThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Same guard as in DragStarted and DragDelta, so a fade-out whose parent has an event
            // helper never enters trim state.
            if (TransitionType == TransitionType.FadeOutTransition && ParentItem != null && ParentItem.ItemEventHelper != null)
            {
                return;
            }

            if ((ParentItem != null) && _isTrimming)
            {
                _adornerLayer.Remove(_adorner);
                _isTrimming = false;

                // _finalTime is reset to -1 only when the end actually changed; an unchanged end
                // leaves it holding that end time.
                if (StartTime + Duration != _finalTime)
                {
                    Duration = _finalTime - StartTime;
                    _finalTime = -1;
                }
            }
        }

        private void RightThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (TransitionType == TransitionType.FadeOutTransition && ParentItem != null && ParentItem.ItemEventHelper != null)
            {
                return;
            }

            if (ParentItem != null)
            {
                // Trimming selects the transition first.
                Timeline.SetSelector(this);

                _adornerLayer = AdornerLayer.GetAdornerLayer(_view);

                _adorner = new EditingToolAdorner(_view, AdornerType.Trim);
                _adornerLayer.Add(_adorner);
                _isTrimming = true;

                // Seeding with the current end means a drag that never moves commits nothing.
                _finalTime = StartTime + Duration;
                // The adorner starts by covering the whole item.
                _adorner.Rect = new Rect(0, 0, _view.RenderSize.Width, _view.RenderSize.Height);
                _offset = 0;
            }
        }

        private void RightThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (TransitionType == TransitionType.FadeOutTransition && ParentItem != null && ParentItem.ItemEventHelper != null)
            {
                return;
            }

            double horizontalOffset = e.HorizontalChange;
            // Rounding by zoom keeps the dragged edge on the timeline's time grid.
            horizontalOffset = TimeLineConstant.GetRoundUIWidthFromUIWidth(Timeline.Zoom, horizontalOffset);

            if ((ParentItem != null) && _isTrimming)
            {
                // StartTime and Duration stay unchanged until DragCompleted, so the change is
                // added to the original end and treated as the total shift since the drag began.
                long newTime = TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, horizontalOffset) + StartTime + Duration;
                // The end may move back as far as the start (zero length) and forward to the
                // parent's end. QueryLimitedTime then narrows both bounds, with false meaning the
                // right-edge case.
                long minTime = StartTime;
                long maxTime = ParentItem.StartTime + ParentItem.Duration;

                // Check Limited
                TransitionItem.QueryLimitedTime(ref minTime, ref maxTime, ParentItem.DataModel as SourceItem, TransitionType, false);

                if (newTime <= maxTime && newTime >= minTime)
                {
                    _offset = horizontalOffset;
                    _finalTime = newTime;
                }
                else
                {
                    // Past a bound, the edge snaps to it. For example, with an end of 1500, a max
                    // of 1700 and a change mapping to +300, the proposed 1800 is rejected, and
                    // _finalTime becomes 1700 with _offset set to the width of 200.
                    if (horizontalOffset > 0)
                    {
                        if (_finalTime != maxTime)
                        {
                            _finalTime = maxTime;
                            _offset = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, maxTime - StartTime - Duration);
                        }
                    }
                    else
                    {
                        if (_finalTime != minTime)
                        {
                            _finalTime = minTime;
                            _offset = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, minTime - StartTime - Duration);
                        }
                    }
                }

                // Clamped at zero because a Rect with negative width throws, which a far leftward
                // drag would otherwise cause.
                double offsetY = _view.RenderSize.Width + _offset > 0 ? _view.RenderSize.Width + _offset : 0d;
                _adorner.Rect = new Rect(0, 0, offsetY, _view.RenderSize.Height);
            }
        }
        #endregion

        #region methods from Clip LeftThumb while the transition type is not the fadein
        /// <summary>
        /// Commits a left trim so the end stays put. Duration is computed before StartTime is
        /// overwritten; swapping the two lines would use the new start. With StartTime 1000,
        /// Duration 500 and _finalTime 800, Duration becomes 700 and StartTime becomes 800, so the
        /// end stays at 1500.
        /// </summary>
        private void LeftThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (TransitionType == TransitionType.FadeInTransition && ParentItem != null && ParentItem.ItemEventHelper != null)
            {
                return;
            }

            if ((ParentItem != null) && _isTrimming)
            {
                _adornerLayer.Remove(_adorner);
                _isTrimming = false;

                if (StartTime != _finalTime)
                {
                    Duration = Duration + StartTime - _finalTime;
                    StartTime = _finalTime;
                    _finalTime = -1;
                }
            }
        }

        private void LeftThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (TransitionType == TransitionType.FadeInTransition && ParentItem != null && ParentItem.ItemEventHelper != null)
            {
                return;
            }

            if (ParentItem != null)
            {
                Timeline.SetSelector(this);

                _adornerLayer = AdornerLayer.GetAdornerLayer(_view);

                _adorner = new EditingToolAdorner(_view, AdornerType.Trim);
                _adornerLayer.Add(_adorner);
                _isTrimming = true;

                // Init the time to avoid cut audio clip line position and orginial time
                _finalTime = StartTime;
                _adorner.Rect = new Rect(0, 0, _view.RenderSize.Width, _view.RenderSize.Height);
                _offset = 0;
            }
        }

        private void LeftThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (TransitionType == TransitionType.FadeInTransition && ParentItem != null && ParentItem.ItemEventHelper != null)
            {
                return;
            }

            double horizontalOffset = e.HorizontalChange;
            horizontalOffset = TimeLineConstant.GetRoundUIWidthFromUIWidth(Timeline.Zoom, horizontalOffset);

            if ((ParentItem != null) && _isTrimming)
            {
                // As on the right side, the change is added to the unchanged original start.
                long newTime = TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, horizontalOffset) + StartTime;
                // The start may move back to the parent's start and forward to the current end.
                // QueryLimitedTime narrows the bounds, with true meaning the left-edge case.
                long minTime = ParentItem.StartTime;
                long maxTime = StartTime + Duration;
                // Check Limited
                TransitionItem.QueryLimitedTime(ref minTime, ref maxTime, ParentItem.DataModel as SourceItem, TransitionType, true);

                if (newTime <= maxTime && newTime >= minTime)
                {
                    _offset = horizontalOffset;
                    _finalTime = newTime;
                }
                else
                {
                    if (horizontalOffset > 0)
                    {
                        if (_finalTime != maxTime)
                        {
                            _finalTime = maxTime;
                            _offset = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, maxTime - StartTime);
                        }
                    }
                    else
                    {
                        if (_finalTime != minTime)
                        {
                            _finalTime = minTime;
                            _offset = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, minTime - StartTime);
                        }
                    }
                }

                // The adorner's left edge follows _offset, and its width shrinks by the same
                // amount, never going below zero.
                double adornerMargin = _view.RenderSize.Width - _offset > 0 ? _view.RenderSize.Width - _offset : 0d;
                _adorner.Rect = new Rect(_offset, 0, adornerMargin, _view.RenderSize.Height);
            }
        }
        #endregion

        /// <summary>
        /// Works out the start and duration for a transition of the given type about to be inserted
        /// on this item's parent. If the parent already holds a transition of the same kind, its
        /// times are reused. A fade-in otherwise starts at the parent's start and keeps the
        /// caller's duration, and a fade-out leaves both values as passed in.
        /// </summary>
        internal static void QueryInsertTransition(ref long startTime, ref long duration, TransitionItemViewModel item,
                               TransitionType type, AssetType itemType)
        {
            SourceItemViewModel parentItemUI = item.ParentItem;

            bool isLooptitle = false;

            if (itemType == AssetType.Looptitle)
            {
                isLooptitle = true;
            }

            long minTime = 0, maxTime = 0;

            switch (type)
            {
                case TransitionType.FadeInTransition:
                    // Requires the parent's FadeInTransition view model to exist; only its model
                    // may be missing.
                    if ((parentItemUI.FadeInTransition.DataModel != null) && (parentItemUI.FadeInTransition.TransitionType == TransitionType.FadeInTransition))
                    {
                        // The start time and duration must follow the for in 
                        startTime = parentItemUI.FadeInTransition.StartTime;
                        duration = parentItemUI.FadeInTransition.Duration;
                    }
                    else
                    {
                        startTime = parentItemUI.StartTime;
                        // Query the duration
                        TransitionItem.QueryLimitedTime(ref minTime, ref maxTime, item.ParentItem.DataModel as SourceItem, type);
                    }
                    break;
                case TransitionType.FadeOutTransition:
                    if ((parentItemUI.FadeOutTransition.DataModel != null) && (parentItemUI.FadeOutTransition.TransitionType == TransitionType.FadeOutTransition))
                    {
                        // The start time and duration must follow the for in 
                        startTime = parentItemUI.FadeOutTransition.StartTime;
                        duration = parentItemUI.FadeOutTransition.Duration;
                    }
                    break;
                case TransitionType.CrossTransition:
                    // A cross transition sits in the parent's fade-in slot, so an existing one
                    // there supplies the times.
                    if (parentItemUI.FadeInTransition.TransitionType == TransitionType.CrossTransition)
                    {
                        // The start time and duration must follow the for in 
                        startTime = parentItemUI.FadeInTransition.StartTime;
                        duration = parentItemUI.FadeInTransition.Duration;
                    }
                    else
                    {
                        // Query the duration
                        TransitionItem.QueryLimitedTime(ref minTime, ref maxTime, item.ParentItem.DataModel as SourceItem, type, true);
                        // The first cap is the limit span from QueryLimitedTime with the true
                        // flag.
                        long maxDuration = maxTime - minTime;
                        SourceItem preItem = null;

                        if (!isLooptitle)
                        {
                            Track parentTrack = (item.ParentItem.DataModel as SourceItem).FindParent<Track>();

                            if (parentTrack != null)
                            {
                                // Outside loop titles, the cap is also cut to half the previous
                                // item's length, so two cross transitions can share it.
                                preItem = parentTrack.GetPreviousItem(item.ParentItem.DataModel as SourceItem) as SourceItem;

                                if (preItem != null)
                                {
                                    maxDuration = Math.Min(maxDuration, preItem.Duration / 2);
                                }
                            }
                        }

                        long minTime2 = 0, maxTime2 = 0;
                        TransitionItem.QueryLimitedTime(ref minTime2, ref maxTime2, item.ParentItem.DataModel as SourceItem, type);
                        // The desired length comes from a second limit query without the flag, and
                        // is capped at half the parent's length except for loop titles.
                        long desireDuration = maxTime2 - minTime2;

                        if (!isLooptitle)
                        {
                            // Looptile doesn't have duration and offset limit
                            desireDuration = Math.Min(desireDuration, parentItemUI.Duration / 2);
                        }

                        // Example: a cap span of 3000 with a previous item of 4000 gives a max of
                        // 2000; a desired span of 5000 with a parent of 6000 gives 3000; so the
                        // duration is 2000.
                        duration = Math.Min(desireDuration, maxDuration);

                        if (isLooptitle || preItem == null)
                        {
                            // Default Audio cut cross transition start,
                            startTime = Math.Max(minTime, parentItemUI.StartTime - (duration / 2));
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void InitContextMenu()
        {
            // The Set Duration entry uses this class's own command, while the others use shared
            // TimelineCommands or the inherited favourites command.
            MenuActions.Add(new MenuItemSource(ClipMenuStringSetTransition, TimelineCommands.SetTransitionForAllClipsCommand, false));
            MenuActions.Add(new MenuItemSource(Strings.EditingUIClipMenuSetDuration, SetDurationCommand, false));
            MenuActions.Add(null);
            MenuActions.Add(new MenuItemSource(ClipMenuStringAddToFavorite, AddToFavoritesCommand, false));
            MenuActions.Add(null);
            MenuActions.Add(new MenuItemSource(ClipMenuStringDelete, TimelineCommands.DeleteItemsCommand, false));
        }

        #endregion

        #region this methods copy cross UI movie
        private void element_MouseMove(object sender, MouseEventArgs e)
        {
            // Only cross transitions with a model react to mouse moves.
            if (DataModel != null && TransitionType == TransitionType.CrossTransition)
            {
                // Check if draging
                if (!_isDragging)
                {
                    // Outside a drag this only tracks hover over the part before the parent's
                    // start, marking the event handled while over it.
                    if (IsMouseOverCrossed)
                    {
                        _isMovingCorssed = true;

                        e.Handled = true;
                    }
                    else if (_isMovingCorssed)
                    {
                        // Reset the dragging to false
                        _isMovingCorssed = false;
                    }

                    return;
                }

                // The view does not move during the drag, so the difference from _startPoint is
                // the pointer's total shift.
                Point p = e.GetPosition(_view);
                double offsetX = p.X - _startPoint.X;
                offsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Timeline.Zoom, offsetX);

                long min = 0;
                long max = 0;
                double maxLeft = 0;
                double minRight = 0;

                if (offsetX > 0)
                {
                    TransitionItem.QueryLimitedTime(ref min, ref max, ParentItem.DataModel as SourceItem, TransitionType);
                    maxLeft = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, max - StartTime - Duration);
                    // A rightward move is capped twice. The -_originalOffset cap keeps the new
                    // start from passing the parent's start. The maxLeft cap keeps the end within
                    // the limit. For example, if the transition starts 50px before the parent, a
                    // +80 move is capped at 50 and the adorner lands at X 0.
                    offsetX = Math.Min(_originalOffset * -1, Math.Min(maxLeft, offsetX));
                }
                else
                {
                    TransitionItem.QueryLimitedTime(ref min, ref max, ParentItem.DataModel as SourceItem, TransitionType, true);
                    minRight = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, min - StartTime);
                    minRight = Math.Max(minRight, TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, ParentItem.StartTime - StartTime - Duration));
                    // A leftward move stops at the limit's minimum start and before the
                    // transition's end would cross the parent's start.
                    offsetX = Math.Max(minRight, offsetX);
                }

                double offXXX = ParentItem.ActualContentHeight;

                if (ParentItem.FadeInAdorner != null)
                {
                    ParentItem.FadeInAdorner.Visibility = Visibility.Visible;
                    // The adorner's X is measured from the parent's start, which is what the
                    // button-up handler converts back to time. It sits in a strip of
                    // TRANSITION_HEIGHT at the bottom of the parent's content.
                    ParentItem.FadeInAdorner.Rect = new Rect(offsetX + _originalOffset, offXXX - TimeLineConstant.TRANSITION_HEIGHT, _view.ActualWidth, TimeLineConstant.TRANSITION_HEIGHT);
                }
            }
        }

        private void element_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases the capture taken in OnDragBegin.
            if (_view.IsMouseCaptured)
            {
                _view.ReleaseMouseCapture();
            }

            if (_isDragging)
            {
                ParentItem.FadeInAdorner.Visibility = Visibility.Collapsed;
                // The new start is read back from the adorner's X, so this needs the parent's
                // FadeInAdorner to exist whenever a drag is active.
                StartTime = ParentItem.StartTime + TimeLineConstant.ConvertUIWidthToTime(Timeline.Zoom, ParentItem.FadeInAdorner.Rect.X);
                _originalOffset = 0;
            }

            _isDragging = false;
            // Marked handled whether or not a drag happened.
            e.Handled = true;
        }

        private void element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With the cutting tool over the part before the parent's start, the cut goes to the
            // previous item, whose time that part overlaps.
            if ((this.IsMouseOverCrossed) && Timeline.SelectedTool == ToolButtonValue.Cutting)
            {
                ParentItem.PreviousItem.ItemEventHelper.DoCutting();

                return;
            }
            _isDragging = false;

            // With the selector tool, the item is selected and the event handled so it stops
            // bubbling.
            if ((Timeline.SelectedTool == ToolButtonValue.Selector))
            {
                Timeline.SetSelector(this);
                e.Handled = true;
            }
        }

        private void element_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Resolve the property can't be focus issue.
            // If it is fading, cancel the fading.
            _isDragging = false;

            // Selecting here means the context menu that follows acts on this transition.
            Timeline.SetSelector(this);
        }

        private void element_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        #endregion

        #region IDragBeginHandler Members

        public DragAdorner DragAdorner
        {
            // No drag adorner is supplied; feedback during the drag comes from the parent's
            // FadeInAdorner.
            get { return null; }
        }

        public Point GetRelativeOffset(ref bool isVisible)
        {
            // Always zero, and isVisible is left unchanged.
            return new Point(0, 0);
        }

        public void OnDragBegin(DragBeginEventArgs e)
        {
            // Only a loaded cross transition with a model starts a drag.
            if (DataModel != null && _view != null && TransitionType == TransitionType.CrossTransition)
            {
                _isDragging = true;
                _startPoint = e.StartPoint;
                // Example: a StartTime of 9000 with a parent start of 10000 gives the width of
                // -1000, which MouseMove adds back when it positions the adorner.
                _originalOffset = TimeLineConstant.ConvertTimeToUIWidth(Timeline.Zoom, StartTime - ParentItem.StartTime);
                // Capturing the mouse keeps move and release events arriving even when the pointer
                // leaves the view.
                _view.CaptureMouse();
            }
        }

        public void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
        }
        #endregion

        #endregion

        #region Internal classes
        /// <summary>
        /// Represents the double click command
        /// </summary>
        private class DoubleClickCommand : ViewModelCommandBase<TransitionItemViewModel>
        {
            public DoubleClickCommand(TransitionItemViewModel viewModel)
              : base(viewModel, true)
            {
            }

            public override bool CanExecuteExternal(object parameter)
            {
                // Double-click is available only while the transition is valid.
                return viewModel.IsValid;
            }

            public override void Execute(object parameter)
            {
                // OnDoubleClick is private, but this nested class can call it.
                viewModel.OnDoubleClick();
            }
        }
        #endregion
    }
}
