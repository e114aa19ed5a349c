/*
 * Frame provider for still images and placeholders, where the item's thumbnail is the initial
 * first frame, which also stands in for the last frame and fills the serial strip. For image items
 * LoadFirstFrame requests a thumbnail from the frame manager. The completion callback moves to the
 * UI thread, stores the frame and rebuilds the serial strip at the last requested span.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using SelleVan.AssetsManager.Frame;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan;

namespace SelleVan.Editing;

internal class PictureFrameProvider : FrameProvider
{
	private delegate void SetFrameDelegate(AssetFrame frame);

	private FrameSource _firstFrame;

	private long _frameSpan;

	private ObservableCollection<FrameSource> _serialFrames = new ObservableCollection<FrameSource>();

	public override FrameSource FirstFrame
	{
		get
		{
			return _firstFrame;
		}
		set
		{
			if (_firstFrame != value)
			{
				_firstFrame = value;
				NotifyFrameRetrieved(FrameType.FirstFrame);
				NotifyFrameRetrieved(FrameType.LastFrame);
			}
		}
	}

	public override FrameSource LastFrame
	{
		get
		{
			return FirstFrame;
		}
		set
		{
			FirstFrame = value;
		}
	}

	public override ObservableCollection<FrameSource> SerialFrames
	{
		get
		{
			return _serialFrames;
		}
		set
		{
			if (_serialFrames != value)
			{
				_serialFrames = value;
				NotifyFrameRetrieved(FrameType.SerialFrames);
			}
		}
	}

	public PictureFrameProvider(SourceItem item)
		: base(item)
	{
		_firstFrame = item.ThumbnailSource;
	}

	public override void LoadFirstFrame(int width, int height)
	{
		if (width <= 0)
		{
			throw new ArgumentOutOfRangeException("width");
		}
		if (height <= 0)
		{
			throw new ArgumentOutOfRangeException("height");
		}
		IMediaAsset mediaAsset = base.SourceItem.MediaAsset;
		if (mediaAsset == null || !File.Exists(mediaAsset.FullName))
		{
			return;
		}
		long position = 0L;
		// An image has a single frame at position 0, so an existing frame there is reused, except
		// for movie wizard items.
		if (FirstFrame != null && FirstFrame.Position == position && base.SourceItem.GroupType != ItemGroupType.MovieWizard)
		{
			return;
		}
		// Thumbnails target 160x120 unless the asset is smaller in both dimensions.
		System.Drawing.Size actualThumbSize = GetActualThumbSize(mediaAsset, new System.Drawing.Size(160, 120));
		if (base.SourceItem is ImageItem imageItem)
		{
			// Movie wizard images never request a new frame and keep whatever first frame they
			// already have.
			if (base.SourceItem.GroupType == ItemGroupType.MovieWizard)
			{
				return;
			}
			AssetFrame assetFrame = new AssetFrame(position, actualThumbSize, new System.Drawing.Size(imageItem.Width, imageItem.Height));
			// Both handlers are removed in whichever callback fires, so each request is handled
			// once.
			assetFrame.RetrieveCompleted += OnRetrieveCompleted;
			assetFrame.RetrieveFailed += OnRetrieveFailed;
			FrameManager.Instance.RetrieveFrame(new TrackerGrabber(mediaAsset.FullName, 1, 1, new NEEPro.TLRect2 { width = 1, height = 1 }), assetFrame);
		}
		else if (base.SourceItem is PlaceholderItem placeholderItem && placeholderItem.FirstFrame != null)
		{
			// Placeholders that already have a frame are asked to announce it instead of loading
			// one here.
			placeholderItem.NotifyFirstFrame();
		}
	}

	public override void LoadLastFrame(int width, int height)
	{
	}

	public override void LoadSerialFrames(int width, int height, long start, long span, int count)
	{
		if (width <= 0)
		{
			throw new ArgumentOutOfRangeException("width");
		}
		if (height <= 0)
		{
			throw new ArgumentOutOfRangeException("height");
		}
		if (start < 0)
		{
			throw new ArgumentOutOfRangeException("start");
		}
		if (span <= 0)
		{
			throw new ArgumentOutOfRangeException("span");
		}
		if (count <= 0)
		{
			throw new ArgumentOutOfRangeException("count");
		}
		// Only a changed span triggers work, and the serial strip is built later in SetFrame once
		// the frame arrives; if LoadFirstFrame returns early, the strip is not rebuilt for the new
		// span.
		if (_frameSpan != span)
		{
			_frameSpan = span;
			LoadFirstFrame(width, height);
		}
	}

	private void OnRetrieveCompleted(object sender, EventArgs e)
	{
		if (sender is AssetFrame assetFrame)
		{
			assetFrame.RetrieveCompleted -= OnRetrieveCompleted;
			assetFrame.RetrieveFailed -= OnRetrieveFailed;
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SetFrameDelegate(SetFrame), assetFrame);
		}
	}

	private void OnRetrieveFailed(object sender, EventArgs e)
	{
		if (sender is AssetFrame assetFrame)
		{
			assetFrame.RetrieveCompleted -= OnRetrieveCompleted;
			assetFrame.RetrieveFailed -= OnRetrieveFailed;
		}
	}

	private void SetFrame(AssetFrame frame)
	{
		// Runs on the dispatcher, and assigning FirstFrame raises the first and last notifications
		// before the strip is replaced.
		FirstFrame = frame.FrameSource;
		CreateSerialFramesFromFirstFrame();
	}

	private void CreateSerialFramesFromFirstFrame()
	{
		if (_frameSpan > 0)
		{
			SerialFrames = new ObservableCollection<FrameSource>();
			// One copy per span, rounded up: with a duration of 25 and a span of 10, (25 + 9) / 10
			// = 3 entries.
			for (int framesLeft = (int)((RefTime.FrameCountToDuration(base.SourceItem.Duration, base.SourceItem.FrameRate) + _frameSpan - 1) / _frameSpan); framesLeft > 0; framesLeft--)
			{
				SerialFrames.Add(FirstFrame);
			}
		}
	}

	private System.Drawing.Size GetActualThumbSize(IMediaAsset asset, System.Drawing.Size original)
	{
		int width = original.Width;
		int height = original.Height;
		// Both dimensions must be smaller, so a 100x80 asset gives 100x80, while a 200x80 asset
		// keeps 160x120.
		if (asset != null && asset.Resolution.Width < original.Width && asset.Resolution.Height < original.Height)
		{
			width = asset.Resolution.Width;
			height = asset.Resolution.Height;
		}
		return new System.Drawing.Size(width, height);
	}
}
