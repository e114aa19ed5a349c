/*
 * Frame provider that shows one fixed image for a source item instead of decoded frames. The image
 * comes from either a standard or a widescreen URI, chosen by the current edit's aspect ratio and
 * resolution, and serves as the first frame, the last frame and every entry of the serial frame
 * strip. Frames are rebuilt only when the requested span changes, and each property change is
 * announced through the base class's frame-retrieved event.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan;

namespace SelleVan.Editing;

internal class FixedFrameProvider : FrameProvider
{
	private FrameSource _firstFrame;

	private long _frameSpan;

	/// <summary>
	/// Layout the current frame was loaded for; comparing it with the newly chosen layout decides
	/// whether the image must be reloaded.
	/// </summary>
	private ScreenViewType _screenViewType;

	private Uri _normalFrame;

	private Uri _widescreenFrame;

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
				// The last frame aliases the first, so listeners are told about both.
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

	internal FixedFrameProvider(SourceItem item, Uri normalFrame, Uri widescreenFrame)
		: base(item)
	{
		if (normalFrame == null)
		{
			throw new ArgumentNullException("normalFrame");
		}
		if (widescreenFrame == null)
		{
			throw new ArgumentNullException("widescreenFrame");
		}
		_normalFrame = normalFrame;
		_widescreenFrame = widescreenFrame;
	}

	public override void LoadFirstFrame(int width, int height)
	{
		FirstFrame = LoadDefaultFrame();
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
		// The result depends only on the span, so a repeated call with the same span does nothing;
		// the other arguments are validated but do not change the frames.
		if (_frameSpan != span)
		{
			_frameSpan = span;
			LoadFirstFrame(width, height);
			CreateSerialFramesFromFirstFrame();
		}
	}

	private void CreateSerialFramesFromFirstFrame()
	{
		if (_frameSpan > 0)
		{
			SerialFrames = new ObservableCollection<FrameSource>();
			// Ceiling division gives one entry per span: a duration of 25 with a span of 10 yields
			// (25 + 9) / 10 = 3 copies of the first frame.
			for (int framesLeft = (int)((RefTime.FrameCountToDuration(base.SourceItem.Duration, base.SourceItem.FrameRate) + _frameSpan - 1) / _frameSpan); framesLeft > 0; framesLeft--)
			{
				SerialFrames.Add(FirstFrame);
			}
		}
	}

	private FrameSource LoadDefaultFrame()
	{
		ScreenViewType screenViewType = _screenViewType;
		Uri uri = _normalFrame;
		_screenViewType = ScreenViewType.Standard;
		// Portrait 9x16 output keeps the standard image but records its own layout, widescreen
		// switches to the widescreen image, and anything else stays standard.
		if (EditingSolution.GetEditingItem(EditingSolution.CurrentEditId).Setting.AspectRatio.Is9x16 && EditingSolution.GetEditingItem(EditingSolution.CurrentEditId).Setting.Resolution.IsPortraitVideo)
		{
			uri = _normalFrame;
			_screenViewType = ScreenViewType.Scale9x16;
		}
		else if (EditingSolution.GetEditingItem(EditingSolution.CurrentEditId).Setting.AspectRatio.IsWildScreen)
		{
			uri = _widescreenFrame;
			_screenViewType = ScreenViewType.Widescreen;
		}
		// A new image is built only when none exists or the layout changed; any of the caught
		// exceptions during loading yields null instead of propagating.
		if (FirstFrame == null || screenViewType != _screenViewType)
		{
			try
			{
				return new FrameSource(uri);
			}
			catch (ArgumentException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			catch (FileNotFoundException)
			{
			}
			catch (DirectoryNotFoundException)
			{
			}
			return null;
		}
		return _firstFrame;
	}
}
