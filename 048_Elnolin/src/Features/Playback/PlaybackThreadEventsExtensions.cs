/*
 * Derives timings from a PlaybackThreadEvents record: setup, stop and dispose durations as
 * differences of stored times, and the longest gap between back-buffer sets.
 */
using System;

namespace Elnolin.Features.Playback
{
    internal static class PlaybackThreadEventsExtensions
    {
        /// <summary>
        /// If only one of the two times is set, the MinValue on the other side makes the result
        /// span most of the calendar; if neither is set, the result is zero.
        /// </summary>
        internal static TimeSpan GetSetupDuration(this PlaybackThreadEvents events)
        {
            return events.SetupFinished - events.SetupStarted;
        }

        internal static TimeSpan GetStopDuration(this PlaybackThreadEvents events)
        {
            return events.StopCallFinished - events.StopCallStarted;
        }

        internal static TimeSpan GetDisposeDuration(this PlaybackThreadEvents events)
        {
            return events.DispatcherShutdownFinished - events.BeginDisposeCalled;
        }

        internal static void UpdateLastSetBackBufferTo(this PlaybackThreadEvents thread, DateTime value)
        {
            // Must run before LastSetBackBuffer is overwritten, because the gap is measured from
            // the previous value.
            thread.LowestFrameRate = thread.GetLowestFrameRate(value);
            thread.LastSetBackBuffer = value;
        }

        internal static TimeSpan GetLowestFrameRate(this PlaybackThreadEvents thread, DateTime lastRenderSurface)
        {
            if (thread.LastSetBackBuffer.IsSet())
            {
                // Example: a previous set at 10.000 s and this one at 10.050 s give 50 ms, which
                // replaces a stored 40 ms but not a stored 60 ms.
                TimeSpan diff = lastRenderSurface - thread.LastSetBackBuffer;
                if (diff > thread.LowestFrameRate)
                    return diff;
            }
            return thread.LowestFrameRate;
        }
    }
}
