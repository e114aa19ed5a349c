/*
 * Records, for one thread, when key playback steps happened: setup, play and stop calls, dispose
 * and dispatcher shutdown, received events, and the latest render, surface, timer and position
 * activity. Each DateTime stays at DateTime.MinValue until assigned, and IsSet tests for that, so
 * an unrecorded step can be told apart from a recorded one. PlaybackThreadEventsExtensions derives
 * durations from pairs of these times and keeps LowestFrameRate current.
 */
using System;
using System.Collections.Generic;

namespace Elnolin.Features.Playback
{
	/// <summary>
	/// holds all required event times of playback performed on a specified thread (e.g. the UI thread
	/// or the playback thread).
	/// </summary>
	internal class PlaybackThreadEvents
	{
		public string Identifier
		{ get; set; }

		public string SourceType
		{ get; set; }

		public DateTime ReferenceResolutionSet
		{ get; set; }

		public DateTime SetupStarted
		{ get; set; }

		public DateTime SetupFinished
		{ get; set; }

		public DateTime EnableSmartResizeFailed
		{ get; set; }

		public DateTime EnableSmartSharpenFailed
		{ get; set; }

		public DateTime EnableSmartColorFailed
		{ get; set; }

		public DateTime PlayCalled
		{ get; set; }

		public DateTime StopFailed
		{ get; set; }

		public DateTime StopCallStarted
		{ get; set; }

		public DateTime StopCallFinished
		{ get; set; }

		public DateTime BeginDisposeCalled
		{ get; set; }

		public DateTime DispatcherRunCalled
		{ get; set; }

		public DateTime DispatcherShutdownFinished
		{ get; set; }

		public DateTime StopEventReceived
		{ get; set; }

		public DateTime PlayEventReceived
		{ get; set; }

		public DateTime LastRenderCallback
		{ get; set; }

		public DateTime LastRenderSurface
		{ get; set; }

		public DateTime LastSetBackBuffer
		{ get; set; }

		/// <summary>
		/// Holds the longest gap seen between consecutive back-buffer sets, not a rate;
		/// UpdateLastSetBackBufferTo can only raise it.
		/// </summary>
		public TimeSpan LowestFrameRate
		{ get; set; }

		public DateTime LastReleasedSurface
		{ get; set; }

		public DateTime LastTimerLoop
		{ get; set; }

		public DateTime LastPositionUpdate
		{ get; set; }

		public DateTime CompletedEventReceived
		{ get; set; }

		public DateTime ErrorReported
		{ get; set; }

		/// <summary>
		/// Created once and never replaced; the property returns this same list, so callers append
		/// errors to it directly.
		/// </summary>
		private readonly IList<PlaybackFailedEventArgs> playbackErrors = new List<PlaybackFailedEventArgs>();
		public IList<PlaybackFailedEventArgs> PlaybackErrors
		{
			get { return playbackErrors; }
		}

		public DateTime LastUpdateTimeline { get; set; }
	}
}
