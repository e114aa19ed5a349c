/*
 * Event data pairing a change kind with the slideshow it concerns.
 */
using System;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels;

public class SlideshowChangedEventArgs : EventArgs
{
	public ChangeKind ChangeKind { get; set; }

	/// <summary>
	/// Settable and unchecked, so this may be null.
	/// </summary>
	public ISlideshow Slideshow { get; set; }
}
