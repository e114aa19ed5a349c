/*
 * Abstract base for objects that supply thumbnail frames of a source item: a first frame, a last
 * frame and a strip of serial frames. Subclasses implement the three load methods and call
 * NotifyFrameRetrieved whenever a frame property changes, which raises FrameRetrieved through the
 * WeakEvent holder that stores subscribers.
 */
using System;
using System.Collections.ObjectModel;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan;

namespace SelleVan.Editing;

internal abstract class FrameProvider
{
	private SourceItem _sourceItem;

	private WeakEvent<FrameRetrievedEventHandler> _event = new WeakEvent<FrameRetrievedEventHandler>();

	public SourceItem SourceItem => _sourceItem;

	public abstract FrameSource FirstFrame { get; set; }

	public abstract FrameSource LastFrame { get; set; }

	public abstract ObservableCollection<FrameSource> SerialFrames { get; set; }

	public event FrameRetrievedEventHandler FrameRetrieved
	{
		add
		{
			_event.Add(value);
		}
		remove
		{
			_event.Remove(value);
		}
	}

	protected FrameProvider(SourceItem item)
	{
		// A null item is rejected here, so subclasses can read SourceItem without checking it.
		if (item == null)
		{
			throw new ArgumentNullException("item");
		}
		_sourceItem = item;
	}

	private void RaiseCanExecuteEvent(FrameRetrievedEventArgs args)
	{
		_event.Raise(this, args);
	}

	protected void NotifyFrameRetrieved(FrameType type)
	{
		RaiseCanExecuteEvent(new FrameRetrievedEventArgs(type));
	}

	public abstract void LoadFirstFrame(int width, int height);

	public abstract void LoadLastFrame(int width, int height);

	public abstract void LoadSerialFrames(int width, int height, long start, long span, int count);
}
