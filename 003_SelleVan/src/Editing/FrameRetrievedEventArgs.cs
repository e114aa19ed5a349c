/*
 * Event data naming which kind of frame, first, last or serial, a provider has just updated.
 */
using System;
using SelleVan;

namespace SelleVan.Editing;

internal class FrameRetrievedEventArgs : EventArgs
{
	private FrameType _frameType;

	public FrameType FrameType => _frameType;

	public FrameRetrievedEventArgs(FrameType type)
	{
		_frameType = type;
	}
}
