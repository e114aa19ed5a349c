using System;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// Base of every item on a track: where it starts on the timeline, how long it is, and how
    /// much of its source is trimmed away at each end. All times are frame counts at FrameRate.
    /// The visible length is the stretched source length minus both trims:
    /// Duration = TotalFrameDuration - LeftOffset - RightOffset, where TotalFrameDuration is
    /// NativeMediaDuration * ZoomRatio.
    /// </summary>
    public abstract class VisualItem : DataNode, IMovieItem, IUndoableObject, IDisposable
    {
        private readonly ItemId _itemID = ItemId.NewID();
        private AssetId _assetID;
        private string _name;
        private long _startTime;
        private long _nativeMediaDuration;
        private long _totalFrameDuration;
        private bool _isVisible = true;
        private ItemGroupType _groupType = ItemGroupType.None;
        private Guid _groupID = Guid.Empty;
        private bool _isRidBlackEdge;
        private bool _isAssetReferenced;
        private bool _isSelected;
        private WeakReference _undoHistory;
        private bool _disposed;

        protected long _leftOffset;
        protected long _rightOffset;
        protected long _leftOffset1X;
        private string _description;
        protected long _rightOffset1X;
        protected double _zoomRatio = 1.0;
        protected double _frameRate = 29.97;
        protected FrameSource _thumbnailSource;
        private readonly System.Collections.ObjectModel.ObservableCollection<Marker> _clipMarkers = new System.Collections.ObjectModel.ObservableCollection<Marker>();
        protected bool _isZoomRatioChanging;

        public event DurationChangedEventHandler DurationChanged;

        protected VisualItem()
        {
        }

        protected VisualItem(AssetId assetID, long startTime, long duration, double frameRate)
        {
            _assetID = assetID;
            _startTime = startTime;
            _frameRate = frameRate;
            _nativeMediaDuration = duration;
            _totalFrameDuration = duration;
        }

        /// <summary>
        /// Copy: same asset, times, trims, zoom and group; a new item id; no parent and no undo
        /// history.
        /// </summary>
        protected VisualItem(VisualItem item)
        {
            _assetID = item._assetID;
            _name = item._name;
            _description = item._description;
            _startTime = item._startTime;
            _nativeMediaDuration = item._nativeMediaDuration;
            _totalFrameDuration = item._totalFrameDuration;
            _leftOffset = item._leftOffset;
            _rightOffset = item._rightOffset;
            _leftOffset1X = item._leftOffset1X;
            _rightOffset1X = item._rightOffset1X;
            _zoomRatio = item._zoomRatio;
            _frameRate = item._frameRate;
            _isVisible = item._isVisible;
            _groupType = item._groupType;
            _groupID = item._groupID;
            _isRidBlackEdge = item._isRidBlackEdge;
            foreach (Marker marker in item._clipMarkers)
            {
                _clipMarkers.Add(new Marker(marker.Position, marker.MarkerType));
            }
        }

        public ItemId ItemID
        {
            get { return _itemID; }
        }

        public virtual ItemType ItemType
        {
            get { return ItemType.VisualItem; }
        }

        object IMovieItem.GetVirtualItem
        {
            get { return this; }
        }

        public AssetId AssetID
        {
            get { return _assetID; }
            protected set { _assetID = value; }
        }

        /// <summary>
        /// The item's asset as an effect, text or transition; null for media items.
        /// </summary>
        public IEffectAsset EffectAsset
        {
            get { return _assetID != null ? _assetID.EffectAsset : null; }
        }

        /// <summary>
        /// The picture the item shows in the timeline.
        /// </summary>
        public virtual FrameSource ThumbnailSource
        {
            get { return _thumbnailSource; }
            set
            {
                if (_thumbnailSource != value)
                {
                    _thumbnailSource = value;
                    NotifyPropertyChanged("ThumbnailSource");
                }
            }
        }

        /// <summary>
        /// The markers set on the clip, at positions in frames from its start.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Marker> ClipMarkers
        {
            get { return _clipMarkers; }
        }

        /// <summary>
        /// Moves the clip markers with a change of the clip's speed: positions are multiplied by
        /// the factor (the new zoom ratio over the old).
        /// </summary>
        protected void ZoomClipMarkers(double factor)
        {
            foreach (Marker marker in _clipMarkers)
            {
                marker.Position = (long)Math.Round(marker.Position * factor);
            }
        }

        /// <summary>
        /// Sets the stored state of an item read from a project file, before it is put on a
        /// track (nothing is recorded for undo). The native length follows from the stored length,
        /// trims and zoom ratio.
        /// </summary>
        internal void RestoreState(AssetId assetID, string name, long startTime, long duration, long leftOffset, long rightOffset,
            double zoomRatio, ItemGroupType groupType, Guid groupID)
        {
            _assetID = assetID;
            _name = name;
            _startTime = startTime;
            _zoomRatio = zoomRatio > 0 ? zoomRatio : 1.0;
            _leftOffset = leftOffset;
            _rightOffset = rightOffset;
            _leftOffset1X = (long)Math.Ceiling(leftOffset / _zoomRatio);
            _rightOffset1X = (long)Math.Ceiling(rightOffset / _zoomRatio);
            _totalFrameDuration = duration + leftOffset + rightOffset;
            _nativeMediaDuration = (long)Math.Round(_totalFrameDuration / _zoomRatio);
            _groupType = groupType;
            _groupID = groupID;
        }

        public virtual AssetType AssetType
        {
            get { return _assetID != null ? _assetID.Type : AssetType.None; }
        }

        internal virtual AssetType SupportedEffectType
        {
            get { return AssetType.None; }
        }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Name", _name, value);
                    _name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        public virtual long StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    ObjectUndoUnit.SetProperty(this, "StartTime", _startTime, value);
                    _startTime = value;
                    NotifyPropertyChanged("StartTime");
                    OnDurationChanged(DurationChangedAction.Move, Duration, Duration);
                }
            }
        }

        /// <summary>
        /// The visible length. Setting it keeps both trims and changes the source length under
        /// them.
        /// </summary>
        public virtual long Duration
        {
            get { return _totalFrameDuration - _leftOffset - _rightOffset; }
            set
            {
                long oldDuration = Duration;
                if (oldDuration != value)
                {
                    TotalFrameDuration = value + _leftOffset + _rightOffset;
                    NativeMediaDuration = (long)Math.Round(_totalFrameDuration / _zoomRatio);
                    NotifyPropertyChanged("Duration");
                    OnDurationChanged(DurationChangedAction.Replace, oldDuration, Duration);
                }
            }
        }

        public virtual long LeftOffset
        {
            get { return _leftOffset; }
            set
            {
                if (_leftOffset != value)
                {
                    long oldDuration = Duration;
                    ObjectUndoUnit.SetProperty(this, "LeftOffset", _leftOffset, value);
                    _leftOffset = value;
                    if (!_isZoomRatioChanging && (UndoHistory == null || !UndoHistory.IsInUndoRedo))
                    {
                        LeftOffset1X = (long)Math.Ceiling(_leftOffset / _zoomRatio);
                    }
                    NotifyPropertyChanged("LeftOffset");
                    NotifyPropertyChanged("Duration");
                    OnDurationChanged(DurationChangedAction.Cut, oldDuration, Duration);
                }
            }
        }

        public virtual long RightOffset
        {
            get { return _rightOffset; }
            set
            {
                if (_rightOffset != value)
                {
                    long oldDuration = Duration;
                    ObjectUndoUnit.SetProperty(this, "RightOffset", _rightOffset, value);
                    _rightOffset = value;
                    if (!_isZoomRatioChanging && (UndoHistory == null || !UndoHistory.IsInUndoRedo))
                    {
                        RightOffset1X = (long)Math.Ceiling(_rightOffset / _zoomRatio);
                    }
                    NotifyPropertyChanged("RightOffset");
                    NotifyPropertyChanged("Duration");
                    OnDurationChanged(DurationChangedAction.Cut, oldDuration, Duration);
                }
            }
        }

        /// <summary>
        /// The left trim at zoom ratio 1; the zoom rebuilds LeftOffset from it.
        /// </summary>
        public long LeftOffset1X
        {
            get { return _leftOffset1X; }
            set
            {
                if (_leftOffset1X != value)
                {
                    ObjectUndoUnit.SetProperty(this, "LeftOffset1X", _leftOffset1X, value);
                    _leftOffset1X = value;
                }
            }
        }

        public long RightOffset1X
        {
            get { return _rightOffset1X; }
            set
            {
                if (_rightOffset1X != value)
                {
                    ObjectUndoUnit.SetProperty(this, "RightOffset1X", _rightOffset1X, value);
                    _rightOffset1X = value;
                }
            }
        }

        /// <summary>
        /// The source's own length in frames, before zoom and trims.
        /// </summary>
        public long NativeMediaDuration
        {
            get { return _nativeMediaDuration; }
            set
            {
                if (_nativeMediaDuration != value)
                {
                    ObjectUndoUnit.SetProperty(this, "NativeMediaDuration", _nativeMediaDuration, value);
                    _nativeMediaDuration = value;
                }
            }
        }

        /// <summary>
        /// The source length after zoom, before trims.
        /// </summary>
        public long TotalFrameDuration
        {
            get { return _totalFrameDuration; }
            set
            {
                if (_totalFrameDuration != value)
                {
                    ObjectUndoUnit.SetProperty(this, "TotalFrameDuration", _totalFrameDuration, value);
                    _totalFrameDuration = value;
                }
            }
        }

        public bool IsZoomed
        {
            get { return !DoubleUtilities.AreMoreClose(_zoomRatio, 1.0); }
        }

        /// <summary>
        /// Stretch of the source (speed): 2.0 plays it over twice as many frames.
        /// </summary>
        public virtual double ZoomRatio
        {
            get { return _zoomRatio; }
            internal set
            {
                if (value > 0 && _zoomRatio != value)
                {
                    _isZoomRatioChanging = true;
                    long oldDuration = Duration;
                    ObjectUndoUnit.SetProperty(this, "ZoomRatio", _zoomRatio, value);
                    _zoomRatio = value;
                    TotalFrameDuration = (long)(_nativeMediaDuration * _zoomRatio);
                    if (UndoHistory == null || !UndoHistory.IsInUndoRedo)
                    {
                        LeftOffset = (long)Math.Ceiling(_leftOffset1X * _zoomRatio);
                        RightOffset = (long)Math.Ceiling(_rightOffset1X * _zoomRatio);
                    }
                    _isZoomRatioChanging = false;
                    NotifyPropertyChanged("ZoomRatio");
                    NotifyPropertyChanged("Duration");
                    OnDurationChanged(DurationChangedAction.Zoom, oldDuration, Duration);
                }
            }
        }

        /// <summary>
        /// Frames per second of the timeline the item sits in. A change rescales every frame count.
        /// </summary>
        public virtual double FrameRate
        {
            get { return _frameRate; }
            internal set
            {
                if (value > 0 && !DoubleUtilities.AreMoreClose(_frameRate, value))
                {
                    UpdateFrameRate(value);
                }
            }
        }

        public virtual bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    ObjectUndoUnit.SetProperty(this, "IsVisible", _isVisible, value);
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        public ItemGroupType GroupType
        {
            get { return _groupType; }
            set
            {
                if (_groupType != value)
                {
                    ObjectUndoUnit.SetProperty(this, "GroupType", _groupType, value);
                    _groupType = value;
                    NotifyPropertyChanged("GroupType");
                }
            }
        }

        public Guid GroupID
        {
            get { return _groupID; }
            set
            {
                if (_groupID != value)
                {
                    ObjectUndoUnit.SetProperty(this, "GroupID", _groupID, value);
                    _groupID = value;
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The item's description (shown as its tool tip on the timeline).
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Description", _description, value);
                    _description = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Slips the media under the item: the part shown moves by offset (earlier media for a
        /// positive offset, later for a negative one) while the item keeps its place and length;
        /// the move stops at the ends of the media.
        /// </summary>
        public void Slip(long offset)
        {
            long delta = Math.Max(-_rightOffset, Math.Min(_leftOffset, offset));
            if (delta == 0)
            {
                return;
            }
            ObjectUndoUnit.SetProperty(this, "LeftOffset", _leftOffset, _leftOffset - delta);
            ObjectUndoUnit.SetProperty(this, "RightOffset", _rightOffset, _rightOffset + delta);
            _leftOffset -= delta;
            _rightOffset += delta;
            LeftOffset1X = (long)Math.Ceiling(_leftOffset / _zoomRatio);
            RightOffset1X = (long)Math.Ceiling(_rightOffset / _zoomRatio);
            NotifyPropertyChanged("LeftOffset");
            NotifyPropertyChanged("RightOffset");
        }

        public bool IsRidBlackEdge
        {
            get { return _isRidBlackEdge; }
            set
            {
                if (_isRidBlackEdge != value)
                {
                    ObjectUndoUnit.SetProperty(this, "IsRidBlackEdge", _isRidBlackEdge, value);
                    _isRidBlackEdge = value;
                    NotifyPropertyChanged("IsRidBlackEdge");
                }
            }
        }

        /// <summary>
        /// The history of the track the item is in, or the one given to it directly.
        /// </summary>
        public virtual History UndoHistory
        {
            get
            {
                if (_undoHistory != null && _undoHistory.IsAlive)
                {
                    return _undoHistory.Target as History;
                }
                IUndoableObject parent = Parent as IUndoableObject;
                return parent != null ? parent.UndoHistory : null;
            }
            set { _undoHistory = value == null ? null : new WeakReference(value); }
        }

        /// <summary>
        /// Trims one end by offset frames. Left: the start of the source moves in by offset
        /// (a negative offset brings trimmed frames back) and, when moveStartTime, the item's start
        /// moves with it so the rest stays in place. Right: the end moves by offset (negative
        /// shortens, positive lengthens).
        /// </summary>
        public virtual void Trim(bool isLeft, long offset, bool moveStartTime = true)
        {
            if (offset == 0)
            {
                return;
            }
            if (isLeft)
            {
                LeftOffset = _leftOffset + offset;
                if (moveStartTime)
                {
                    StartTime = _startTime + offset;
                }
            }
            else
            {
                RightOffset = _rightOffset - offset;
            }
        }

        /// <summary>
        /// Counts this item as a user of its media asset while it is on a track.
        /// </summary>
        public virtual void UpdateAssetReference(bool isAdded)
        {
            IMediaAsset asset = _assetID != null ? _assetID.MediaAsset : null;
            if (asset == null || _isAssetReferenced == isAdded)
            {
                return;
            }
            _isAssetReferenced = isAdded;
            asset.ReferenceCount = Math.Max(0, asset.ReferenceCount + (isAdded ? 1 : -1));
        }

        public virtual void ResetAssetID(AssetId assetID)
        {
            bool referenced = _isAssetReferenced;
            UpdateAssetReference(false);
            ObjectUndoUnit.SetProperty(this, "AssetID", _assetID, assetID);
            _assetID = assetID;
            if (referenced)
            {
                UpdateAssetReference(true);
            }
        }

        public abstract object Clone();

        /// <summary>
        /// Rescales start, trims and length to the new frame rate, keeping at least one frame.
        /// </summary>
        protected virtual void UpdateFrameRate(double newFrameRate)
        {
            double change = newFrameRate / _frameRate;
            long oldDuration = Duration;
            long stopTime = (long)Math.Round((_startTime + oldDuration) * change);
            _frameRate = newFrameRate;
            _startTime = (long)Math.Round(_startTime * change);
            if (stopTime - _startTime <= 0)
            {
                stopTime = _startTime + 1;
            }
            _leftOffset = (long)(_leftOffset * change);
            _rightOffset = (long)(_rightOffset * change);
            _leftOffset1X = (long)(_leftOffset1X * change);
            _rightOffset1X = (long)(_rightOffset1X * change);
            _totalFrameDuration = stopTime - _startTime + _leftOffset + _rightOffset;
            _nativeMediaDuration = (long)(_totalFrameDuration / _zoomRatio);
            NotifyPropertyChanged("FrameRate");
            NotifyPropertyChanged("StartTime");
            NotifyPropertyChanged("Duration");
            OnDurationChanged(DurationChangedAction.Replace, oldDuration, Duration);
        }

        /// <summary>
        /// Tells the track the item's length changed (after a zoom or a source change).
        /// </summary>
        protected void NotifyDurationChanged(DurationChangedAction action)
        {
            NotifyPropertyChanged("Duration");
            OnDurationChanged(action, Duration, Duration);
        }

        protected void OnDurationChanged(DurationChangedAction action, long oldDuration, long newDuration)
        {
            DurationChangedEventHandler handler = DurationChanged;
            if (handler != null)
            {
                handler(this, new DurationChangedEventArgs(action, oldDuration, newDuration));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (disposing)
            {
                DurationChanged = null;
            }
        }
    }
}
