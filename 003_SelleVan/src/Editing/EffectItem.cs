/*
 * Represents one effect placed on a timeline track and keeps it in step with a native effect
 * object, its property set and a set of keyframes. Assigning NeEffectCom captures the native
 * property set. EffectProperty then wraps that set lazily, so NeEffectCom must be assigned before
 * effect properties can be read or edited. Change events from EffectProperty and KeyFrameSet come
 * back to handlers here, which forward them to the current timeline. Offset, frame-rate and zoom
 * setters rescale the item's frame counts and, under set conditions, rebuild the keyframes. Most
 * setters record an undo entry through ObjectUndoUnit before changing state.
 */
namespace SelleVan.Editing
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Collections.Generic;
    using System.Linq;

    using SelleVan.Assets.Interface;
    using SelleVan.AssetsManager;
    using SelleVan.AssetsManager.Frame;
    using SelleVan.Common;
    using SelleVan.Editing.Interface;
    using SelleVan.Editing.Serialization;
    using SelleVan.Movie.Interface;
    using SelleVan.Utilities.UndoRedo;

    using NEEPro;
    using MFEditing;
    using System.Drawing;

    /// <summary>
    /// A timeline effect item: frame-based timing comes from VisualItem, and this class adds native
    /// effect binding, keyframing and custom saved presets.
    /// </summary>
    public class EffectItem : VisualItem, ICustomizableItem
    {
        /// <summary>
        /// Defaults to true; the setter mirrors this onto the native effect's Visible flag.
        /// </summary>
        private bool _isVisible = true;
        private bool _isKeyFrameEnable;
        private bool _isPropertyExpanded;
        private bool _isModified;
        private bool _isApplyToAll;
        private int _priority;
        private InterpolateMethod _interpolateMethod;
        private EffectType _effectType = EffectType.Custom;
        private KeyFrameSet _keyFrameSet;
        private PropertySet _effectProperty;        
        private ITimelineEffect _neEffectCom;        
        private IPropertySet _nePropertySet;                
        private ITimelineEffectTrack _neEffectTrack;
        /// <summary>
        /// Guid.Empty means not yet resolved; NeeGuid fills it from EffectAsset on first read.
        /// </summary>
        private Guid _neeGuid = Guid.Empty;
        private string _customName;
        private bool _isEditableInPreview;
        /// <summary>
        /// Both tracker positions use -1.0 to mean unset; RemoveSelf checks the start value with
        /// &gt;= 0 to choose between these positions and the item's own span.
        /// </summary>
        private double _startTrackerKeyFramePos = -1.0;
        private double _endTrackerKeyFramePos = - 1.0;
        private bool _isNewAdded;
        private bool _isEffectPropertyChanged;
        private FXPropertyText _fxPropertyText;

        /// <summary>
        /// A non-empty DraggingCustomName on the asset makes the new item a custom preset at once;
        /// LoadMyProperties later clears that asset field.
        /// </summary>
        public EffectItem(AssetId assetID, Guid neeGuid, long startTime, long duration, double frameRate)
            : base(assetID, startTime, duration, frameRate)
        {
            _neeGuid = neeGuid;

            if(!String.IsNullOrEmpty(assetID.EffectAsset.DraggingCustomName))
            {
                _customName = assetID.EffectAsset.DraggingCustomName;
            }
        }

        /// <summary>
        /// Sets only the parent and the frame rate, so every other field keeps its declared
        /// default.
        /// </summary>
        internal EffectItem(DataNode parent, double frameRate)
        {
            Parent = parent;
            _frameRate = frameRate;
        }

        /// <summary>
        /// Construct a new instance of <see cref="EffectItem"/>.
        /// </summary>
        protected EffectItem(EffectItem effectItem)
            : base(effectItem)
        {
            _effectType = effectItem.EffectType;
            _priority = effectItem.Priority;
            _isApplyToAll = effectItem.IsApplyToAll;
            _isPropertyExpanded = effectItem.IsPropertyExpanded;
            _customName =  effectItem.CustomName;
            _isVisible = effectItem.IsVisible;
            _thumbnailSource = effectItem.ThumbnailSource;   
            _startTrackerKeyFramePos = effectItem.StartTrackerKeyFramePos;
            _endTrackerKeyFramePos = effectItem.EndTrackerKeyFramePos;
            // Goes through the public setter, so enabling is refused when Duration <= 1, and
            // enabling adds the end sticky keyframe to the lazily created KeyFrameSet.
            IsKeyFrameEnable = effectItem.IsKeyFrameEnable;            
            // copy begin sticky keyframe
            if (null != effectItem.KeyFrameSet
                && null != effectItem.KeyFrameSet.BeginStickyKeyFrame
                && null != KeyFrameSet.BeginStickyKeyFrame)
            {
                // The begin sticky keyframe always exists, because the KeyFrameSet getter creates
                // it, so its contents are copied here rather than a new keyframe being added.
                KeyFrameSet.BeginStickyKeyFrame.CopyFrom(effectItem.KeyFrameSet.BeginStickyKeyFrame);
            }
            
            // Clears the property set and detaches the change handler. _nePropertySet is not
            // copied, so the clone's EffectProperty stays null until NeEffectCom is assigned.
            EffectProperty = null;
            // Keyframes are copied only if enabling succeeded above; with Duration <= 1 the clone
            // keeps only the begin keyframe.
            if (this.IsKeyFrameEnable)
            {
                this.KeyFrameSet.CopyFromKeyFrames(effectItem.KeyFrameSet.KeyFrames);
            }
        }

        /// <summary>
        /// Resolved lazily and cached: once a non-empty value is stored, later reads return it
        /// without consulting EffectAsset again.
        /// </summary>
        public Guid NeeGuid
        {
            get
            {
                if (_neeGuid == Guid.Empty && EffectAsset != null)
                {
                    _neeGuid = EffectAsset.NeeGuid;
                }
                return _neeGuid;
            }
            internal set
            {
                _neeGuid = value;
            }
        }

        public FXPropertyText PropertyText
        {
            get
            {
                return _fxPropertyText;
            }
            // When the value is not null, NeEffectCom must already be assigned, because it is
            // dereferenced to get the native text effect.
            set
            {
                _fxPropertyText = value;

                if(_fxPropertyText != null)
                {
                    _fxPropertyText.UndoHistory = this.UndoHistory;
                    _fxPropertyText.NeTextEffect = this.NeEffectCom.AsTextEffect();
                }
            }
        }

        /// <summary>
        /// A custom name always wins. Otherwise the base name is used, falling back to the asset's
        /// name when the base name is empty.
        /// </summary>
        public override string Name
        {
            get
            {
                if (IsCustom)
                {
                    return CustomName;
                }
                else
                {
                    if (String.IsNullOrEmpty(base.Name) && EffectAsset != null)
                    {
                        return EffectAsset.Name;
                    }
                    return base.Name;
                }
            }

            set
            {
                // Writes only the base name, so an item that has a custom name keeps showing that
                // custom name.
                base.Name = value;
            }
        }

        public string CustomName
        {
            get
            {
                return _customName;
            }
            set
            {
                // String.Compare treats two nulls as equal, so clearing an already-null name
                // records no undo entry. "Name" is raised because Name is derived from this field.
                if (String.Compare(_customName, value) != 0)
                {
                    ObjectUndoUnit.SetProperty(this, "CustomName", _customName, value);
                    _customName = value;
                    this.NotifyPropertyChanged("Name");
                }                
            }
        }

        public override ItemType ItemType
        {
            get { return ItemType.EffectItem; }
        }

        public bool IsCustom
        {
            // Any non-empty custom name, including one set by SaveMyProperties, marks the item as
            // a custom preset.
            get
            {
                if (String.IsNullOrEmpty(_customName))
                    return false;
                else
                    return true;
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            // Order: the undo entry is recorded, then the field, then the native flag, then the
            // notification. An exception is logged and swallowed, so a failure on the native side
            // skips the notification after the field has already changed.
            set
            {
                try
                {
                    if (_isVisible != value)
                    {
                        ObjectUndoUnit.SetProperty(this, "IsVisible", _isVisible, value);

                        _isVisible = value;
                        //This is the only way to hide effect item
                        if (_neEffectCom != null)
                        {
                            _neEffectCom.Visible = value;
                        }
                        NotifyPropertyChanged("IsVisible");
                    }
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }
            }
        }

        /// <summary>
        /// Raises the notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsEffectPropertyChanged
        {
            get
            {
                return _isEffectPropertyChanged;
            }
            set
            {
                _isEffectPropertyChanged = value;
                NotifyPropertyChanged("IsEffectPropertyChanged");
            }
        }

        public int ZIndex
        {
            get
            {
                // Read from the native track, so NeEffectTrack must be assigned before ZIndex is
                // read.
                return _neEffectTrack.Index;
            }
            set
            {
                NotifyPropertyChanged("ZIndex");
            }
        }

        public double StartTrackerKeyFramePos
        {
            get
            {
                return _startTrackerKeyFramePos;
            }
        }

        public double EndTrackerKeyFramePos 
        {
            get
            {
                return _endTrackerKeyFramePos;
            }
        }

        /// <summary>
        /// Only acts when the parent track is an EffectTrack. Without stored tracker positions it
        /// removes the item's own frames inclusively. For example, StartTime 100 and Duration 50
        /// remove frames 100 through 149.
        /// </summary>
        public void RemoveSelf()
        {
            var track = FindParent<Track>();
            if (track != null && track is EffectTrack)
            {
                if (this._startTrackerKeyFramePos >= 0)
                {
                    (track as EffectTrack).RemoveTrakcerData(_startTrackerKeyFramePos, _endTrackerKeyFramePos);
                }
                else
                {
                    (track as EffectTrack).RemoveTrakcerData(StartTime, StartTime + Duration - 1);
                }
            }
        }

        /// <summary>
        /// Stores the positions that RemoveSelf uses later; a start position below zero sends
        /// RemoveSelf back to the item's span.
        /// </summary>
        public void SetTrackerDataPos(double startPos, double endPos)
        {
            _startTrackerKeyFramePos = startPos;
            _endTrackerKeyFramePos = endPos;
        }

        #region ICollectable Members

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        internal int Priority
        {
            get { return _priority; }
            set
            {
                _priority = value;
            }
        }

        /// <summary>
        /// Enabling on an item of one frame or less is ignored silently, matching
        /// IsKeyFrameSupport.
        /// </summary>
        public bool IsKeyFrameEnable
        {
            get
            {
                return IsKeyFrameEnableInternal;
            }
            set
            {
                if (value == true && Duration <= 1)
                {
                    return;
                }
                if (_isKeyFrameEnable != value)
                {
                    if (!value)
                    {
                        // When keyframing is turned off, the current static property values are
                        // moved into the begin keyframe before the other keyframes are dropped, so
                        // the effect keeps its current look.
                        KeyFrameSet.BeginStickyKeyFrame.PropertySet.CopyFrom(EffectProperty);
                        KeyFrameSet.RemoveAllKeyFrameExceptBegin();
                    }
                    else
                    {
                        // When keyframing is turned on, a second sticky keyframe is added at the
                        // end, so there is always a keyframe at each end of the item.
                        KeyFrameSet.AddStickyKeyFrame(KeyFrameSet.EndPosition);
                    }
                    IsKeyFrameEnableInternal = value;
                }
            }
        }

        /// <summary>
        /// Flips only the flag, with no keyframe rebuilding. The undo entry is recorded under this
        /// property's name, and because there is no equality guard, every assignment records one.
        /// </summary>
        public bool IsKeyFrameEnableInternal
        {
            get
            {
                return _isKeyFrameEnable;
            }
            set
            {
                ObjectUndoUnit.SetProperty(this, "IsKeyFrameEnableInternal", _isKeyFrameEnable, value);

                _isKeyFrameEnable = value;
                // Raises "IsKeyFrameEnable", since the public property simply reads this flag.
                NotifyPropertyChanged("IsKeyFrameEnable");
            }
        }

        public bool IsKeyFrameSupport
        {
            get
            {
                // Matches the guard in the IsKeyFrameEnable setter. Past this check,
                // EffectProperty must not be null.
                if (Duration <= 1)
                {
                    return false;
                }
                return EffectProperty.IsKeyFrameSupport;
            }
        }

        /// <summary>
        /// Returns null when there is no current job or its movie is not a Timeline; callers such
        /// as UpdateEffectPropery stop in that case.
        /// </summary>
        internal Timeline CurrentTimeline
        {
            get
            {
                var movieJob = EditingSolution.Manager.CurrentItem;
                if (movieJob == null)
                    return null;
                return movieJob.Movie as Timeline;
            }
        }

        public bool IsCurrentTrackVisiable
        {
            get
            {
                var movieJob = EditingSolution.Manager.CurrentItem;
                if (movieJob == null)
                    return false;
                var timeline = movieJob.Movie as Timeline;
                if (timeline == null)
                    return false;
                // Reports the visibility of the timeline's selected effect track, not of the track
                // that holds this item.
                return timeline.SelectEffectTrack.IsItemsVisible;
            }
        }

        public bool IsKeyFrameLimited
        {
            get
            {
                return false;
            }
        }

        public bool IsApplyToAll
        {
            get
            {
                return _isApplyToAll;
            }
            set
            {
                if (_isApplyToAll != value)
                {
                    ObjectUndoUnit.SetProperty(this, "IsApplyToAll", _isApplyToAll, value);

                    _isApplyToAll = value;
                    NotifyPropertyChanged("IsApplyToAll");
                }
            }
        }



        /// <summary>
        /// Created on first access with a sticky keyframe at its start. The undo history is
        /// captured only once, at creation, and this item observes the set's changes.
        /// </summary>
        public KeyFrameSet KeyFrameSet
        {
            get
            {
                if (_keyFrameSet == null)
                {
                    _keyFrameSet = new KeyFrameSet(this);
                    _keyFrameSet.AddStickyKeyFrame(_keyFrameSet.StartPosition);
                    _keyFrameSet.UndoHistory = UndoHistory;
                    // observe the change of KeyFrameSet
                    _keyFrameSet.PropertyChanged += new PropertyChangedEventHandler(KeyFrameSet_PropertyChanged);
                }
                return _keyFrameSet;
            }
        }

        public PropertySet EffectProperty
        {
            get
            {
                // Built only once a native property set exists. Assigning through the setter also
                // attaches the change handler and raises "EffectProperty".
                if (_effectProperty == null && _nePropertySet != null)
                {
                    // Effects with the VOSImage guid use the image-specific loader; all others use
                    // the general one.
                    if (NeeGuid == AssetsManager.EffectGuids.VOSImage)
                    {
                        EffectProperty = PropertySet.LoadImageEffectPropertySet(
                            this.EffectType, 0, _nePropertySet, this);
                    }
                    else
                    {
                        EffectProperty = PropertySet.LoadPropertySet(
                            this.EffectType, 0, _nePropertySet, this);
                    }

                    EffectProperty.UndoHistory = UndoHistory;
                }
                return _effectProperty;
            }
            set
            {
                if (_effectProperty != null)
                {
                    // A new delegate instance still unsubscribes, because delegates compare equal
                    // by target and method.
                    _effectProperty.PropertyChanged -= new PropertyChangedEventHandler(EffectProperty_PropertyChanged);
                }
                _effectProperty = value;

                if (_effectProperty != null)
                {
                    _effectProperty.PropertyChanged += new PropertyChangedEventHandler(EffectProperty_PropertyChanged);
                }
                NotifyPropertyChanged("EffectProperty");
            }
        }
        
        public bool IsBasicEffect
        {
            get
            {
                return !(this.EffectType == EffectType.Custom); 
            }
        }

        public bool IsModified
        {
            get
            {
                // Keyframing alone counts as a modification. EffectProperty must not be null when
                // this is read.
                return _isModified || EffectProperty.IsModified || IsKeyFrameEnable;
            }
            internal set
            {
                _isModified = value;
            }
        }

        public EffectType EffectType
        {
            get
            {
                return _effectType;
            }
            internal set
            {
                _effectType = value;
            }
        }

        /// <summary>
        /// 指示该特效在预览窗口中是否可编辑。
        /// 如果可编辑，则 PropSetViewer 中隐藏 Tracker 相关的属性。
        /// </summary>
        public bool IsEditableInPreview
        {
            get
            {
                return _isEditableInPreview;
            }
            set { _isEditableInPreview = value;
        }
    }

        public bool IsNewAdded
        {
            get
            {
                return _isNewAdded;
            }
            set
            {
                _isNewAdded = value;
            }
        }

        public InterpolateMethod InterpolateMethod
        {
            get
            {
                // Lazily caches the property set's method as the item-wide default.
                if (_interpolateMethod == InterpolateMethod.None)
                {
                    _interpolateMethod = EffectProperty.InterpolateMethod;
                }
                InterpolateMethod result = InterpolateMethod.None;
                // Exactly one selected keyframe overrides the item-wide default. For example, one
                // selected key using Linear returns Linear. With two or more selected keys, the
                // loop resets the result to None and the cached default is returned.
                foreach (var key in KeyFrameSet.KeyFrames)
                {
                    if (key.IsSelected)
                    {
                        if (result != InterpolateMethod.None)
                        {
                            result = InterpolateMethod.None;
                            break;
                        }
                        result = key.PropertySet.InterpolateMethod;
                    }
                }
                if (result != InterpolateMethod.None)
                {
                    return result;
                }
                return _interpolateMethod;
            }
            set
            {
                if (_interpolateMethod != value)
                {
                    ObjectUndoUnit.SetProperty(this, "InterpolateMethod", _interpolateMethod, value);
                    
                    _interpolateMethod = value;
                    // The new method is pushed to every keyframe, so all keys interpolate alike
                    // after this.
                    foreach (var key in KeyFrameSet.KeyFrames)
                    {
                        key.PropertySet.InterpolateMethod = _interpolateMethod;
                    }
                    NotifyPropertyChanged("InterpolateMethod");
                    UpdateEffectPropery();
                }
            }
        }

        public InterpolateMethod SupportedInterpolateMethods
        {
            get
            {
                // Audio level effects are limited to linear interpolation, whatever their property
                // set reports.
                if (EffectType == EffectType.AudioLevel)
                {
                    return InterpolateMethod.Linear;
                }
                return EffectProperty.SupportedInterpolateMethods;
            }
        }

        public bool IsKeyFramePoint
        {
            get
            {
                var timeline = CurrentTimeline;
                // Converts the playhead to an item-relative frame. For example, CurrentTime 250
                // and StartTime 200 check for a keyframe at 50.
                return timeline != null && KeyFrameSet.IsHasKeyFrame(timeline.CurrentTime - StartTime);
            }
        }

        public override long LeftOffset
        {
            get
            {
                return base.LeftOffset;
            }
            set
            {
                if (_leftOffset != value)
                {
                    long oldOffset = _leftOffset;
                    // The signed change is what gets passed to the trim. For example, moving from
                    // 10 to 25 passes +15.
                    long offsetChange = value - _leftOffset;
                    bool updateKeyFrame = false;
                    // Keyframes are trimmed only while keyframing is on and outside a zoom change,
                    // and then only inside an undo transaction or during loading or movie theme
                    // application. Otherwise the offset moves and the keyframes stay where they
                    // are.
                    if (IsKeyFrameEnable && !_isZoomRatioChanging)
                    {
                        if ((UndoHistory != null && UndoHistory.IsStarted) ||
                        (EditingSolution.CurrentStatus == EditingStatus.IsInLoading ||
                        EditingSolution.CurrentStatus == EditingStatus.IsInApplyingMovieTheme))
                        {
                            updateKeyFrame = true;
                        }
                    }

                    PropertySet lastProperty = null;

                    base.LeftOffset = value;

                    if (updateKeyFrame)
                    {
                        // Duration is checked after the base setter has applied the new offset; an
                        // item trimmed to one frame or less loses keyframing entirely.
                        if (Duration <= 1)
                        {
                            IsKeyFrameEnable = false;
                        }
                        else
                        {
                            KeyFrameSet.TrimLeftKeyFrames(offsetChange, lastProperty);
                            KeyFrameSet.MakePossibleKeyFrameEnable();                            
                        }
                        UpdateEffectPropery();
                    }


                    // The undo entry is recorded after the change, with the old offset captured
                    // before the base setter ran.
                    ObjectUndoUnit.SetProperty(this, "LeftOffset", oldOffset, value);
                    // Keeps the offset at zoom 1, rounded up. For example, offset 25 at zoom 2
                    // stores 13. This is skipped during undo/redo and zoom changes so the stored
                    // value is not recomputed from an already scaled offset.
                    if (UndoHistory != null && !UndoHistory.IsInUndoRedo && !_isZoomRatioChanging)
                    {
                        LeftOffset1X = (long)Math.Ceiling(_leftOffset / _zoomRatio);
                    }
                }
            }
        }

        public override long RightOffset
        {
            get
            {
                return base.RightOffset;
            }
            set
            {
                if (_rightOffset != value)
                {
                    long oldOffset = _rightOffset;
                    long offsetChange = value - _rightOffset;
                    bool updateKeyFrame = false;
                    // Same conditions as LeftOffset: keyframes are trimmed from the right end only
                    // inside an undo transaction or during loading or theme application.
                    if (IsKeyFrameEnable && !_isZoomRatioChanging)
                    {
                        if ((UndoHistory != null && UndoHistory.IsStarted) ||
                        (EditingSolution.CurrentStatus == EditingStatus.IsInLoading ||
                        EditingSolution.CurrentStatus == EditingStatus.IsInApplyingMovieTheme))
                        {
                            updateKeyFrame = true;
                        }
                    }

                    PropertySet lastProperty = null;

                    base.RightOffset = value;
                    
                    if (updateKeyFrame)
                    {
                        if (Duration <= 1)
                        {
                            IsKeyFrameEnable = false;
                        }
                        else
                        {
                            KeyFrameSet.TrimRightKeyFrames(offsetChange, lastProperty);
                            KeyFrameSet.MakePossibleKeyFrameEnable();                           
                        }
                        UpdateEffectPropery();
                    }

                    ObjectUndoUnit.SetProperty(this, "RightOffset", oldOffset, value);
                    // Keeps the zoom-1 right offset, rounded up, which the ZoomRatio setter
                    // multiplies back when the zoom changes.
                    if (UndoHistory != null && !UndoHistory.IsInUndoRedo && !_isZoomRatioChanging)
                    {
                        RightOffset1X = (long)Math.Ceiling(_rightOffset / _zoomRatio);
                    }

                }
            }
        }

        public override long Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                // After the base change, a motion tracking track with a fixed area gets that area
                // resynced to [StartTime, StartTime + Duration], and a time-show event is
                // published at the playhead so the views refresh.
                base.Duration = value;
                var trackBase = FindParent<Track>();
                if (trackBase is MotionTrackingTrack)
                {
                    var motionTrackingTrack = trackBase as MotionTrackingTrack;
                    if (motionTrackingTrack.IsFixedArea == true)
                    {
                        motionTrackingTrack.ChangeFixedAreaDuration(StartTime, StartTime + Duration);
                        var tempTimeLine = CurrentTimeline;
                        if (tempTimeLine != null)
                            EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(0, tempTimeLine.CurrentTime));
                    }
                }
            }
        }

        public override long StartTime
        {
            get
            {
                return base.StartTime;
            }
            set
            {                
                // Same resync as the Duration setter, so moving the item also moves a fixed
                // tracking area.
                base.StartTime = value;
                var trackBase = FindParent<Track>();
                if (trackBase is MotionTrackingTrack)
                {
                    var motionTrackingTrack = trackBase as MotionTrackingTrack;
                    if (motionTrackingTrack.IsFixedArea == true)
                    {
                        motionTrackingTrack.ChangeFixedAreaDuration(StartTime, StartTime + Duration);
                        var tempTimeLine = CurrentTimeline;
                        if (tempTimeLine != null)
                            EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(new MovieTimeShowChangedEventArgs(0, tempTimeLine.CurrentTime));
                    }
                }
            }
        }

        public bool IsPropertyExpanded
        {
            get
            {
                return _isPropertyExpanded;
            }
            set
            {
                if (_isPropertyExpanded != value)
                {
                    _isPropertyExpanded = value;
                    NotifyPropertyChanged("IsPropertyExpanded");
                }
            }
        }

        public override double FrameRate
        {
            get
            {
                return base.FrameRate;
            }
            internal set
            {
                // Nonpositive rates and rates close to the current one are ignored. Otherwise
                // every frame count is scaled by the ratio of the new rate to the old one, taken
                // before the field is overwritten.
                if (value > 0 && !_frameRate.AreMoreClose(value))
                {
                    double change = value / _frameRate;

                    _frameRate = value;
                    // The stop frame is computed from the old start and duration before StartTime
                    // changes. For example, going from 25 to 50 fps with StartTime 100 and
                    // Duration 40 gives stop 280 and start 200.
                    long stopTime = (long)Math.Round((StartTime + Duration) * change);
                    StartTime = (long)Math.Round(StartTime * change);
                    // Guarantees at least one frame after rounding.
                    if (stopTime - StartTime <= 0)
                    {
                        stopTime = StartTime + 1;
                    }
                    // Offsets are truncated while times are rounded; for example, an offset of 3
                    // at ratio 1.5 becomes 4. The assignment goes through the overriding setter,
                    // so keyframe trimming may run under its conditions.
                    long newLeftOffset = (long)(_leftOffset * change);
                    if (_leftOffset != newLeftOffset)
                    {
                        LeftOffset = newLeftOffset;
                    }
                    long newRightOffset = (long)(_rightOffset * change);
                    if (_rightOffset != newRightOffset)
                    {
                        RightOffset = newRightOffset;
                    }
                    // The total span is rebuilt from the new visible length plus both offsets, and
                    // the native duration is that total divided by the zoom.
                    TotalFrameDuration = stopTime - StartTime + LeftOffset + RightOffset;
                    NativeMediaDuration = (long)(TotalFrameDuration / ZoomRatio);
                    if (IsKeyFrameEnable)
                    {
                        // Keyframe positions are recomputed after the timing change.
                        KeyFrameSet.UpdateKeyFramesToRelatived();
                        KeyFrameSet.MakePossibleKeyFrameEnable();                        
                    }
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        public override double ZoomRatio
        {
            get
            {
                return _zoomRatio;
            }
            internal set
            {
                if (_zoomRatio != value)
                {
                    // This flag stops the LeftOffset and RightOffset setters from trimming
                    // keyframes or recomputing their zoom-1 values while the zoom is rescaling
                    // them.
                    _isZoomRatioChanging = true;
                    double oldZoomRatio = _zoomRatio;

                    ObjectUndoUnit.SetProperty(this, "ZoomRatio", oldZoomRatio, value);
                    _zoomRatio = value;

                    // The total length is scaled from the unzoomed native duration, not from the
                    // previous total, so repeated zooms do not pile up rounding.
                    TotalFrameDuration = (long)(NativeMediaDuration * _zoomRatio);

                    //we should set leftoffset and rightoffset to ensure that
                    //we can record this change for redo and undo.
                    if (UndoHistory != null && !UndoHistory.IsInUndoRedo)
                    {
                        long oldLeftOffset = LeftOffset;
                        long oldRightOffset = RightOffset;

                        // Offsets are rebuilt from their zoom-1 values, rounded up. For example, a
                        // zoom-1 offset of 13 at zoom 1.5 gives 19.5, which becomes 20.
                        long newLeftOffset = (long)Math.Ceiling(_leftOffset1X * _zoomRatio);
                        if (_leftOffset != newLeftOffset)
                        {
                            LeftOffset = newLeftOffset;
                        }
                        long newRightOffset = (long)Math.Ceiling(_rightOffset1X * _zoomRatio);
                        if (_rightOffset != newRightOffset)
                        {
                            RightOffset = newRightOffset;
                        }

                        if (IsKeyFrameEnable)
                        {
                            if (Duration <= 1)
                            {
                                IsKeyFrameEnable = false;
                            }
                            else
                            {
                                KeyFrameSet.UpdateKeyFramesToRelatived();
                                KeyFrameSet.MakePossibleKeyFrameEnable();
                            }
                            UpdateEffectPropery();
                        }

                        ObjectUndoUnit.SetProperty(this, "LeftOffset", oldLeftOffset, LeftOffset);
                        ObjectUndoUnit.SetProperty(this, "RightOffset", oldRightOffset, RightOffset);
                        // Clip markers are scaled by the ratio of new zoom to old. For example,
                        // going from 1.0 to 1.5 scales them by 1.5.
                        ZoomClipMarkers(value / oldZoomRatio);
                    }
                    ObjectUndoUnit.SetProperty(this, "ZoomRatio", oldZoomRatio, value);

                    NotifyPropertyChanged("Duration");
                    _isZoomRatioChanging = false;
                }
            }
        }

        internal bool IsZoomed
        {
            get
            {
                // In practice this is an exact comparison with 1.0, since double.Epsilon is the
                // smallest positive double.
                return Math.Abs(this.ZoomRatio - 1.0) > double.Epsilon;
            }
        }

        #region Integration with neE

        public ITimelineEffectTrack NeEffectTrack
        {
            get
            {
                return _neEffectTrack;
            }
            set
            {
                _neEffectTrack = value;
            }
        }

        public ITimelineEffect NeEffectCom
        {
            get
            {
                return _neEffectCom;
            }
            set
            {
                // The native property set is captured only for a non-null effect; assigning null
                // keeps the previously captured set.
                _neEffectCom = value;
                if (_neEffectCom != null)
                {
                    _nePropertySet = _neEffectCom.GetPropertySet();
                }
            }
        }

        public TLRect EffectScope {
            get {
                // Returns an empty rectangle when there is no native effect or it is not a video
                // effect.
                if (null != _neEffectCom) {
                    IVideoEffect videoEffect = _neEffectCom.AsVideoEffect();
                    if (null != videoEffect) {
                        return videoEffect.GetEffectScope();
                    }
                }
                return new TLRect();
            }
        }
        #endregion

        /// <summary>
        /// Maps frames 0..Duration-1 onto 0..1. With Duration 11, position 5 gives 0.5 and
        /// positions 10 and 11 both give 1. With Duration 1, position 1 gives 1 and any other
        /// position gives 0. Throws when Duration &lt;= 0.
        /// </summary>
        internal double PositionToFX(long position)
        {
            if (Duration <= 0)
            {
                throw new InvalidOperationException("Duration must > 0");
            }
            if (position == Duration)
            {
                return 1;
            }
            if (Duration == 1)
            {
                return 0;
            }
            return (double)position / (Duration - 1);
        }

        /// <summary>
        /// Inverse of PositionToFX. With Duration 11, 1 gives 10 and 0.5 gives 5 after conversion.
        /// With Duration 1, any positive value gives 1 and anything else gives 0. Throws when
        /// Duration &lt;= 0.
        /// </summary>
        internal long FXToPosition(double position)
        {
            if (Duration <= 0)
            {
                throw new InvalidOperationException("Duration must > 0");
            }
            if (Duration == 1)
            {
                return position > 0 ? 1 : 0;
            }
            if (position == 1)
            {
                return Duration - 1;
            }
            return DoubleUtilities.DoubleToInt32(position * (Duration-1));
        }        

        /// <summary>
        /// True only for a keyframe-capable item, a non-empty list, and a playhead inside the
        /// keyframe set's range. A current timeline is assumed once those first checks pass.
        /// </summary>
        internal bool CanInsertKeyframes(IList<KeyFrame> keyframes)
        {
            if (IsKeyFrameSupport && keyframes.Count > 0)
            {
                var timeline = CurrentTimeline;
                long startPosition = timeline.CurrentTime - StartTime;
                if (startPosition >= KeyFrameSet.StartPosition &&
                    startPosition <= KeyFrameSet.EndPosition)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pastes keyframes with their spacing kept relative to the first copied key, which lands
        /// at the playhead. For example, playhead offset 40 and copied positions 10, 15 and 30 give
        /// 40, 45 and 60. Keyframing is turned on first if needed.
        /// </summary>
        internal void InsertKeyframes(IList<KeyFrame> keyframes)
        {
            if (IsKeyFrameSupport && keyframes.Count > 0)
            {
                var timeline = CurrentTimeline;
                long startPosition = timeline.CurrentTime - StartTime;
                if (startPosition >= KeyFrameSet.StartPosition &&
                    startPosition <= KeyFrameSet.EndPosition)
                {
                    if (!IsKeyFrameEnable)
                    {
                        IsKeyFrameEnable = true;
                    }

                    long position = startPosition;
                    // long.MinValue marks that no first key has been seen yet. After the first
                    // key, this holds that key's position for every later offset.
                    long lastPosition = long.MinValue;
                    // Existing keys are deselected first, so only the pasted keys end up selected.
                    foreach (var key in KeyFrameSet.KeyFrames)
                    {
                        key.IsSelected = false;
                    }

                    foreach (var keyItem in keyframes)
                    {
                        if (lastPosition < 0)
                        {
                            lastPosition = keyItem.Position;
                        }
                        else
                        {
                            position = startPosition + keyItem.Position - lastPosition;
                        }
                        var keyToPaste = KeyFrameSet.GetOrCreateKeyFrame(position);
                        // GetOrCreateKeyFrame can return null, and such positions are skipped.
                        if (keyToPaste != null)
                        {
                            keyToPaste.CopyFrom(keyItem);
                            keyToPaste.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copied sets are matched to this item by both Name and NeeGuid. The first match that can
        /// be inserted returns true; a match that cannot be inserted does not stop the search.
        /// </summary>
        public bool CanPasteKeyframes(IDictionary<EffectItem, IList<KeyFrame>> copyKeyframes)
        {
            bool canInsert = false;
            foreach (var item in copyKeyframes)
            {
                if (this.Name == item.Key.Name && this.NeeGuid == item.Key.NeeGuid)
                {
                    canInsert = CanInsertKeyframes(item.Value);
                }

                if (canInsert == true)
                { 
                    return canInsert;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts only the first matching entry, in dictionary enumeration order.
        /// </summary>
        public void PasteKeyframes(IDictionary<EffectItem, IList<KeyFrame>> copyKeyframes)
        {
            foreach (var item in copyKeyframes)
            {
                if (this.Name == item.Key.Name && this.NeeGuid == item.Key.NeeGuid)
                {
                    InsertKeyframes(item.Value);
                    return;
                }
            }
        }

        public void CreateKeyFrame(long position)
        {
            // Both ends are excluded, because the sticky keyframes occupy them.
            if (position <= KeyFrameSet.StartPosition ||
                position >= KeyFrameSet.EndPosition)
            {
                return;
            }

            foreach (var key in KeyFrameSet.KeyFrames)
            {
                key.IsSelected = false;
            }
        }

        /// <summary>
        /// Only interior, enabled, non-sticky keys are removed, and only the first one at the
        /// position. Returning right away stops enumeration of the collection that was just
        /// changed.
        /// </summary>
        public void RemoveKeyFrame(long position)
        {
            if (position <= KeyFrameSet.StartPosition ||
                position >= KeyFrameSet.EndPosition)
            {
                return;
            }

            foreach (var key in KeyFrameSet.KeyFrames)
            {
                if (key.Position == position && key.IsEnable && !key.IsSticky)
                {
                    KeyFrameSet.RemoveKeyFrame(key);
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike the position overload, no range check is made here; sticky and disabled keys are
        /// still protected.
        /// </summary>
        public void RemoveKeyFrame(KeyFrame k)
        {
            if (k == null ||
                !k.IsEnable ||
                k.IsSticky)
            {
                return;
            }

            KeyFrameSet.RemoveKeyFrame(k);
        }

        public void SaveMyProperties(string effectName)
        {
            try
            {
                // Setting the custom name first records an undo entry, and it makes Name return
                // effectName from this point on.
                CustomName = effectName;
                string strDestPath = CustomEffectHelper.GetEffectPath(this.EffectAsset.Type, this.EffectAsset.NeeGuid, effectName, "");
                // The preset is registered with the asset only when its file does not exist yet,
                // so saving again under the same name overwrites the file without adding a
                // duplicate entry.
                if (!System.IO.File.Exists(strDestPath))
                {
                    this.EffectAsset.AddCustomEffect(effectName);
                }
                CustomEffectHelper.SaveProperties(strDestPath, this.EffectProperty);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public void LoadMyProperties()
        {
            try
            {
                // Cleared on the shared asset so items created from it later do not inherit this
                // preset name.
                EffectAsset.DraggingCustomName = null;
                // The path uses Name, which is the custom name when one is set. A null result
                // leaves the current properties unchanged.
                CustomProperty customProperty = CustomEffectHelper.LoadMyProperties(CustomEffectHelper.GetEffectPath(this.EffectAsset.Type, this.EffectAsset.NeeGuid, Name, ""));
                if (null != customProperty)
                {
                    this.EffectProperty.Deserialize(customProperty.EffectProperty);
                }                
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }            
        }

        public void ReSetEffectProperty()
        {
        }

        public void LoadThumbnail(string filePath, uint timelineWidth, uint timelineHeight, TLRect2 rect)
        {
            // A thumbnail is requested only when none exists or its frame is unavailable, and
            // never for an empty or negative rectangle.
            if (_thumbnailSource == null || !_thumbnailSource.IsFrameAvailable())
            {
                if(rect.width <= 0 || rect.height <= 0)
                    return;

                try
                {
                    System.Drawing.Size imageSize = new System.Drawing.Size(rect.width, rect.height);

                    // Requests the frame at the item's start, converted from a frame count to a
                    // duration at the item's frame rate. The request and output sizes both equal
                    // the rectangle size.
                    var frame = new AssetFrame(RefTime.FrameCountToDuration(StartTime, FrameRate), imageSize, imageSize);
                    frame.RetrieveCompleted += OnRetrieveCompleted;
                    frame.RetrieveFailed += OnRetrieveFailed;
                    FrameGrabber grabber = new TrackerGrabber(filePath, timelineWidth, timelineHeight, rect);
                    grabber.IsSkipBlackFrame = true;
                    // The request completes asynchronously through the handlers attached above.
                    FrameManager.Instance.RetrieveFrame(grabber, frame);
                }
                catch (Exception ex)
                {
                    NVTrace.ErrorOutput("Fail to request the thumbnail at {0} from {1}.", StartTime, filePath);
                    NVTrace.ExceptionOutput(ex);
                }    
            }
        }

        protected virtual void OnRetrieveCompleted(object sender, EventArgs e)
        {
            var frame = sender as AssetFrame;
            if (frame != null)
            {
                // Both handlers are detached so the frame holds no more references to this item.
                frame.RetrieveCompleted -= OnRetrieveCompleted;
                frame.RetrieveFailed -= OnRetrieveFailed;               
            }
            if(frame != null && frame.FrameSource != null && Application.Current != null)
            {
                // The thumbnail is assigned through the application dispatcher; with no current
                // Application, the result is dropped.
                Application.Current.Dispatcher.TryBeginInvoke(new Action(() =>
               {
                   ThumbnailSource = frame.FrameSource;
               }));
              
            }
        }

        /// <summary>
        /// Only detaches the handlers; any existing thumbnail is left as it is.
        /// </summary>
        protected virtual void OnRetrieveFailed(object sender, EventArgs e)
        {
            var frame = sender as AssetFrame;
            if (frame != null)
            {
                frame.RetrieveCompleted -= OnRetrieveCompleted;
                frame.RetrieveFailed -= OnRetrieveFailed;
            }
        }

        private void EffectProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {            
            var timeline = CurrentTimeline;
            // Audio effects are excluded here, and so is the case with no current timeline.
            if (AssetID.Type != AssetType.AudioEffect && timeline != null)
            {
                timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemProperty));
            }
        }

        private void KeyFrameSet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // first check if the property is key item selection properties
            if (e.PropertyName == "IsSelected")
            {
                NotifyPropertyChanged("InterpolateMethod");
                return;
            }
            else
            {
                var timeline = CurrentTimeline;
                // otherwise it is key item properties changed
                UpdateEffectPropery();

                if (timeline != null)
                {
                    // "KeyFrame" changes are reported as a new-keyframe change for every effect
                    // type, audio included; other changes are reported only for non-audio effects.
                    if (e.PropertyName == "KeyFrame")
                    {
                        timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemPropertyWithNewKeyframe));
                    }
                    else if (AssetID.Type != AssetType.AudioEffect)
                    {
                        // audio item has special path to notify timeline changed
                        timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemProperty));
                    }
                }
            }
            NotifyPropertyChanged("IsKeyFramePoint");
        }

        public void OnCurrentTimeChanged()
        {
            // Only keyframed effects depend on the playhead.
            if (!IsKeyFrameEnable)  return;
            UpdateEffectPropery();
        }

        internal void UpdateEffectPropery()
        {
            var timeline = CurrentTimeline;
            if (timeline == null)
            {
                return;
            }
            // Item-relative frame under the playhead.
            var position = timeline.CurrentTime - StartTime;

            // Inside a composite item, the playhead is first converted to the composite's unzoomed
            // local time. For example, CurrentTime 300, composite start 100 and zoom 2 give 100,
            // and minus StartTime 30 that is 70.
            var composite = FindParent<CompositeItem>();
            if (composite != null)
            {
                var startTime = composite.StartTime;
                position = (long)((timeline.CurrentTime - startTime) / composite.ZoomRatio) - StartTime;
            }

            // Without keyframing, the properties do not vary in time, so position 0 is used.
            if (!IsKeyFrameEnable)
            {
                position = 0;
            } 
            if (position < 0 || position > Duration)
            {
                return;
            }
        }

        #region ICloneable

        /// <summary>
        /// Goes through the copy constructor, which copies neither the native effect nor the track,
        /// so the clone has no EffectProperty until NeEffectCom is assigned.
        /// </summary>
        public override object Clone()
        {
            return new EffectItem(this);
        }

        #endregion

        /// <summary>
        /// Releases unmanaged and optionally managed resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Free managed resources
                if (_effectProperty != null)
                {
                    // Handlers are detached before disposal so disposed objects cannot call back
                    // into this item.
                    _effectProperty.PropertyChanged -= EffectProperty_PropertyChanged;
                    _effectProperty.Dispose();
                }
                if (_keyFrameSet != null)
                {
                    _keyFrameSet.PropertyChanged -= KeyFrameSet_PropertyChanged;
                    // Each keyframe's property set is disposed.
                    foreach (KeyFrame keyFrame in _keyFrameSet.KeyFrames)
                    {
                        if (keyFrame.PropertySet != null)
                            keyFrame.PropertySet.Dispose();
                    }
                }
            }

            // Call base class implementation.
            base.Dispose(disposing);
        }  



    }
}
