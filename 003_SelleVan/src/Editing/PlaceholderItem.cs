using System;
using System.Collections.ObjectModel;
using System.Text;
using MotionTracker.MTResources;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing.Interface;
using SelleVan.Editing.Internal;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
	public class PlaceholderItem : MediaItem, IVideoTrackItem, IStretchableItem
	{
		/// <summary>
		/// The initial value of AssetIndex until an internal caller assigns one.
		/// </summary>
		public const int InvalidAssetIndex = 0x7FFFABAB;

		/// <summary>
		/// Copied by the clone constructor and otherwise changed only through the internal
		/// AssetIndex setter.
		/// </summary>
		private int _assetIndex = InvalidAssetIndex;

		private FrameProvider _frameProvider;

		private VisualItem _proxyItem;

		private string _defaultFullName;

		public PlaceholderItem(AssetId assetID, long startTime, long duration, double frameRate)
			: base(assetID, startTime, duration, frameRate)
		{
			var mediaAsset = MediaAsset;
			// For assets with the Video flag, the native length is converted from the video stream
			// duration into a frame count at this item's frame rate.
			if ((AssetType & AssetType.Video) != 0 && mediaAsset != null)
			{
				NativeMediaDuration = RefTime.DurationToFrameCount(mediaAsset.VideoStreamDuration, frameRate);
			}			
			LoadBasicEffects();			
		}

		public PlaceholderItem(VisualItem proxyItem, long startTime, long duration, double frameRate)
			: base(null, startTime, duration, frameRate)
		{
			// proxyItem must not be null, because the next line dereferences it. The setter
			// subscribes to the proxy's changes before this item becomes its parent.
			ProxyItem = proxyItem;
			ProxyItem.Parent = this;
			LoadBasicEffects();
		}

		internal PlaceholderItem(DataNode parent, double frameRate)
		{
			Parent = parent;
			_frameRate = frameRate;
		}

		protected PlaceholderItem(PlaceholderItem pipItem)
			: base(pipItem)
		{
			_assetIndex = pipItem.AssetIndex;
			_defaultFullName = pipItem.DefaultFullName;
			if (pipItem.ProxyItem != null)
			{
				// The copy gets its own clone of the proxy rather than sharing it. If the clone is
				// not a VisualItem, the copy ends up with no proxy.
				ProxyItem = pipItem.ProxyItem.Clone() as VisualItem;
			}
		}

		public override object Clone()
		{
			return new PlaceholderItem(this);
		}

		public override string Name
		{
			get
			{
				return Strings.GetString("EditingUI.TimelinePlaceHolderText");
			}
		}

		public string DefaultFullName
		{
			get
			{
				return _defaultFullName;
			}
			set
			{
				_defaultFullName = value;
			}
		}

		public override AssetType AssetType
		{
			get 
			{
				// An asset id takes precedence; a proxy alone reports Placeholder, and an item
				// with neither reports None.
				if (AssetID != null)
				{
					return AssetID.Type;
				}
				else if (ProxyItem != null)
				{
					return AssetType.Placeholder;
				}
				else
				{
					return AssetType.None;
				}   
			}
		}

		public override ItemType ItemType
		{
			get { return ItemType.PlaceholderItem; }
		}

		public override long Duration
		{
			get
			{
				// Same rule as the image clip: use the zoomed total length when zoomed, subtract
				// both offsets, and floor the result at 1 frame.
				if (IsZoomed)
					return Math.Max(1, TotalFrameDuration - LeftOffset - RightOffset);
				else
					return Math.Max(1, NativeMediaDuration - LeftOffset - RightOffset);
			}
			set
			{
				throw new InvalidOperationException("Setting the offset to change the duration of Placeholder Item");
			}
		}
		
		internal override AssetType SupportedEffectType
		{
			get
			{
				return AssetType.VideoEffect;
			}
		}

		private FrameProvider FrameProvider
		{
			get
			{
				// Returns null whenever a proxy is set. Otherwise it builds the provider on first
				// use, choosing the video provider only when AssetType equals Video exactly.
				if (_proxyItem == null && _frameProvider == null)
				{
					if (AssetType == AssetType.Video)
					{
						_frameProvider = new VideoFrameProvider(this);
					}
					else
					{
						_frameProvider = new PictureFrameProvider(this);
					}

					_frameProvider.FrameRetrieved += OnFrameRetrieved;
				}
				return _frameProvider;
			}
		}

		public int AssetIndex
		{
			get { return _assetIndex; }
			internal set { _assetIndex = value; }
		}

		public VisualItem ProxyItem
		{
			get
			{
				return _proxyItem;
			}

			set
			{
				if (_proxyItem != null)
				{
					// Detaching from the previous proxy stops its FirstFrame changes from reaching
					// this item.
					_proxyItem.PropertyChanged -= PlaceholderItem_PropertyChanged;
				}

				_proxyItem = value;

				if (_proxyItem != null)
				{
					_proxyItem.PropertyChanged += PlaceholderItem_PropertyChanged;
				}

				NotifyPropertyChanged("FirstFrame");

				// Clearing the provider means the next access without a proxy rebuilds one for the
				// current asset type.
				_frameProvider = null;
			}
		}

		public FrameSource FirstFrame
		{
			get 
			{
				// A proxy that is not an IVideoTrackItem falls through; since FrameProvider is
				// null while a proxy is set, the asset thumbnail or null is returned.
				if (_proxyItem != null && _proxyItem is IVideoTrackItem)
				{
					return (_proxyItem as IVideoTrackItem).FirstFrame;
				}

				// A provider that has not loaded a first frame yet falls back to the asset
				// thumbnail.
				if (FrameProvider != null && FrameProvider.FirstFrame != null)
					return FrameProvider.FirstFrame;

				if (AssetID != null && AssetID.MediaAsset != null)
					return AssetID.MediaAsset.ThumbnailSource;

				return null;
			}
		}

		public FrameSource LastFrame
		{
			get 
			{
				if (_proxyItem != null && _proxyItem is IVideoTrackItem)
				{
					return (_proxyItem as IVideoTrackItem).LastFrame;
				}

				if (FrameProvider != null)
					return FrameProvider.LastFrame;

				return null;
			}
		}

		public ObservableCollection<FrameSource> SerialFrames
		{
			get 
			{
				if (_proxyItem != null && _proxyItem is IVideoTrackItem)
				{
					return (_proxyItem as IVideoTrackItem).SerialFrames;
				}

				if (FrameProvider != null)
					return FrameProvider.SerialFrames;

				return null;
			}
		}

		public void LoadFirstFrame(int width, int height)
		{
			if (_proxyItem != null && _proxyItem is IVideoTrackItem)
			{
				(_proxyItem as IVideoTrackItem).LoadFirstFrame(width, height);
			}
			else if (FrameProvider != null)
			{
				FrameProvider.LoadFirstFrame(width, height);
			}
		}

		public void LoadLastFrame(int width, int height)
		{
			if (_proxyItem != null && _proxyItem is IVideoTrackItem)
			{
				(_proxyItem as IVideoTrackItem).LoadLastFrame(width, height);
			}
			else if (FrameProvider != null)
			{
				FrameProvider.LoadLastFrame(width, height);
			}
		}

		public void LoadSerialFrames(int width, int height, long start, long span, int count)
		{
			if (_proxyItem != null && _proxyItem is IVideoTrackItem)
			{
				(_proxyItem as IVideoTrackItem).LoadSerialFrames(width, height, start, span, count);
			}
			else if (FrameProvider != null)
			{
				FrameProvider.LoadSerialFrames(width, height, start, span, count);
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
                    // Everything below runs only for a new value.
                    if (!(_zoomRatio == value && EditingSolution.CurrentStatus == EditingStatus.IsInLoading))
                	{
						// This flag stays true for the whole update and is cleared at the end.
						_isZoomRatioChanging = true;

                		// The old and new ratios are recorded for undo before any state changes.
                		ObjectUndoUnit.SetProperty(this, "ZoomRatio", _zoomRatio, value);

                		foreach (var effectItem in this.BasicEffects)
							effectItem.ZoomRatio = value;
						foreach (var effectItem in this.CustomEffects)
							effectItem.ZoomRatio = value;

                		var oldZoomRatio = _zoomRatio;

						_zoomRatio = value;

						// Rescales the full length from the native length; for example, native 100
						// frames at ratio 2.0 gives 200.
						this.TotalFrameDuration = (long)((NativeMediaDuration) * _zoomRatio);

                		// During undo or redo, offsets and clip markers are left as they are and
                		// only the ratio and length change.
                		if (UndoHistory != null && !UndoHistory.IsInUndoRedo)
                		{
                			// Offsets are recomputed from the unzoomed offsets and rounded up; for
                			// example, a 1x left offset of 5 at ratio 2.0 gives 10. Each offset is
                			// assigned only when it differs from the current one.
                			long newLeftOffset = (long)(Math.Ceiling(_leftOffset1X*_zoomRatio));
                			if (this._leftOffset != newLeftOffset)
                				this.LeftOffset = newLeftOffset;
                			long newRightOffset = (long)(Math.Ceiling(_rightOffset1X*_zoomRatio));
                			if (this._rightOffset != newRightOffset)
                				this.RightOffset = newRightOffset;

                			// Markers are scaled by the ratio of new to old; going from 1.0 to 2.0
                			// scales them by 2.
                			this.ZoomClipMarkers(value/oldZoomRatio);							
                		}

						// Notifications are raised only after every dependent value has been
						// updated, so listeners read consistent duration and offsets.
						NotifyPropertyChanged("ZoomRatio");
						NotifyPropertyChanged("Duration");
						this.NotifyDurationChanged(DurationChangedAction.Zoom);

						_isZoomRatioChanging = false;
                    }
				}
			}
		}

		private void OnFrameRetrieved(object sender, FrameRetrievedEventArgs e)
		{
			switch (e.FrameType)
			{
				case FrameType.FirstFrame:
					NotifyPropertyChanged("FirstFrame");
					break;
				case FrameType.LastFrame:
					NotifyPropertyChanged("LastFrame");
					break;
				case FrameType.SerialFrames:
					NotifyPropertyChanged("SerialFrames");
					break;
				default:
					break;
			}
		}

		private void PlaceholderItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only FirstFrame changes on the proxy are forwarded as this item's own change.
			if (e.PropertyName == "FirstFrame")
			{
				NotifyPropertyChanged("FirstFrame");
			}
		}
		
		public void NotifyFirstFrame()
		{
			NotifyPropertyChanged("FirstFrame");
		}

		public event EventHandler<ZoomRatioChangedEventArgs> ZoomRatioChanged;

		public event EventHandler<ZoomRatioChangedEventArgs> ZoomRatioPreviewChanged;

		/// <summary>
		/// Exposes the ratio read-only through the stretch interface; setting it stays internal.
		/// </summary>
		double IStretchableItem.ZoomRatio
		{
			get { return ZoomRatio; }
		}

		protected override bool CanAddCustomEffect(EffectItem effectItem)
		{
			// Speed-change and stabilize effects are refused except in MovieWizard and
			// BuiltInTheme groups.
			if ((EffectGuids.IsFastSlowMotion(effectItem.NeeGuid) && (GroupType != ItemGroupType.MovieWizard && GroupType != ItemGroupType.BuiltInTheme))
				|| (EffectGuids.IsStablizeVideo(effectItem.NeeGuid) && (GroupType != ItemGroupType.MovieWizard && GroupType != ItemGroupType.BuiltInTheme)) )
			{
				return false;
			}

			return base.CanAddCustomEffect(effectItem);
		}

		protected override void OnEffectItemCollectionChanged(EffectItem newItem, EffectItem oldItem, EffectItemCollectionChangedType type)
		{
			switch (type)
			{
				case EffectItemCollectionChangedType.Add:
					// ZoomRatioHelper is given the change handler and UpdateZoomRatio so that
					// speed effects keep this item's zoom ratio current. The base handling runs
					// afterwards for every change type.
					ZoomRatioHelper.AddSpeedEffect(newItem, ZoomRatio, OnSpeedEffectPropertyChanged, UpdateZoomRatio);
					break;
				case EffectItemCollectionChangedType.Remove:
					ZoomRatioHelper.RemoveSpeedEffect(oldItem, OnSpeedEffectPropertyChanged, UpdateZoomRatio);
					break;
				case EffectItemCollectionChangedType.Replace:
					ZoomRatioHelper.ReplaceSpeedEffect(newItem, oldItem, ZoomRatio, OnSpeedEffectPropertyChanged, UpdateZoomRatio);
					break;
				default:
					break;
			}

			base.OnEffectItemCollectionChanged(newItem, oldItem, type);
		}

		protected override void UpdateFrameRate(double newFrameRate)
		{
			base.UpdateFrameRate(newFrameRate);

			if (ProxyItem != null && ProxyItem is CompositeItem)
			{
				// Nested items of a composite proxy are moved to the new frame rate as well.
				foreach (VisualItem item in (ProxyItem as CompositeItem).NestedItems)
				{
					item.FrameRate = newFrameRate;
				}
			}
		}

		private void OnSpeedEffectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Changes that arrive during undo or redo are ignored, since the undo unit restores
			// ZoomRatio itself.
			if (UndoHistory != null && !UndoHistory.IsInUndoRedo)
			{
				bool isZoomRatioChanged = false;
				double oldZoomRatio = 1.0;
				ZoomRatioChangedType zoomRatioChangedType = ZoomRatioChangedType.Modify;
				PropertySet property = sender as PropertySet;
				if (property != null && property.Properties != null)
				{
					// The first property of the set is read as the speed. Its reciprocal becomes
					// the ratio, so a speed of 0.5 gives 2.0; a speed close to 0 leaves the ratio
					// unchanged.
					FXPropertyDouble speedProperty = property.Properties[0] as FXPropertyDouble;
					if (speedProperty != null && !DoubleUtilities.AreClose(speedProperty.Value, 0.0))
					{
						oldZoomRatio = 1.0 / speedProperty.Value;
						isZoomRatioChanged = true;
					}
				}
				else if (e.PropertyName == "IsVisible")
				{
					EffectItem item = sender as EffectItem;
					if (item != null && e.PropertyName == "IsVisible")
					{
						// Showing the effect subscribes to its property changes and applies its
						// speed as a ratio. Hiding it unsubscribes and passes 1.0, the initial
						// value of that variable.
						if (item.IsVisible)
						{
							oldZoomRatio = 1.0 / ZoomRatioHelper.GetEffectSpeedValue(item);
							item.EffectProperty.PropertyChanged += this.OnSpeedEffectPropertyChanged;
							zoomRatioChangedType = ZoomRatioChangedType.Add;
						}
						else
						{
							item.EffectProperty.PropertyChanged -= this.OnSpeedEffectPropertyChanged;
							zoomRatioChangedType = ZoomRatioChangedType.RemoveNormally;
						}
						isZoomRatioChanged = true;
					}
				}
				if (isZoomRatioChanged)
				{
					this.UpdateZoomRatio(zoomRatioChangedType, oldZoomRatio);
				}
			}
		}

		private void NotifyZoomRatioChanged(ZoomRatioChangedEventArgs args)
		{
			var handler = ZoomRatioChanged;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		private void NotifyZoomRatioPreviewChanged(ZoomRatioChangedEventArgs args)
		{
			var handler = ZoomRatioPreviewChanged;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		private void UpdateZoomRatio(ZoomRatioChangedType type, double newZoomRatio)
		{
			// A ratio already close to the current one returns without raising any event.
			if (DoubleUtilities.AreClose(newZoomRatio, ZoomRatio))
			{
				return;
			}

			var videoTrack = FindParent<VideoTrack>();
			if (videoTrack != null)
			{
				// The video track and its audio track are held in update mode around the whole
				// change and released at the end.
				videoTrack.BeginUpdate();
				videoTrack.AudioTrack.BeginUpdate();
			}
			
			var oldZoomRatio = ZoomRatio; 
			var oldDuration = Duration;
			// The preview event carries the old ratio and duration before anything changes. The
			// changed event after the assignment adds the resulting duration.
			NotifyZoomRatioPreviewChanged(new ZoomRatioChangedEventArgs()
			        	                  	{
			        	                  		Type = type,
			        	                  		OldZoomRatio = oldZoomRatio,
			        	                  		NewZoomRatio = newZoomRatio,
			        	                  		OldDuration = oldDuration,
			        	                  	});

			ZoomRatio = newZoomRatio;
			NotifyZoomRatioChanged(new ZoomRatioChangedEventArgs()
			        	               {
			        	               	Type = type,
			        	               	OldZoomRatio = oldZoomRatio,
			        	               	NewZoomRatio = newZoomRatio,
			        	               	OldDuration = oldDuration,
			        	               	NewDuration = Duration,
			        	               });

			if (videoTrack != null)
			{
				videoTrack.EndUpdate();
				videoTrack.AudioTrack.EndUpdate();
			}
		}
	}
}
