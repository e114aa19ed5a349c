/*
 * Carries the options for setting up a media player as one mutable event-args object: the target
 * window handle, the source and its type, start position and paused state, rendering and renderer
 * choices, languages, audio output and volume, and enhancement switches such as upscaling and auto
 * color. Every property is a plain get/set with no checks, so a value the sender never assigns
 * keeps its default of null, zero, false or TimeSpan.Zero.
 */
using NeMF;
using System;

namespace Elnolin.Features.Playback
{
	/// <summary>
	/// Describes MediaPlayerSetupEventArgs
	/// </summary>
	public sealed class MediaPlayerSetupEventArgs : EventArgs
	{
		/// <summary>
		/// Raw native handle; it stays IntPtr.Zero if the sender never assigns one.
		/// </summary>
		public IntPtr WindowHandle
		{ get; set; }

		public object Source
		{ get; set; }

		public string SourceType
		{ get; set; }

		public TimeSpan StartPosition
		{ get; set; }

		public bool IsPaused
		{ get; set; }

		public string RenderingMode
		{ get; set; }

		public int VideoLanguage
		{ get; set; }

		public int SubtitleLanguage
		{ get; set; }

		public string DynamicRangeControl
		{ get; set; }

		public int CompressionLevel
		{ get; set; }

		public AudioOutputMode AudioOutputMode
		{ get;set; }

		public bool IsAudioPostProcessingDisabled
		{ get; set; }

		public string VideoRenderer
		{ get; set; }

		public bool HardwareAcceleration
		{ get; set; }

		public string DeinterlacingMode
		{ get; set; }

		public bool IgnoreNeeCallback
		{ get; set; }

		public bool Mute
		{ get; set; }

		public double Volume
		{ get; set; }

		public string DefaultAudioTrackName
		{ get; set; }

		public string DefaultSubtitleName
		{ get; set; }

		public int VideoRotation
		{ get; set; }

		public string Name
		{ get; set; }

		public bool IsHighDefinitionUpscaleEnabled
		{ get; set; }

		public bool IsFrameRateOptimizationEnabled
		{ get; set; }

		public bool IsAutoColorEnabled
		{ get; set; }

		public HDRMetaData HDRMetadata
		{ get; set; }

		public bool IsPlaybackWithSuperResolution
		{ get; set; }
	}
}
