/*
 * Presents one effect item as a draggable overlay on the preview surface. It reads the effect's
 * rotation, scale, position and flip entries from the model's property list, exposes them as
 * bindable values clamped to each entry's range, and raises the change notifications that keep the
 * overlay's size and bounding box current. Edits travel both ways. Setter methods write into the
 * FX properties, whose own change events return through the Model*_PropertyChanged handlers and
 * are pushed to the shared TextPropertyViewModel, and changes from that view model arrive in
 * fpvm_PropertyChanged and reuse the same setters. Native scale compares the asset's display ratio
 * with the parent preview's ratio, and text editing wraps each Open/Close cycle in an undo
 * transaction on the item's history.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MotionTracker.EditingView;
using SelleVan.AssetsManager;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Lives under a PreviewViewModel in the tree; the constructor, Dispose and UpdateNativeScale
    /// call FindParent&lt;PreviewViewModel&gt;() and use the result without a null check.
    /// </summary>
    public class ItemPreviewViewModel : TreeViewItemViewModel
    {
        #region member
        /// <summary>
        /// Parent property name that triggers UpdateNativeScale; it has to match the parent's
        /// RatioValue property, which UpdateNativeScale reads.
        /// </summary>
        private static readonly string AspectRatioPropertyName = "RatioValue";

        /// <summary>
        /// Set to null by RemoveEffect; IsTextEdit, CloneOne and the load handlers check for that,
        /// but most getters dereference it directly.
        /// </summary>
        private EffectItem _model;
        private readonly Track _modelTrack;
        /// <summary>
        /// Captured at construction, so ItemID still answers after RemoveEffect has cleared _model.
        /// </summary>
        private readonly ItemId _itemID;
        private ItemPreviewEventHelper _eventHelper;

        /// <summary>
        /// Mirrors _model.IsSelected; the IsSelected setter writes both.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Fractional degrees left over from the last AddRotateAngle call, carried so that small
        /// drag steps add up to whole degrees.
        /// </summary>
        private double _rotationDelta;
        /// <summary>
        /// Written by CalculateNativeRatio each time it evaluates a non-rotated, non-video asset.
        /// </summary>
        private bool _cropOverscan;

        /// <summary>
        /// Factors that fit an asset whose ratio differs from the preview's inside it;
        /// UpdateNativeScale leaves at least one of the pair at 1.
        /// </summary>
        private double _nativeHorizontalScale = 1;
        private double _nativeVerticalScale = 1;

        // Effect enabled state
        private bool _isPositionEnabled;
        /// <summary>
        /// InitializeModelProperty never turns this one on; only an IsVisible change for an
        /// AnchorPoint effect in Effect_PropertyChanged can set it.
        /// </summary>
        private bool _isAnchorPointEnabled;
        private bool _isScaleEnabled;
        private bool _isRotationEnabled;
        private bool _isFlipEnabled;

        // If the boudingbox is zero, it's difficult to be dragged.  
        private const long BOUNDING_BOX_OFFSET = 10;
        /// <summary>
        /// Last overlay size computed by ItemWidth/ItemHeight; if reading the effect scope throws,
        /// the previous value is returned.
        /// </summary>
        private double _itemWidth;
        private double _itemHeight;

        /// <summary>
        /// Weak references, so this view model does not keep the text box or window alive; the
        /// getters return null once the target has been collected.
        /// </summary>
        private WeakReference _textBox;
        private WeakReference _rootWindow;

        /// <summary>
        /// Filled once in InitializeModelProperty for text effects, then only through TextValue.
        /// </summary>
        private string _text = "";
        /// <summary>
        /// An empty string means no clip art; CloneOne tests its length to choose between cloning
        /// clip art and cloning text.
        /// </summary>
        private string _clipartUrl = "";
        /// <summary>
        /// Starts Close; CurrentStatus hides this field and reports Close for non-text effects.
        /// </summary>
        private EditStatus _currentStatus = EditStatus.Close;
        #endregion privatemember

        /// <summary>
        /// Order matters: the native scale needs the parent, and the FX property handlers can only
        /// be attached after InitializeModelProperty has filled the Model* properties.
        /// </summary>
        public ItemPreviewViewModel(EffectItem model,Track modelTrack, PreviewViewModel parent,bool createNew = false)
            : base(parent)
        {
            _model = model;
            _modelTrack = modelTrack;
            _itemID = model.ItemID;

            // Reads the parent preview's RatioValue, so the parent passed to the base constructor
            // must already be reachable through FindParent.
            UpdateNativeScale();

            // Keeps the native scale in step with the preview's aspect ratio; Dispose removes this
            // handler.
            FindParent<PreviewViewModel>().PropertyChanged += ParentVM_PropertyChanged;

            IsSelected = false;

            // Fills ModelScaleX, ModelPosition and the others from the model's property list; any
            // that the effect lacks stay null and are skipped by the checks below.
            InitializeModelProperty();

            // Register data modification events
            if (ModelScaleX != null)
            {
                ModelScaleX.PropertyChanged += ModelScale_PropertyChanged;
            }

            if (ModelScaleY != null)
            {
                ModelScaleY.PropertyChanged += ModelScale_PropertyChanged;
            }

            if (ModelAnchorPoint != null)
            {
                ModelAnchorPoint.PropertyChanged += ModelAnchorPoint_PropertyChanged;
            }
            if (ModelPosition != null)
            {
                ModelPosition.PropertyChanged += ModelPosition_PropertyChanged;
            }
            if (ModelRotation != null)
            {
                ModelRotation.PropertyChanged += ModelRotation_PropertyChanged;
            }
        }
        #region TrackItem Related Property

        /// <summary>
        /// The track that owns this effect; RemoveEffect, CloneOne and the z-order moves cast it to
        /// a concrete track type.
        /// </summary>
        public Track ItemLinkedTrack
        {
            get { return _modelTrack; }
        }

        #endregion TrackItem Related Property

        #region ITrackViewItem Related Property

        /// <summary>
        /// Typed views of entries in _model.EffectProperty.Properties set by
        /// InitializeModelProperty; the `as` cast leaves one null when the entry has another type.
        /// </summary>
        private FXPropertyDouble ModelScaleX
        {
            get;
            set;
        }

        private FXPropertyDouble ModelScaleY
        {
            get;
            set;
        }

        private FXPropertyPosition ModelAnchorPoint
        {
            get;
            set;
        }

        private FXPropertyPosition ModelPosition
        {
            get;
            set;
        }

        private FXPropertyDouble ModelRotation
        {
            get;
            set;
        }

        private FXPropertyRect ModelScope
        {
            get;
            set;
        }

        private FXPropertyLong ModelFlipX
        {
            get;
            set;
        }

        private FXPropertyLong ModelFlipY
        {
            get;
            set;
        }

        /// <summary>
        /// Toggling this makes bindings re-read the position values, which switch between the live
        /// value and the default.
        /// </summary>
        private bool IsPositionEnabled
        {
            get { return _isPositionEnabled; }
            set
            {
                if (_isPositionEnabled != value)
                {
                    _isPositionEnabled = value;
                    OnPropertyChanged("PositionValueX");
                    OnPropertyChanged("PositionValueY");
                }
            }
        }

        private bool IsAnchorPointEnabled
        {
            get { return _isAnchorPointEnabled; }
            set
            {
                if (_isAnchorPointEnabled != value)
                {
                    _isAnchorPointEnabled = value;
                    OnPropertyChanged("AnchorPointValueX");
                    OnPropertyChanged("AnchorPointValueY");
                }
            }
        }

        private bool IsScaleEnabled
        {
            get { return _isScaleEnabled; }
            set
            {
                if (_isScaleEnabled != value)
                {
                    _isScaleEnabled = value;
                    OnPropertyChanged("ScaleHorizontal");
                    OnPropertyChanged("ScaleVertical");
                }
            }
        }

        private bool IsFlipEnabled
        {
            get { return _isFlipEnabled; }
            set
            {
                if (_isFlipEnabled != value)
                {
                    _isFlipEnabled = value;
                    OnPropertyChanged("FlipHorizontal");
                    OnPropertyChanged("FlipVertical");
                }
            }
        }

        private bool IsRotationEnabled
        {
            get { return _isRotationEnabled; }
            set
            {
                if (_isRotationEnabled != value)
                {
                    _isRotationEnabled = value;
                    OnPropertyChanged("RotationValue");
                }
            }
        }

        #region EffectProperties
        /// <summary>
        /// Name comes straight from the model; no change notification is raised for it.
        /// </summary>
        public string Name
        {
            get
            {
                return _model.Name;
            }
        }
        /// <summary>
        /// Set by Effect_PropertyChanged from IsKeyFrameEnable; these plain auto-properties raise
        /// no notifications of their own.
        /// </summary>
        public bool IsAnchorPointKeyframeEnabled { get; set; }
        public bool IsPositionKeyframeEnabled { get; set; }
        public bool IsRotationKeyframeEnabled { get; set; }
        public bool IsScaleKeyframeEnabled { get; set; }
        
        /// <summary>
        /// Shows the default while scale is disabled; the setter is not clamped, and clamping is
        /// done by SetScaleX.
        /// </summary>
        public double ScaleHorizontal
        {
            get { return IsScaleEnabled ? ModelScaleX.Value : ModelScaleX.DefaultValue; }
            set
            {
                // If the FX property raises PropertyChanged, ModelScale_PropertyChanged sends the
                // same names again; these calls keep the overlay refreshing even when no such
                // event arrives.
                ModelScaleX.Value = value;
                OnPropertyChanged("EffectWidth");
                OnPropertyChanged("EffectHeight");
                OnPropertyChanged("ItemWidth");
                OnPropertyChanged("ItemHeight");
                OnPropertyChanged("BoundingBoxX");
                OnPropertyChanged("BoundingBoxY");
                
                OnPropertyChanged("ScaleHorizontal");
            }
        }

        public double ScaleVertical
        {
            get { return IsScaleEnabled ? ModelScaleY.Value : ModelScaleY.DefaultValue; }
            set
            {
                ModelScaleY.Value = value;
                OnPropertyChanged("EffectWidth");
                OnPropertyChanged("EffectHeight");
                OnPropertyChanged("ItemWidth");
                OnPropertyChanged("ItemHeight");
                OnPropertyChanged("BoundingBoxX");
                OnPropertyChanged("BoundingBoxY");
                OnPropertyChanged("ScaleVertical");
            }
        }

        /// <summary>
        /// Returns 0 whenever the effect has no FlipX property, enabled or not; writes are dropped
        /// in that case, though the notifications still fire.
        /// </summary>
        public int FlipHorizontal
        {
            get
            {
                return IsFlipEnabled ? (ModelFlipX != null ? ModelFlipX.Value : 0) : (ModelFlipX != null ? ModelFlipX.DefaultValue : 0);
            }
            set
            {
                if (ModelFlipX != null)
                {
                    ModelFlipX.Value = value;
                }

                OnPropertyChanged("BoundingBoxX");
                OnPropertyChanged("BoundingBoxY");
                OnPropertyChanged("FlipHorizontal");
            }
        }

        public int FlipVertical
        {
            get
            {
                return IsFlipEnabled ? (ModelFlipY != null ? ModelFlipY.Value : 0) : (ModelFlipY != null ? ModelFlipY.DefaultValue : 0);
            }
            set
            {
                if (ModelFlipY != null)
                {
                    ModelFlipY.Value = value;
                }

                OnPropertyChanged("BoundingBoxX");
                OnPropertyChanged("BoundingBoxY");
                OnPropertyChanged("FlipVertical");
            }
        }

        public bool ScaleIsProportion
        {
            get
            {
                return false;
            }
        }

        public double AnchorPointValueX
        {
            get { return (double)0.5; }
            set { ModelAnchorPoint.ValueX = value; }
        }

        public double AnchorPointValueY
        {
            get { return (double)0.5; }
            set { ModelAnchorPoint.ValueY = value; }
        }

        /// <summary>
        /// Overlay left edge, one offset outside the effect scope: x 100 with width 50 gives 90. A
        /// zero width gives -20, which with ItemWidth 40 centres a 40-unit box on 0. The setter
        /// only re-raises the notification.
        /// </summary>
        public double BoundingBoxX
        {
            get { return this._model.EffectScope.width != 0 ? this._model.EffectScope.x - BOUNDING_BOX_OFFSET : (double)-BOUNDING_BOX_OFFSET * 2; }
            set { OnPropertyChanged("BoundingBoxX"); }
        }

        public double BoundingBoxY
        {
            get { return this._model.EffectScope.height != 0 ? this._model.EffectScope.y - BOUNDING_BOX_OFFSET : (double)-BOUNDING_BOX_OFFSET * 2; }
            set { OnPropertyChanged("BoundingBoxY"); }
        }

        /// <summary>
        /// Shows the default position while position is disabled; writes go through unclamped, and
        /// SetPositionX applies the clamping.
        /// </summary>
        public double PositionValueX
        {
            get { return IsPositionEnabled ? ModelPosition.ValueX : ModelPosition.DefaultValueX; }
            set
            {
                ModelPosition.ValueX = value;
                OnPropertyChanged("PositionValueX");
            }
        }

        public double PositionValueY
        {
            get { return IsPositionEnabled ? ModelPosition.ValueY : ModelPosition.DefaultValueY; }
            set
            {
                ModelPosition.ValueY = value;
                OnPropertyChanged("PositionValueY");
            }
        }
        /// <summary>
        /// Scope width plus 10 on each side: width 50 gives 70. A width of 0 or less gives a fixed
        /// 40, so an empty effect can still be grabbed.
        /// </summary>
        public double ItemWidth
        {
            get 
            {
                try
                {
                    if(this._model.EffectScope.width <= 0)
                    {
                        return 40;
                    }
                    this._itemWidth = this._model.EffectScope.width + 20;
                }
                catch
                {
                }
                return this._itemWidth;
            }
            set
            {
                OnPropertyChanged("ItemWidth");
            }
        }
        public double ItemHeight
        {
            get 
            {
                try
                {
                    if (this._model.EffectScope.height <= 0)
                    {
                        return 40;
                    }
                    this._itemHeight = this._model.EffectScope.height + 20;
                }
                catch
                {
                }
                return this._itemHeight;
            }
            set
            {
                OnPropertyChanged("ItemHeight");
            }
        }

        /// <summary>
        /// Raw effect scope width; the setter only raises a notification so that bindings re-read
        /// the value.
        /// </summary>
        public double EffectWidth
        {
            get { return this._model.EffectScope.width; }
            set { OnPropertyChanged("EffectWidth"); }
        }

        public double EffectHeight
        {
            get { return this._model.EffectScope.height; }
            set { OnPropertyChanged("EffectHeight"); }
        }

        /// <summary>
        /// Unclamped write; SetRoation and AddRotateAngle clamp to the rotation property's range
        /// first.
        /// </summary>
        public double RotationValue
        {
            get { return IsRotationEnabled ? ModelRotation.Value : ModelRotation.DefaultValue; }
            set
            {
                ModelRotation.Value = value;
                OnPropertyChanged("RotationValue");
            }
        }

        /// <summary>
        /// Updated from the shared TextPropertyViewModel's Value change in fpvm_PropertyChanged.
        /// </summary>
        public String TextValue
        {
            get { return this._text; }
            set
            {
                this._text = value;
                OnPropertyChanged("TextValue");
            }
        }

        /// <summary>
        /// The setter raises no notification; CalculateNativeRatio normally writes the backing
        /// field directly.
        /// </summary>
        public bool CropOverscan
        {
            get
            {
                return _cropOverscan;
            }

            set
            {
                _cropOverscan = value;
            }
        }

        /// <summary>
        /// object.Equals compares the boxed doubles exactly, so a change is raised only when the
        /// value actually differs.
        /// </summary>
        public double NativeScaleHorizontal
        {
            get
            {
                return _nativeHorizontalScale;
            }
            set
            {
                if (!object.Equals(_nativeHorizontalScale, value))
                {
                    _nativeHorizontalScale = value;
                    OnPropertyChanged("NativeScaleHorizontal");
                }
            }
        }
        /// <summary>
        /// Read-only binding; UpdateClipArtUrl changes the field but raises no ClipArtUrl
        /// notification.
        /// </summary>
        public string ClipArtUrl
        {
            get { return _clipartUrl; }
        }
        public double NativeScaleVertical
        {
            get
            {
                return _nativeVerticalScale;
            }
            set
            {
                if (!object.Equals(_nativeVerticalScale, value))
                {
                    _nativeVerticalScale = value;
                    OnPropertyChanged("NativeScaleVertical");
                }
            }
        }
        #endregion EffectProperties
        #endregion ITrackViewItem Related Property

        #region CompositeItem Related Property

        public CompositeItem ModelCompositeItem { get; set; }

        #endregion CompositeItem Related Property

        #region HandleUIEvent
        /// <summary>
        /// Null until OnLoaded runs with a FrameworkElement sender.
        /// </summary>
        public ItemPreviewEventHelper EventHelper
        {
            get
            {
                return _eventHelper;
            }
        }
        #endregion HandleUIEvent

        #region IManyItemDragable Related Property
        /// <summary>
        /// Selecting pushes the current transform to the shared TextPropertyViewModel. Deselecting
        /// closes text editing, which commits the undo transaction, and tells that view model to
        /// drop this effect.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (_isSelected != value)
                {
                    // Set before _model.IsSelected, so when the model reports the change,
                    // Model_PropertyChanged already sees both flags in step and does not ask the
                    // parent to clear the selection.
                    _isSelected = value;
                    _model.IsSelected = value;
                    if (_isSelected)
                    {
                        UpdateEffectProperty();
                    }
                    else
                    {
                        SetEditStatus(EditStatus.Close);
                        EditingViewSolution.EditViewModel.TextPropertyViewModel.UnselectEffect(_model);
                    }
                    
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        #endregion IManyItemDragable Related Property

        #region IItemData Related Property

        /// <summary>
        /// False once RemoveEffect has cleared _model; CurrentStatus, SetEditStatus and
        /// UpdateEffectProperty all gate on this.
        /// </summary>
        public bool IsTextEdit
        {
            get
            {
                return _model == null? false:EffectGuids.IsText(_model.NeeGuid);
            }
        }

        /// <summary>
        /// Editable is fixed at true, so only composite membership and grouping decide;
        /// TrySelectItem requires this.
        /// </summary>
        internal bool IsSelectable
        {
            get { return this.Editable && !IsCompositeMember && !IsGrouped; }
        }

        /// <summary>
        /// Indicates whether the visualitem could be edited.
        /// </summary>
        internal bool Editable
        {
            get { return true; }
        }

        /// <summary>
        /// corresponding effectitem layout 
        /// </summary>
        internal EffectItem Model
        {
            get { return this._model; }
        }

        /// <summary>
        /// corresponding effectitem id
        /// </summary>
        internal ItemId ItemID
        {
            get { return this._itemID; }
        }

        /// <summary>
        /// StartTime and EndTime form a half-open range: start 1000 with duration 500 lets
        /// TrySelectItem select at positions 1000 through 1499.
        /// </summary>
        public long StartTime
        {
            get { return _model.StartTime; }
        }
        public long EndTime
        {
            get { return _model.StartTime + _model.Duration; }
        }

        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// the instance of the histroy related to the item
        /// </summary>
        public History History
        {
            // The model's own undo history; text editing and the z-order moves open and commit
            // transactions on it.
            get { return _model.UndoHistory; }
        }

        /// <summary>
        /// indicate whether item had been changed
        /// </summary>
        public bool IsPropertyChanged { get; set; }

        /// <summary>
        /// indicate whether the item no need to hadle relative effect, it is just a placeholder
        /// </summary>
        internal bool IsPlaceholder
        {
            get { return false; }
        }
        #endregion IItemData Related Property

        /// <summary>
        /// Converts between normalized positions and pixel offsets: OffsetX 960 at width 1920
        /// becomes position 0.5, and back again.
        /// </summary>
        public double ResolutionWidth
        {
            get
            {
                return EditingViewSolution.Current.Setting.Resolution.Width;
            }
        }
        public double ResolutionHeight
        {
            get
            {
                return EditingViewSolution.Current.Setting.Resolution.Height;
            }
        }
        public TextPropertyViewModel TextPropertyViewModel
        {
            get
            {
                return EditingViewSolution.EditViewModel.TextPropertyViewModel;
            }
        }

        /// <summary>
        /// Walks VisualTreeHelper.GetParent until it runs out; the topmost ancestor becomes
        /// RootWindow, the focus scope used when text editing opens.
        /// </summary>
        private void OnLoaded(object sender)
        {
            DependencyObject fe = sender as FrameworkElement;
            var parent = FindParent<PreviewViewModel>();
            if (fe != null)
            {
                this._eventHelper = new ItemPreviewEventHelper(sender as FrameworkElement);
                this.RootWindow = fe;

                while (fe != null)
                {
                    this.RootWindow = fe;
                    fe = VisualTreeHelper.GetParent(fe);

                }
            }
            if (_model != null)
            {
                // Every Loaded adds these handlers and OnUnLoaded removes the same ones; removal
                // matches because delegates for the same target and method compare equal.
                _model.PropertyChanged += new PropertyChangedEventHandler(this.Model_PropertyChanged);
            }
            EditingViewSolution.EditViewModel.TextPropertyViewModel.PropertyChanged += new PropertyChangedEventHandler(this.fpvm_PropertyChanged);
            if (_model != null && this._model.PropertyText != null)
            {
                // Model text changes are routed straight to the shared TextPropertyViewModel's
                // handler, not through this view model.
                _model.PropertyText.PropertyChanged += new PropertyChangedEventHandler(EditingViewSolution.EditViewModel.TextPropertyViewModel.propertyText_PropertyChanged);
            }
        }

        private void OnUnLoaded(object sender)
        {
            var fe = sender as FrameworkElement;
            if(fe != null && this._eventHelper != null)
            {
                this._eventHelper.DetachUIEvent(fe);
            }

            if (_model != null)
            {
                _model.PropertyChanged -=new PropertyChangedEventHandler(this.Model_PropertyChanged);
            }
            EditingViewSolution.EditViewModel.TextPropertyViewModel.PropertyChanged -= new PropertyChangedEventHandler(this.fpvm_PropertyChanged);
            if(_model != null && this._model.PropertyText != null)
            {
                _model.PropertyText.PropertyChanged -= new PropertyChangedEventHandler(EditingViewSolution.EditViewModel.TextPropertyViewModel.propertyText_PropertyChanged);
            }
        }

        /// <summary>
        /// Wired to both LostFocus and LostKeyboardFocus of the text box; closing commits the open
        /// undo transaction.
        /// </summary>
        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            SetEditStatus(EditStatus.Close);
        }

        /// <summary>
        /// When the model is deselected elsewhere while this view model still shows it selected,
        /// the parent clears its selection.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsSelected") && _model != null && !_model.IsSelected && this.IsSelected)
            {
                var parent = this.FindParent<PreviewViewModel>();
                if (parent != null)
                {
                    parent.ClearSelectedItem();
                }
            }
        }

        /// <summary>
        /// Ignored unless this item is selected or an undo/redo is running, and unless the sender
        /// asks to notify the preview. Pixel offsets are divided by the resolution to get the
        /// normalized position the setters expect.
        /// </summary>
        private void fpvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var fpvm = (sender as TextPropertyViewModel);
            if(fpvm == null)
            {
                return;
            }

            if(!this.IsSelected && !EditingViewSolution.Current.History.IsInUndoRedo)
            {
                return;
            }

            if(!fpvm.NotifyPreviewUI)
            {
                return;
            }
            // OffsetX 480 at width 1920 becomes SetPositionX(0.25), which is clamped to the
            // position range there.
            switch (e.PropertyName)
            {
                case "OffsetX":
                    this.SetPositionX(fpvm.OffsetX / this.ResolutionWidth);
                    break;
                case "OffsetY":
                    this.SetPositionY(fpvm.OffsetY / this.ResolutionHeight);
                    break;
                case "Rotation":
                    this.SetRoation(fpvm.Rotation);
                    break;
                case "Value":
                    this.TextValue = fpvm.Value;
                    this.OnBoundingBoxChanged();
                    this.OnEffectScopeChanged();
                    break;
                default:
                    this.OnEffectScopeChanged();
                    this.OnBoundingBoxChanged();
                    break;
            }
        }

        private void OnEffectScopeChanged()
        {
            // Queued at Background priority, so the notifications run after the current handler
            // returns and after higher-priority dispatcher work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                OnPropertyChanged("EffectWidth");
                OnPropertyChanged("EffectHeight");

                // The text box is refreshed only while editing is not open.
                if (this._model != null && this.TextBox != null && this.IsTextEdit && this.CurrentStatus != EditStatus.Open)
                {
                    this.TextBox.Refresh(true);
                }
            }));
        }

        private void OnBoundingBoxChanged()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                OnPropertyChanged("ItemWidth");
                OnPropertyChanged("ItemHeight");
                OnPropertyChanged("BoundingBoxX");
                OnPropertyChanged("BoundingBoxY");
            }));
        }
        /// <summary>
        /// Maps an effect's IsVisible change to the matching enabled flag and its IsKeyFrameEnable
        /// change to the keyframe flag; flip and other effect types are left untouched.
        /// </summary>
        private void Effect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as EffectItem;
            if (item != null)
            {
                if (string.Equals("IsVisible", e.PropertyName))
                {
                    // Effect Properly One by One
                    switch (item.EffectType)
                    {
                        case EffectType.Scale:
                            IsScaleEnabled = item.IsVisible;
                            break;

                        case EffectType.AnchorPoint:
                            IsAnchorPointEnabled = item.IsVisible;
                            break;

                        case EffectType.Position:
                            IsPositionEnabled = item.IsVisible;
                            break;

                        case EffectType.Rotation:
                            IsRotationEnabled = item.IsVisible;
                            break;

                        default:
                            break;
                    }
                }
                else if (string.Equals("IsKeyFrameEnable", e.PropertyName))
                {
                    // Effect Properly One by One
                    switch (item.EffectType)
                    {
                        case EffectType.Scale:
                            IsScaleKeyframeEnabled = item.IsKeyFrameEnable;
                            break;

                        case EffectType.AnchorPoint:
                            IsAnchorPointKeyframeEnabled = item.IsKeyFrameEnable;
                            break;

                        case EffectType.Position:
                            IsPositionKeyframeEnabled = item.IsKeyFrameEnable;
                            break;

                        case EffectType.Rotation:
                            IsRotationKeyframeEnabled = item.IsKeyFrameEnable;
                            break;

                        default:
                            break;
                    }
                }
            }
        }
        private void OnBasicPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Does nothing for non-text effects. Open defers focus, document load, select-all and the
        /// "Set text" undo start to Background priority; Close commits whatever transaction the
        /// history has open.
        /// </summary>
        internal void SetEditStatus(EditStatus status)
        {
            if (!IsTextEdit)
            {
                return;
            }

            // Goes through the property so that CurrentStatus bindings are notified.
            CurrentStatus = status;
            if (_currentStatus == EditStatus.Open)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    System.Windows.Input.FocusManager.SetFocusedElement(this.RootWindow, this.TextBox);
                    TextBox.Focus();
                    TextBox.SetDocumentContent();
                    TextBox.SelectAll();

                    this._model.UndoHistory.Start("Set text", EditingViewSolution.OnTimelineChanged);
                }));
            }
            else  if (_currentStatus == EditStatus.Close)
            {
                _model.UndoHistory.Commit();
            }
        }
        /// <summary>
        /// Selects first, so UpdateEffectProperty has synced the property panel before text editing
        /// opens.
        /// </summary>
        public void OnDoubleClick()
        {
            if (!IsSelected)
            {
                IsSelected = true;
            }

            if (IsTextEdit)
            {
                SetEditStatus(EditStatus.Open);
            }
        }
        /// <summary>
        /// Selection needs the play head inside the item's time range and the item to be
        /// selectable; the parent performs the actual selection.
        /// </summary>
        private void TrySelectItem(object parameter)
        {
            PreviewViewModel parent = FindParent<PreviewViewModel>();
            if( parent != null  )
            {
                long nPlayPosition  = parent.CurrentPlayPosition;

                //selectable
                if(nPlayPosition >= StartTime  && nPlayPosition < EndTime  && this.IsSelectable)
                {
                    parent.RefreshSelectedItem( this );
                }
            }
        }
        private bool IsCompositeMember
        {
            get
            {
                if (_model.FindParent<CompositeItem>() != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Grouped only when both a group type and a non-empty group id are present.
        /// </summary>
        private bool IsGrouped
        {
            get
            {
                return _model.GroupType != ItemGroupType.NONE && _model.GroupID != Guid.Empty;
            }
        }
        private void ParentVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, AspectRatioPropertyName))
            {
                UpdateNativeScale();
            }
        }
        /// <summary>
        /// For video, pixel dimensions are swapped when the orientation is 90 or 270: Math.Abs(-90)
        /// % 180 and 270 % 180 both give 90, so 1920x1080 turned 90 yields 0.5625. Other assets
        /// rotated 90 or 270 return the inverse aspect ratio early, leaving _cropOverscan as it
        /// was.
        /// </summary>
        private double CalculateNativeRatio()
        {
            double nativeRation = 1;

            IMediaAsset mediaAsset = this._model.AssetID.MediaAsset;
            if (mediaAsset.Type == SelleVan.Assets.Interface.AssetType.VIDEO)
            {
                int nWidth = mediaAsset.Resolution.Width;
                int nHeight = mediaAsset.Resolution.Height;
                if (Math.Abs(mediaAsset.Orientation) % 180 == 90)
                {
                    // Roll back rotation
                    nativeRation = (double)nHeight / nWidth;
                }
                else
                {
                    nativeRation = (double)nWidth / nHeight;
                }
            }
            else
            {
                if (DoubleUtilities.AreClose(mediaAsset.Rotation, 90) ||
                    DoubleUtilities.AreClose(mediaAsset.Rotation, 270))
                {
                    return 1 / mediaAsset.AspectRatio.DoubleValue;
                }

                // Reset on each evaluation so a value from an earlier asset or project setting
                // does not carry over.
                _cropOverscan = false;
                // Overscan is cropped only when the asset has overscan, its ratio matches the
                // project's, and the project itself has none; the nominal ratio is then used
                // instead of the real display ratio.
                if (VMDHelper.HasOverScan(mediaAsset.Resolution, mediaAsset.AspectRatio))
                {
                    double nativeAR = mediaAsset.AspectRatio.DoubleValue;
                    if (FindParent<PreviewViewModel>() != null)
                    {
                        double projectAR = EditingViewSolution.Current.Setting.AspectRatio.DoubleValue;
                        if (DoubleUtilities.AreClose(nativeAR, projectAR)
                            && !VMDHelper.HasOverScan(EditingViewSolution.Current.Setting.Resolution, EditingViewSolution.Current.Setting.AspectRatio))
                        {
                            _cropOverscan = true;
                        }
                    }
                }

                if (_cropOverscan)
                {
                    nativeRation = mediaAsset.AspectRatio.DoubleValue;
                }
                else
                {
                    nativeRation = VMDHelper.GetRealDisplayAspectRatio(mediaAsset.Resolution, mediaAsset.AspectRatio);
                }
            }
            return nativeRation;
        }

        /// <summary>
        /// Maps the format's ratio enum to a number, e.g. ASPECT_4_3 gives 1.333. ASPECT_CURRENT
        /// uses the format's own dimensions, and any other value falls back to the video's width
        /// over height.
        /// </summary>
        private double GetAspectRatioValue(VideoFile video)
        {
            double aspectRatio = 1;
            switch (video.VideoFormat.AspectRatio)
            {
                case SelleVan.Common.AspectRatio.ASPECT_4_3:
                    aspectRatio = 4.0 / 3.0;
                    break;

                case SelleVan.Common.AspectRatio.ASPECT_16_9:
                    aspectRatio = 16.0 / 9.0;
                    break;

                case SelleVan.Common.AspectRatio.ASPECT_2_1:
                    aspectRatio = 2.0;
                    break;

                case SelleVan.Common.AspectRatio.ASPECT_CURRENT:
                    aspectRatio = (double)video.VideoFormat.Width / video.VideoFormat.Height;
                    break;

                default:
                    aspectRatio = (double)video.Width / video.Height;
                    break;
            }
            return aspectRatio;
        }
        /// <summary>
        /// Only photo and video assets are scaled. A narrower asset shrinks horizontally: native
        /// 0.5625 in a 1.7778 preview gives horizontal 0.3164. A wider one shrinks vertically:
        /// native 2.0 gives vertical 0.8889.
        /// </summary>
        private void UpdateNativeScale()
        {
            if (_model != null)
            {
                var mediaFile = _model.AssetID;
                if (mediaFile != null)
                {
                    if (mediaFile.Type == SelleVan.Assets.Interface.AssetType.PHOTO || mediaFile.Type == SelleVan.Assets.Interface.AssetType.VIDEO)
                    {
                        double nativeAspectRatio = CalculateNativeRatio();
                        double currentAspectRatio = FindParent<PreviewViewModel>().RatioValue;
                        // Exact comparison: ratios that differ only by rounding take one of the
                        // scaling branches below, with a factor very close to 1.
                        if (Object.Equals(nativeAspectRatio, currentAspectRatio))
                        {
                            SetNativeHorizontalScale(1);
                            SetNativeVerticalScale(1);
                        }
                        else if (nativeAspectRatio < currentAspectRatio)
                        {
                            SetNativeHorizontalScale(nativeAspectRatio / currentAspectRatio);
                            SetNativeVerticalScale(1);
                        }
                        else
                        {
                            SetNativeVerticalScale(currentAspectRatio / nativeAspectRatio);
                            SetNativeHorizontalScale(1);
                        }
                    }
                }
            }
        }
        private void SetNativeHorizontalScale(double value)
        {
            this.NativeScaleHorizontal = value;
        }

        private void SetNativeVerticalScale(double value)
        {
            this.NativeScaleVertical = value;
        }
        /// <summary>
        /// Relative move in normalized units; zero is skipped, and the result is clamped by
        /// SetPositionX.
        /// </summary>
        public void MoveX(double xOffset)
        {
            if (xOffset != 0)
            {
                this.SetPositionX(this.PositionValueX + xOffset);
            }
            
        }

        public void MoveY(double yOffset)
        {
            if (yOffset != 0)
            {
                this.SetPositionY(this.PositionValueY + yOffset);
            }
        }
        /// <summary>
        /// Refused while the text box is empty. The value is clamped to the scale range, and for
        /// text effects a scale that would bring FontSize times scale below 8 is refused: font 20
        /// at 0.35 gives 7 and is rejected, at 0.4 it gives 8 and is accepted.
        /// </summary>
        public void SetScaleX(double xScale)
        {
            if (IsTextEdit && this.TextBox != null)
            {
                if (string.IsNullOrEmpty(this.TextBox.ToString()))
                {
                    return;
                }
            }
            double tmpScale = Math.Min(Math.Max(ModelScaleX.Min, xScale), ModelScaleX.Max);
            if (ScaleHorizontal != tmpScale)
            {
                if (this.Model.NeeGuid == EffectGuids.TextEffect)
                {
                    // Tests the requested scale, not the clamped one, with 1e-5 tolerance so
                    // exactly 8 passes.
                    if (this._model.NeEffectCom.AsTextEffect().Params.FontSize * xScale < 8 - 1e-5)
                    {
                        return;
                    }
                }

                ScaleHorizontal = tmpScale;
                this.IsPropertyChanged = true;
            }
        }
        public void SetScaleY(double yScale)
        {
            
            if (IsTextEdit && this.TextBox != null)
            {
                if (string.IsNullOrEmpty(this.TextBox.ToString()))
                {
                    return;
                }
            }
            double tmpScale = Math.Min(Math.Max(ModelScaleY.Min, yScale), ModelScaleY.Max);
            if (ScaleVertical != tmpScale)
            {
                if (this.Model.NeeGuid == EffectGuids.TextEffect)
                {
                    if (this._model.NeEffectCom.AsTextEffect().Params.FontSize * yScale < 8 - 1e-5)
                    {
                        return ;
                    }
                }
                ScaleVertical = tmpScale;
                this.IsPropertyChanged = true;
            }
        }

        /// <summary>
        /// The clamped value is truncated toward zero when cast to int.
        /// </summary>
        public void SetFlipX(double xFlip)
        {
            int tmpX = (int)Math.Min(Math.Max(ModelFlipX.Min, xFlip), ModelFlipX.Max);
            if (FlipHorizontal != tmpX)
            {
                FlipHorizontal = tmpX;
                IsPropertyChanged = true;
            }
        }

        public void SetFlipY(int yFlip)
        {
            int tmpY = Math.Min(Math.Max(ModelFlipY.Min, yFlip), ModelFlipY.Max);
            if (FlipVertical != tmpY)
            {
                FlipVertical = tmpY;
                IsPropertyChanged = true;
            }
        }

        /// <summary>
        /// Clamps to the anchor point's range; unlike position and scale, it does not mark the item
        /// changed.
        /// </summary>
        public void SetAnchorPointX(double xCenter)
        {
            double tmpCenter = Math.Min(Math.Max(ModelAnchorPoint.MinX, xCenter), ModelAnchorPoint.MaxX);
            if (AnchorPointValueX != tmpCenter)
            {
                AnchorPointValueX = tmpCenter;
            }
        }

        public void SetAnchorPointY(double yCenter)
        {
            double tmpCenter = Math.Min(Math.Max(ModelAnchorPoint.MinY, yCenter), ModelAnchorPoint.MaxY);
            if (AnchorPointValueY != tmpCenter)
            {
                AnchorPointValueY = tmpCenter;
            }
        }

        /// <summary>
        /// Clamped to MinX..MaxX; when the clamped value equals the current one nothing is written,
        /// so no change event fires and IsPropertyChanged stays as it was.
        /// </summary>
        public void SetPositionX(double x)
        {
            double tmpX = Math.Min(Math.Max(ModelPosition.MinX, x), ModelPosition.MaxX);
            if (PositionValueX != tmpX)
            {
                PositionValueX = tmpX;
                IsPropertyChanged = true;
            }
        }

        public void SetPositionY(double y)
        {
            double tmpY = Math.Min(Math.Max(ModelPosition.MinY, y), ModelPosition.MaxY);
            if (PositionValueY != tmpY)
            {
                PositionValueY = tmpY;
                IsPropertyChanged = true;
            }
        }

        /// <summary>
        /// Clamped to the rotation property's range before comparison, so requests beyond it stop
        /// at the limit.
        /// </summary>
        public void SetRoation(double dAngle)
        {
            double tmpAngle = dAngle;
            tmpAngle = Math.Min(Math.Max(ModelRotation.Min, tmpAngle), ModelRotation.Max);
            if (RotationValue != tmpAngle)
            {
                RotationValue = tmpAngle;
                IsPropertyChanged = true;
            }
        }

        /// <summary>
        /// Adds the carried fraction, rounds to whole degrees and keeps the remainder. Two calls of
        /// 0.4 give 0 and then 1 with -0.2 carried. Math.Round rounds halves to even, so 0.5 alone
        /// gives 0.
        /// </summary>
        public void AddRotateAngle(double dAngle)
        {
            dAngle += _rotationDelta;
            int iAngle = Convert.ToInt32(Math.Round(dAngle));
            _rotationDelta = dAngle - iAngle;

            if (iAngle != 0)
            {
                double tmpAngle = RotationValue + iAngle;
                tmpAngle = Math.Min(Math.Max(ModelRotation.Min, tmpAngle), ModelRotation.Max);

                if (RotationValue != tmpAngle)
                {
                    RotationValue = tmpAngle;
                    IsPropertyChanged = true;
                }
                // Any non-zero whole step marks the item changed, even when clamping leaves the
                // angle where it was.
                IsPropertyChanged = true;
            }
        }
        /// <summary>
        /// Sends pixel coordinates, truncated by the long cast (0.5 at width 1920 gives 960), with
        /// the model and track; only the horizontal scale is passed.
        /// </summary>
        public void UpdateEffectProperty()
        {
            if (!this.IsTextEdit)
            {
                return;
            }

            if (this.IsSelected)
            {
                EditingViewSolution.EditViewModel.TextPropertyViewModel.UpdateProperty((long)(PositionValueX * ResolutionWidth), (long)(PositionValueY * ResolutionHeight), RotationValue, _model, _modelTrack, ScaleHorizontal);
            }
        }

        /// <summary>
        /// Same values as UpdateEffectProperty but without model and track; the FX property change
        /// handlers call it after each edit.
        /// </summary>
        public void UpdateTextBasicProperty()
        {
            if (!this.IsTextEdit)
            {
                return;
            }

            if (this.IsSelected)
            {
                EditingViewSolution.EditViewModel.TextPropertyViewModel.UpdateBasicProperty((long)(PositionValueX * ResolutionWidth), (long)(PositionValueY * ResolutionHeight), RotationValue, ScaleHorizontal);
            }
        }
        /// <summary>
        /// Keeps the first text box it sees. The handlers added here are removed in
        /// OnTextBoxUnLoaded, and focus is deferred until after the load event finishes.
        /// </summary>
        private void OnTextBoxLoaded(object sender)
        {
            
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                if (this.TextBox == null)
                {
                    this.TextBox = fe as DTTextEdit.DTTextBox;
                }
                
                this.TextBox.SizeChanged += Image_SizeChanged;
                this.TextBox.LostFocus += new RoutedEventHandler(this.text_LostFocus);
                this.TextBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.text_LostFocus);
                TextBox.RegisterTextUpdate(Document_Update);

                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (this.TextBox != null)
                    {
                        this.TextBox.Focus();
                    }
                }));
                
                if(EffectGuids.IsText(_model.NeeGuid))
                {
                    // A newly added text effect that is already selected opens for editing at
                    // once; clearing IsNewAdded makes that happen only on the first load.
                    if(this.IsSelected && _model.IsNewAdded == true)
                    {
                        this._model.IsNewAdded = false;
                        this.TextBox.SelectAll();
                        this.SetEditStatus(EditStatus.Open);
                    }
                    NEEPro.ITextEffect neTextEffectItem = _model.NeEffectCom.AsTextEffect();
                    if (neTextEffectItem != null)
                    {
                        this.TextBox.NeTextEffect = neTextEffectItem;
                    }
                }
            }
        }

        private void OnTextBoxUnLoaded(object sender)
        {
            if (this.TextBox != null)
            {
                this.TextBox.LostFocus -= new RoutedEventHandler(this.text_LostFocus);
                this.TextBox.SizeChanged -= Image_SizeChanged;
                this.TextBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(this.text_LostFocus);
                TextBox.UnRegisterTextUpdate(Document_Update);
            }
        }

        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Each document edit copies the box's text into the shared TextPropertyViewModel, whose
        /// Value change comes back through fpvm_PropertyChanged into TextValue when that view model
        /// notifies the preview.
        /// </summary>
        public void Document_Update(object sender, DTTextEdit.DocumentUpdateEventArgs e)
        {
            EditingViewSolution.EditViewModel.TextPropertyViewModel.Value = this.TextBox.ToString();
        }
        private void ModelRotation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Builds bindable names from the FX property's change: "Value" becomes
            // "RotationValue".
            OnBasicPropertyChanged("Rotation" + e.PropertyName);
            UpdateTextBasicProperty();
        }

        private void ModelPosition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "ValueX" from the position property becomes "PositionValueX", matching the bindable
            // property.
            OnBasicPropertyChanged("Position" + e.PropertyName);
            UpdateTextBasicProperty();
        }

        private void ModelAnchorPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnBasicPropertyChanged("AnchorPoint" + e.PropertyName);
        }

        /// <summary>
        /// Scale changes affect the effect scope, so the size and box notifications are raised as
        /// well as the two scale names.
        /// </summary>
        private void ModelScale_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnBasicPropertyChanged("ScaleHorizontal");
            OnBasicPropertyChanged("ScaleVertical");
            // Bouding box related properties should be notified manually, since it may not be changed during times of scale alternation, even it should.
            OnPropertyChanged("EffectWidth");
            OnPropertyChanged("EffectHeight");
            OnPropertyChanged("ItemWidth");
            OnPropertyChanged("ItemHeight");
            OnPropertyChanged("BoundingBoxX");
            OnPropertyChanged("BoundingBoxY");
            UpdateTextBasicProperty();
        }

        #region Command
        /// <summary>
        /// A new command wraps OnLoaded on each read; the view's Loaded and Unloaded commands have
        /// to be paired for the handlers to balance.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnLoaded);
            }
        }

        public ICommand UnLoadedCommand
        {
            get { return new DelegateCommand<object>(OnUnLoaded); }
        }

        public ICommand IDoubleClickCommand
        {
            get
            {
                return new DoubleClickCommand(this);
            }
        }

        public ICommand ISelectCommand
        {
            get
            {
                return new DelegateCommand<object>(TrySelectItem);
            }
        }

        public ICommand ITextBoxLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTextBoxLoaded);
            }
        }

        public ICommand ITextBoxUnloadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTextBoxUnLoaded);
            }
        }
        #endregion Command  

        /// <summary>
        /// Undoes the constructor's subscriptions; those made in OnLoaded are removed by OnUnLoaded
        /// instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FindParent<PreviewViewModel>().PropertyChanged -= ParentVM_PropertyChanged;
                if (ModelScaleX != null)
                {
                    ModelScaleX.PropertyChanged -= ModelScale_PropertyChanged;
                }

                if (ModelScaleY != null)
                {
                    ModelScaleY.PropertyChanged -= ModelScale_PropertyChanged;
                }

                if (ModelAnchorPoint != null)
                {
                    ModelAnchorPoint.PropertyChanged -= ModelAnchorPoint_PropertyChanged;
                }
                if (ModelPosition != null)
                {
                    ModelPosition.PropertyChanged -= ModelPosition_PropertyChanged;
                }
                if (ModelRotation != null)
                {
                    ModelRotation.PropertyChanged -= ModelRotation_PropertyChanged;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The shared view model drops the effect while _model is still set; afterwards _model is
        /// null and the text and clone paths return early.
        /// </summary>
        public void RemoveEffect()
        {
            this.TextPropertyViewModel.RemoveEffect(this._model);
            ((_modelTrack as MotionTrackingTrack)).RevomeHiddenEffects(this._model);
            _model = null;
        }

        /// <summary>
        /// Non-text effects always read Close and ignore writes.
        /// </summary>
        public EditStatus CurrentStatus
        {
            get
            {
                if (!IsTextEdit)
                {
                    return EditStatus.Close;
                }

                return this._currentStatus;
            }
            set
            {
                if (!IsTextEdit)
                {
                    return;
                }
                this._currentStatus = value;
                OnPropertyChanged("CurrentStatus");
            }
        }

        private DependencyObject RootWindow
        {
            get
            {
                if (this._rootWindow == null || !this._rootWindow.IsAlive)
                    return null;
                return this._rootWindow.Target as DependencyObject;
            }

            set
            {
                this._rootWindow = new WeakReference(value);
            }
        }
        private DTTextEdit.DTTextBox TextBox
        {
            get
            {
                if (this._textBox == null || !this._textBox.IsAlive)
                    return null;
                return this._textBox.Target as DTTextEdit.DTTextBox;
            }

            set
            {
                this._textBox = new WeakReference(value);
            }
        }

        /// <summary>
        /// Reads the model's z-index; the setter and ZIndexChanged only ask bindings to re-read it.
        /// </summary>
        public int EffectZIndex
        {
            get { return _model.ZIndex; }
            set { this.OnPropertyChanged("EffectZIndex"); }
        }

        public void ZIndexChanged()
        {
            this.OnPropertyChanged("EffectZIndex");
        }
        /// <summary>
        /// The move runs inside a "Move Top" undo transaction, after which the parent tells every
        /// preview item to refresh its z-index.
        /// </summary>
        public void MoveEffectTop()
        {
            PreviewViewModel parent = FindParent<PreviewViewModel>();
            if(parent != null)
            {
                EffectItem item = parent.GetTopEditableEffect();
                History.Start("Move Top", EditingViewSolution.OnTimelineChanged);
                ((_modelTrack as EffectTrack)).MoveEffectUpper(_model, item);
                History.Commit();

                parent.NotifyPreviewItemsZIndexChanged();
            }
        }

        public void MoveEffectBottom()
        {
            PreviewViewModel parent = FindParent<PreviewViewModel>();
            if (parent != null)
            {
                EffectItem item = parent.GetBottomEditableEffect();
                History.Start("Move Bottom", EditingViewSolution.OnTimelineChanged);
                ((_modelTrack as EffectTrack)).MoveEffectBelow(_model, item);
                History.Commit();

                parent.NotifyPreviewItemsZIndexChanged();
            }
        }

        /// <summary>
        /// Reorders without an undo transaction and without notifying the preview items, unlike
        /// MoveEffectTop and MoveEffectBottom.
        /// </summary>
        public void CopyBelow(ItemPreviewViewModel belowThis)
        {
            var parent = FindParent<PreviewViewModel>();
            if(parent != null)
            {
                EffectItem below = belowThis.Model;
                (_modelTrack as EffectTrack).MoveEffectBelow(_model, below);
            }
        }

        public bool IsClipArt()
        {
            return this._model.NeeGuid == EffectGuids.ClipArt;
        }

        public bool IsTextEffect()
        {
            return this._model.NeeGuid == EffectGuids.TextEffect;
        }
        /// <summary>
        /// Records the path so that CloneOne can clone the clip art, then raises the size and box
        /// notifications so the overlay is re-measured.
        /// </summary>
        public void UpdateClipArtUrl(string uri)
        {
            var clipArt = this._model.NeEffectCom.AsClipArt();
            if(clipArt != null)
            {
                clipArt.SetImagePath(uri);
                this._clipartUrl = uri;
                clipArt.GetEffectScope();
                this.OnPropertyChanged("ItemWidth");
                this.OnPropertyChanged("ItemHeight");
                this.OnPropertyChanged("BoundingBoxX");
                this.OnPropertyChanged("BoundingBoxY");
                this.OnPropertyChanged("ScaleVertical");
            }
        }

        /// <summary>
        /// A non-empty clip-art path makes the track add new clip art with it; otherwise the shared
        /// view model clones the text effect, or null comes back once _model is gone.
        /// </summary>
        public EffectItem CloneOne()
        {
            if(_clipartUrl.Length > 0)
            {
                return (this._modelTrack as MotionTrackingTrack).AddClipArt(this._clipartUrl);
            }
            return (this._model == null)? null : this.TextPropertyViewModel.CloneOne(this._model);
        }
        
        /// <summary>
        /// A prefix is stripped up to the first dot when the dot is not at index 0, so
        /// "Layer.ScaleX" matches "ScaleX" while "A.B.Rotate" leaves "B.Rotate" and matches
        /// nothing. Finding either scale or either flip entry enables that whole pair.
        /// </summary>
        private void InitializeModelProperty()
        {
            for (int i = 0; i < this._model.EffectProperty.Properties.Count; ++i)
            {
                var item = this._model.EffectProperty.Properties[i];
                if (item != null)
                {
                    string name = item.Name;
                    if(name.IndexOf(".") > 0)
                    {
                        int orignalIndex = name.IndexOf(".") + 1;
                        name = name.Substring(orignalIndex);
                    }
                    if (name == "Rotate")
                    {
                        this.ModelRotation = item as FXPropertyDouble;
                        this.IsRotationEnabled = true;
                    }
                    else if (name == "ScaleX")
                    {
                        this.ModelScaleX = item as FXPropertyDouble;
                        this.IsScaleEnabled = true;
                    }
                    else if (name == "ScaleY")
                    {
                        this.ModelScaleY = item as FXPropertyDouble;
                        this.IsScaleEnabled = true;
                    }
                    else if (name == "Position")
                    {
                        this.ModelPosition = item as FXPropertyPosition;
                        this.IsPositionEnabled = true;
                    }
                    else if (name == "FlipX")
                    {
                        this.ModelFlipX = item as FXPropertyLong;
                        this.IsFlipEnabled = true;
                    }
                    else if (name == "FlipY")
                    {
                        this.ModelFlipY = item as FXPropertyLong;
                        this.IsFlipEnabled = true;
                    }
                }
            }
            // Text and clip-art values are read once here. Later changes reach TextValue only
            // through the property view model, and ClipArtUrl changes only through UpdateClipArtUrl.
            if (EffectGuids.IsText(this._model.NeeGuid))
            {
                NEEPro.ITextEffect neTextEffectItem = this._model.NeEffectCom.AsTextEffect();
                if (neTextEffectItem != null)
                {
                    this._text = neTextEffectItem.GetText();
                }
            }
            if ( EffectGuids.IsClipArt(this._model.NeeGuid) )
            {
                NEEPro.IClipArt neTextEffectItem = this._model.NeEffectCom.AsClipArt();
                if (neTextEffectItem != null)
                {
                    this._clipartUrl = neTextEffectItem.GetImagePath();
                }
            }
        }

        #region DoubleClick Command Class
        /// <summary>
        /// Double-click command that hands Execute straight to OnDoubleClick on its view model.
        /// </summary>
        private class DoubleClickCommand : ViewModelCommandBase<ItemPreviewViewModel>
        {
            public DoubleClickCommand(ItemPreviewViewModel viewModel)
                : base(viewModel)
            {
            }

            public override void Execute(object parameter)
            {
                viewModel.OnDoubleClick();
            }
        }
        #endregion DoubleClick Command Class
    }
}
