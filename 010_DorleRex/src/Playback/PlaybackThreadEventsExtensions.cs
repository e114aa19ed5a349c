/*
 * Derives durations from pairs of recorded timestamps and tracks the longest interval between
 * back-buffer updates. A duration whose end was never set comes out negative, and the event log
 * prints that as Not set.
 */
using System;
using DorleRex.Helper;

namespace DorleRex.Playback
{
    internal static class PlaybackThreadEventsExtensions
    {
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

        /// <summary>
        /// The order matters: the gap must be measured against the previous LastSetBackBuffer
        /// before it is overwritten with the new value.
        /// </summary>
        internal static void UpdateLastSetBackBufferTo(this PlaybackThreadEvents thread, DateTime value)
        {
            thread.LowestFrameRate = thread.GetLowestFrameRate(value);
            thread.LastSetBackBuffer = value;
        }

        /// <summary>
        /// Returns the larger of the stored value and the time since the last back-buffer update.
        /// Example: previous update at t, new one at t+50 ms, stored 30 ms gives 50 ms. The first
        /// call, when nothing is set yet, returns the stored value (zero by default).
        /// </summary>
        internal static TimeSpan GetLowestFrameRate(this PlaybackThreadEvents thread, DateTime lastRenderSurface)
        {
            if (thread.LastSetBackBuffer.IsSet())
            {
                TimeSpan timeSpan = lastRenderSurface - thread.LastSetBackBuffer;
                if (timeSpan > thread.LowestFrameRate)
                {
                    return timeSpan;
                }
            }
            return thread.LowestFrameRate;
        }
    }
}
