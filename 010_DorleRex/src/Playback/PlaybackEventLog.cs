/*
 * Collects per-playback timing records and, in DEBUG builds, writes them to trace output as one
 * text report. Records are appended under a lock on the list, and the same lock is held while the
 * report is built, so no record can be added mid-report. Each timestamp is shown as milliseconds
 * since this log was constructed, and negative results print as Not set. After the per-record
 * sections, three summaries list every record sorted by stop, setup and dispose duration, each
 * tagged with its insertion index.
 */
using DorleRex.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DorleRex.Playback
{
    internal class PlaybackEventLog
    {
        /// <summary>
        /// Guarded by locking the list itself; insertion order is the index shown in the duration
        /// summaries.
        /// </summary>
        private readonly List<PlaybackThreadEvents> eventLog = new List<PlaybackThreadEvents>();
        /// <summary>
        /// Reference point for every timestamp in the report, captured when this log object is
        /// created.
        /// </summary>
        private readonly DateTime initializationTime = DateTime.Now;
        /// <summary>
        /// One value shared by all records, so every record's rendering section shows the same
        /// LastClearSurface time.
        /// </summary>
        private DateTime lastClearSurface;

        /// <summary>
        /// Because of Conditional DEBUG, calls to this method, including evaluation of their
        /// arguments, are removed from builds without the DEBUG symbol, so the list stays empty
        /// there.
        /// </summary>
        [Conditional("DEBUG")]
        public void AddThread(PlaybackThreadEvents playbackEvent)
        {
            lock (eventLog)
            {
                eventLog.Add(playbackEvent);
            }
        }

        /// <summary>
        /// Not conditional, unlike AddThread and TracePlaybackReport; each call overwrites the
        /// previous value.
        /// </summary>
        public void SetLastClearSurface(DateTime value)
        {
            lastClearSurface = value;
        }

        /// <summary>
        /// Also compiled away without DEBUG. Everything goes out as a single TraceInformation
        /// message, with the summaries after all per-record sections.
        /// </summary>
        [Conditional("DEBUG")]
        public void TracePlaybackReport()
        {
            StringBuilder builder = new StringBuilder();
            lock (eventLog)
            {
                foreach (PlaybackThreadEvents playbackThreadEvents in eventLog)
                {
                    builder.Append(GenerateReport(playbackThreadEvents));
                }
                builder.Append(PlaybackStopReport(eventLog));
                builder.Append(PlaybackSetupReport(eventLog));
                builder.Append(PlaybackDisposeReport(eventLog));
            }
            Trace.TraceInformation(builder.ToString());
        }

        /// <summary>
        /// Builds one record's section. The rendering block appears only when a render callback
        /// time was recorded, and LastUpdateTimeline only when set; every other entry prints even
        /// when unset, showing Not set.
        /// </summary>
        private string GenerateReport(PlaybackThreadEvents events)
        {
            string report = string.Empty;
            report += FormatIdentifier("Id", events.Identifier, events.SourceType);
            report += FormatTitle("Start report");
            report += FormatEventEntry("SetupStarted", FromStart(events.SetupStarted));
            report += FormatEventEntry("SetupFinished", FromStart(events.SetupFinished));
            report += FormatEventEntry("PlayCalled", FromStart(events.PlayCalled));
            report += FormatEventEntry("DispatcherRunCalled", FromStart(events.DispatcherRunCalled));
            report += FormatTitle("Stop report");
            report += FormatEventEntry("BeginDisposeCalled", FromStart(events.BeginDisposeCalled));
            report += FormatEventEntry("StopCalled", FromStart(events.StopCallStarted));
            report += FormatEventEntry("StopCallFinished", FromStart(events.StopCallFinished));
            report += FormatEventEntry("DispatcherShutdownFinished", FromStart(events.DispatcherShutdownFinished));
            report += FormatEventEntry("StopFailed", FromStart(events.StopFailed));
            if (events.LastRenderCallback.IsSet())
            {
                report += FormatTitle("Rendering report");
                report += FormatEventEntry("LastRenderCallback", FromStart(events.LastRenderCallback));
                report += FormatEventEntry("LastRenderSurface", FromStart(events.LastRenderSurface));
                report += FormatEventEntry("LastSetBackBuffer", FromStart(events.LastSetBackBuffer));
                report += FormatEventEntry("LastReleasedSurface", FromStart(events.LastReleasedSurface));
                report += FormatEventEntry("LastClearSurface", FromStart(lastClearSurface));
                // Already a duration, so it is passed straight through rather than via FromStart;
                // an untouched value prints as 0.
                report += FormatEventEntry("LowestFrameRate(ms)", events.LowestFrameRate);
            }
            report += FormatTitle("Events report");
            report += FormatEventEntry("PlayEventReceived", FromStart(events.PlayEventReceived));
            report += FormatEventEntry("StopEventReceived", FromStart(events.StopEventReceived));
            report += FormatEventEntry("CompletedEventReceived", FromStart(events.CompletedEventReceived));
            report += FormatTitle("Others");
            report += FormatEventEntry("ReferenceResolutionSet", FromStart(events.ReferenceResolutionSet));
            report += FormatEventEntry("LastTimerLoop", FromStart(events.LastTimerLoop));
            report += FormatEventEntry("LastPositionUpdate", FromStart(events.LastPositionUpdate));
            report += FormatEventEntry("EnableSmartResizeFailed", FromStart(events.EnableSmartResizeFailed));
            report += FormatEventEntry("EnableSmartColorFailed", FromStart(events.EnableSmartColorFailed));
            report += FormatEventEntry("EnableSmartSharpenFailed", FromStart(events.EnableSmartSharpenFailed));
            report += FormatEventEntry("ErrorReported", FromStart(events.ErrorReported));
            if (events.LastUpdateTimeline.IsSet())
            {
                report += FormatEventEntry("LastUpdateTimeline", FromStart(events.LastUpdateTimeline));
            }
            // The Errors line is added only when failures were collected, and each failure args
            // object is projected to its PlaybackError.
            if (events.PlaybackErrors.Count > 0)
            {
                report += FormatErrorList("Errors", events.PlaybackErrors.Select(k => k.PlaybackError));
            }
            return report;
        }

        private static string FormatIdentifier(string name, string identifier, string type)
        {
            return name + " : " + identifier + "(" + type + ")\r\n";
        }

        private static string FormatTitle(string title)
        {
            return "----- " + title + " -----\r\n";
        }

        /// <summary>
        /// Example: an event 1.25 s after construction gives 1250 ms, while an unset MinValue gives
        /// a large negative span that FormatEntryValue turns into Not set.
        /// </summary>
        private TimeSpan FromStart(DateTime time)
        {
            return time.Subtract(initializationTime);
        }

        private static string FormatEventEntry(string name, TimeSpan time)
        {
            return "-> " + name + " : " + FormatEntryValue(time.TotalMilliseconds) + "\r\n";
        }

        private static string FormatErrorList(string name, IEnumerable<PlaybackError> errors)
        {
            // Each error is prefixed with a space and turned into text by string concatenation, so
            // two errors read as "-> Errors :  a b".
            return "-> " + name + " : " + errors.Aggregate(string.Empty, (string ac, PlaybackError error) => ac + " " + error) + "\r\n";
        }

        /// <summary>
        /// Any negative value prints Not set. This covers timestamps earlier than construction and
        /// durations whose end was never recorded. Zero and positive values use invariant culture,
        /// so the decimal separator does not depend on the machine's locale.
        /// </summary>
        private static string FormatEntryValue(double time)
        {
            if (time < 0.0)
            {
                return "Not set";
            }
            return time.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sorts records ascending by SetupFinished minus SetupStarted, and OrderBy keeps insertion
        /// order for equal durations. Example: records 0, 1, 2 with 40 ms, 15 ms and an unset
        /// finish print index 2 (Not set), then 1, then 0.
        /// </summary>
        private static string PlaybackSetupReport(IEnumerable<PlaybackThreadEvents> threads)
        {
            string report = FormatTitle("Setup duration in ms");
            var pairIterator = from thread in threads.ToIndexedValues()
                               orderby thread.Value.GetSetupDuration()
                               select thread;
            foreach (TKeyValue<int, PlaybackThreadEvents> iterator in pairIterator)
            {
                report += FormatEventEntry(iterator.Value.Identifier, iterator.Key, iterator.Value.GetSetupDuration());
            }
            return report;
        }

        /// <summary>
        /// Overload for the summaries that puts the record's original insertion index in
        /// parentheses before its identifier.
        /// </summary>
        private static string FormatEventEntry(string name, int index, TimeSpan time)
        {
            return "-> ( " + index + " ) " + name + " : " + FormatEntryValue(time.TotalMilliseconds) + "\r\n";
        }

        /// <summary>
        /// Same pattern as the setup summary, using StopCallFinished minus StopCallStarted.
        /// </summary>
        private static string PlaybackStopReport(IEnumerable<PlaybackThreadEvents> threads)
        {
            string report = FormatTitle("Stop duration in ms");
            var pairIterator = from thread in threads.ToIndexedValues()
                               orderby thread.Value.GetStopDuration()
                               select thread;
            foreach (TKeyValue<int, PlaybackThreadEvents> iterator in pairIterator)
            {
                report += FormatEventEntry(iterator.Value.Identifier, iterator.Key, iterator.Value.GetStopDuration());
            }
            return report;
        }

        /// <summary>
        /// Measures BeginDisposeCalled to DispatcherShutdownFinished, the span the title describes
        /// as including the stop call.
        /// </summary>
        private static string PlaybackDisposeReport(IEnumerable<PlaybackThreadEvents> threads)
        {
            string report = FormatTitle("Dispose duration in ms (includes Stop Duration)");
            var pairIterator = from thread in threads.ToIndexedValues()
                               orderby thread.Value.GetDisposeDuration()
                               select thread;
            foreach (TKeyValue<int, PlaybackThreadEvents> iterator in pairIterator)
            {
                report += FormatEventEntry(iterator.Value.Identifier, iterator.Key, iterator.Value.GetDisposeDuration());
            }
            return report;
        }
    }
}
