/*
 * Mutable record of when each playback milestone happened on one playback: setup, play, stop,
 * dispose, rendering, timer and event receipt, plus the failures collected along the way.
 * Timestamps never assigned stay at DateTime.MinValue, which the event log detects with IsSet or
 * prints as Not set.
 */
using DorleRex.Helper;
using System;
using System.Collections.Generic;

namespace DorleRex.Playback
{
    internal class PlaybackThreadEvents
    {
        /// <summary>
        /// Created empty and exposed without a setter, so callers add failures to this same list
        /// instance.
        /// </summary>
        private readonly IList<PlaybackFailedEventArgs> playbackErrors = new List<PlaybackFailedEventArgs>();

        public string Identifier { get; set; }

        public string SourceType { get; set; }

        public DateTime ReferenceResolutionSet { get; set; }

        public DateTime SetupStarted { get; set; }

        public DateTime SetupFinished { get; set; }

        public DateTime EnableSmartResizeFailed { get; set; }

        public DateTime EnableSmartSharpenFailed { get; set; }

        public DateTime EnableSmartColorFailed { get; set; }

        public DateTime PlayCalled { get; set; }

        public DateTime StopFailed { get; set; }

        public DateTime StopCallStarted { get; set; }

        public DateTime StopCallFinished { get; set; }

        public DateTime BeginDisposeCalled { get; set; }

        public DateTime DispatcherRunCalled { get; set; }

        public DateTime DispatcherShutdownFinished { get; set; }

        public DateTime StopEventReceived { get; set; }

        public DateTime PlayEventReceived { get; set; }

        public DateTime LastRenderCallback { get; set; }

        public DateTime LastRenderSurface { get; set; }

        public DateTime LastSetBackBuffer { get; set; }

        /// <summary>
        /// A duration, not a timestamp. UpdateLastSetBackBufferTo keeps it at the largest gap seen
        /// between consecutive back-buffer updates.
        /// </summary>
        public TimeSpan LowestFrameRate { get; set; }

        public DateTime LastReleasedSurface { get; set; }

        public DateTime LastTimerLoop { get; set; }

        public DateTime LastPositionUpdate { get; set; }

        public DateTime CompletedEventReceived { get; set; }

        public DateTime ErrorReported { get; set; }

        public IList<PlaybackFailedEventArgs> PlaybackErrors => playbackErrors;

        public DateTime LastUpdateTimeline { get; set; }
    }
}
