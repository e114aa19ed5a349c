/*
 * Represents a still-image clip on a video track. Its name, type, size, aspect ratio and
 * orientation come from the linked media asset, and it falls back to fixed values when no asset is
 * linked. Duration is derived from the native or zoomed length minus both trim offsets and cannot
 * be set directly. Frame thumbnails come from a lazily created PictureFrameProvider. When that
 * provider reports a retrieved frame, OnFrameRetrieved raises the matching FirstFrame, LastFrame
 * or SerialFrames property change so bound views refresh. Speed and stabilize custom effects are
 * refused for images.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing.Internal;
using SelleVan.Movie.Interface;
using DataModel=SelleVan.Common.DataModel;

namespace SelleVan.Editing
{
	public class ImageItem : MediaItem, IVideoTrackItem
	{
		private FrameProvider _frameProvider;

		public override string Name
		{
			get
			{
				// A null or empty stored name falls back to the asset's name.
				if (string.IsNullOrEmpty(base.Name) && MediaAsset != null)
				{
					return MediaAsset.Name;
				}
				return base.Name;
			}

			set { base.Name = value; }
		}

		public override AssetType AssetType
		{
			get { return MediaAsset != null ? MediaAsset.Type : AssetType.Image; }
		}

		public override ItemType ItemType
		{
			get { return ItemType.ImageItem; }
		}

		public override long Duration
		{
			get
			{
				long duration = 0;
				// Uses the zoomed total length when the item is zoomed. Either way the result is
				// floored at one frame; for example, native length 150 with offsets 100 and 60
				// gives -10, which returns 1.
				if (!IsZoomed)
					duration = NativeMediaDuration - LeftOffset - RightOffset;
				else
					duration = TotalFrameDuration - LeftOffset - RightOffset;

				return duration < 1 ? 1 : duration;
			}
			set
			{
				// Length is controlled only through LeftOffset and RightOffset.
				throw new InvalidOperationException("Setting the offset to change the duration of ImageItem");
			}
		}

		public int Width
		{
			get 
			{
				if (MediaAsset != null)
				{
					return MediaAsset.Resolution.Width;
				}
				// Width and Height report 1 without an asset, which keeps a nonzero size for any
				// caller that divides by them.
				return 1;
			}
		}

		public int Height
		{
			get 
			{
				if (MediaAsset != null)
				{
					return MediaAsset.Resolution.Height;
				}
				return 1;
			}
		}

		public AspectRatio AspectRatio
		{
			get
			{
				if (MediaAsset != null)
				{
					return MediaAsset.AspectRatio.ToAspectRatio();
				}
				return AspectRatio.NotSupported;
			}
		}

		public int Orientation
		{
			get { return MediaAsset.Orientation; }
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
				// Any provider that is not a PictureFrameProvider is dropped, so the next step
				// replaces it with a picture provider.
				if (_frameProvider != null && !(_frameProvider is PictureFrameProvider))
				{
					_frameProvider = null;
				}

				if (_frameProvider == null)
				{
					_frameProvider = new PictureFrameProvider(this);
					// This change is raised before the handler is attached, so a binding can
					// re-read FirstFrame from the new provider. Only later retrievals arrive
					// through OnFrameRetrieved.
					NotifyPropertyChanged("FirstFrame");
					_frameProvider.FrameRetrieved += OnFrameRetrieved;
				}
				return _frameProvider;
			}
		}

		public ImageItem(AssetId assetID, long startTime, long duration, double frameRate)
			: base(assetID, startTime, duration, frameRate)
		{
			// Requires assetID to carry a media asset. After the stream index is taken from it,
			// the basic effect set is loaded.
			StreamIndex = assetID.MediaAsset.ImageStreamIndex;
			LoadBasicEffects();
		}

		internal ImageItem(DataNode parent, double frameRate)
		{
			// Sets only the parent and frame rate. No basic effects are loaded and no stream index
			// is set here.
			Parent = parent;
			_frameRate = frameRate;
		}

		protected ImageItem(ImageItem imageItem) : base(imageItem)
        {
        }

		public override object Clone()
		{ 
			return new ImageItem(this);
		}

		public override void ResetAssetID(AssetId assetID)
		{
			IMediaAsset asset = assetID.MediaAsset;
			// When the new id has no media asset, nothing changes, including the base class's
			// asset id.
			if ( asset != null )
			{
				StreamIndex = asset.ImageStreamIndex;
				FrameProvider.FirstFrame = asset.ThumbnailSource;
				FullName = asset.FullName;
				
				base.ResetAssetID(assetID);
			}
		}

		protected override bool CanAddCustomEffect(EffectItem effectItem)
		{
			// Speed-change and stabilize effects are rejected for images. Every other effect is
			// decided by the base class.
			if (EffectGuids.IsFastSlowMotion(effectItem.NeeGuid) || EffectGuids.IsStablizeVideo(effectItem.NeeGuid))
			{
				return false;
			}
			return base.CanAddCustomEffect(effectItem);
		}

		public FrameSource FirstFrame
		{
			get
			{
				return FrameProvider.FirstFrame;
			}
		}

		public FrameSource LastFrame
		{
			get 
			{
				return FrameProvider.LastFrame;
			}
		}

		public ObservableCollection<FrameSource> SerialFrames
		{
			get 
			{
				return FrameProvider.SerialFrames;
			}
		}

		public void LoadFirstFrame(int width, int height)
		{
			FrameProvider.LoadFirstFrame(width, height);	
		}

		public void LoadLastFrame(int width, int height)
		{
			FrameProvider.LoadLastFrame(width, height);
		}

		public void LoadSerialFrames(int width, int height, long start, long span, int count)
		{
			FrameProvider.LoadSerialFrames(width, height, start, span, count);
		}

		private void OnFrameRetrieved(object sender, FrameRetrievedEventArgs e)
		{

			switch(e.FrameType)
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
	}
}
