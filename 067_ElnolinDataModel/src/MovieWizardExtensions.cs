namespace Elnolin.DataModel
{
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;
    using NEE;
    using EllemexMovieWizard;
    using Elnolin.Sdk.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Provides extension methods to simplify working with MMovieWizard and related classes.
    /// </summary>
    static class MovieWizardExtensions
    {
        /// <summary>
        /// The standard length of the fadeout at the end of the audio
        /// when template with outro is being used.
        /// </summary>
        private static readonly TimeSpan StandardFadeoutLength = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Writes information about the specified timeline track to <see cref="Trace"/>
        /// when compiled for debugging.
        /// </summary>
        /// <param name="timelineTrack">The timeline track to trace information about.</param>
        [Conditional("DEBUG")]
        internal static void TraceInformation(this NeTimelineTrack timelineTrack, string name)
        {
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(Format(timelineTrack, name));

            foreach (NeTimelineSource source in timelineTrack.GetSources())
            {
                stringBuilder.Append(Format(source));
            }

            Trace.TraceInformation(stringBuilder.ToString());
        }

        /// <summary>
        /// Creates a tracing string for the specified NeTimelineTrack object.
        /// </summary>
        /// <param name="timelineTrack">The timeline track to format.</param>
        /// <returns>The formated string.</returns>
        internal static string Format(this NeTimelineTrack timelineTrack, string name)
        {
            const string Format = "\r\n Track : Name: {0} - SourcesCount: {1} - IsMixable: {2}\r\n";

            return string.Format(CultureInfo.CurrentCulture, Format, name, timelineTrack.SourcesCount, timelineTrack.IsMixable);
        }

        /// <summary>
        /// Creates tracing string for the specified NeTimelineSource object.
        /// </summary>
        /// <param name="source">The source to format.</param>
        /// <returns>The formated string.</returns>
        internal static string Format(this NeTimelineSource source)
        {
            const string Format = "\t-> Source : \r\n\t\t - MediaName: {0} \r\n\t\t - TimelineTime: {1} - MediaTime: {2} \r\n\t\t - StreamIndex {3}\r\n";

            return string.Format(CultureInfo.CurrentCulture, Format, source.MediaName, source.TimelineTime.Format(), source.MediaTime.Format(), source.StreamIndex);
        }

        /// <summary>
        /// Creates tracing string for the specified REFERENCE_TIME_SPAN.
        /// </summary>
        /// <param name="timeSpan">The time span to format.</param>
        /// <returns>The formated string.</returns>
        internal static string Format(this REFERENCE_TIME_SPAN timeSpan)
        {
            // Reference times are read as 100 ns ticks, the same unit as TimeSpan ticks, so they
            // convert without scaling.
            return string.Format(CultureInfo.CurrentCulture, "({0} - {1})", TimeSpan.FromTicks(timeSpan.StartTime), TimeSpan.FromTicks(timeSpan.StopTime));
        }

        /// <summary>
        /// Adds the audio in loop.
        /// </summary>
        /// <param name="audioTrack">The audio track.</param>
        /// <param name="slideshow">The slideshow.</param>
        /// <param name="timelineTime">The timeline time.</param>
        internal static void AddAudioInLoop(this NeTimelineTrack audioTrack, ISlideshow slideshow, REFERENCE_TIME_SPAN timelineTime)
        {
            var items = slideshow.AllItems.Where(slide => slide.MediaKind == MediaKind.Audio).OfType<IUIMediaItem>();
            AddAudioInLoop(audioTrack, items, timelineTime);
        }

        /// <summary>
        /// Adds the specified items one after another to the audio track, repeating them
        /// until the timeline time is filled.
        /// </summary>
        /// <param name="audioTrack">The audio track.</param>
        /// <param name="items">The items.</param>
        /// <param name="timelineTime">The timeline time.</param>
        internal static void AddAudioInLoop(this INeTimelineTrack audioTrack, IEnumerable<IUIMediaItem> items, REFERENCE_TIME_SPAN timelineTime)
        {
            var start = timelineTime.StartTime;
            var end = timelineTime.StopTime;
            var currentTime = start;

            // Empty item lists add nothing; the loop otherwise cycles through the items until the
            // span is filled.
            var count = items.Any(it => it.Duration.Ticks > 0) ? items.Count() : 0;
            int i = 0;
            while (count > 0 && currentTime < end)
            {
                var item = items.ElementAt(i);
                // A zero-duration item never moves currentTime forward, so a list made only of
                // zero-length items adds nothing.
                currentTime += item.Duration.Ticks;

                if (currentTime > end)
                {
                    // The last piece is cut to fit, e.g. 3 min songs in a 7 min span give 3, 3 and
                    // 1 min; its media range starts at zero so the song begins fresh each pass.
                    currentTime = end;
                }

                audioTrack.AddSource(0, item, NeeHelpers.ToReferenceTimeSpan(0L, currentTime - start), NeeHelpers.ToReferenceTimeSpan(start, currentTime), false, false);

                start = currentTime;
                // ElementAt walks the sequence again on each pass, so the items are enumerated
                // once per placed source.
                i = (i + 1) % count;
            }
        }

        /// <summary>
        /// Gets an audio track which represents the audio track of a slideshow
        /// which was constructet with a template. The identification of the audio track
        /// is based on the timings of the template.
        /// </summary>
        /// <param name="timeline">The timeline which contains the audio track.</param>
        /// <param name="template">The template used to create the slideshow.</param>
        /// <returns>The desired track or a new empty track if no suitable track could be found.</returns>
        internal static NeTimelineTrack GetThemeAudioTrack(this NeTimeline timeline, INeMWTemplate template, bool skipIntroOrSkipOutro)
        {
            foreach (NeTimelineTrack audioTrack in
                        from grp in timeline.GetGroups()
                        where grp.Type == TLGroupType.TLGT_AUDIO
                        from track in grp.GetTracks()
                        select track)
            {
                IEnumerable<NeTimelineSource> sources = audioTrack.GetSources();
                // Without skipped intro or outro, a track whose first source matches the intro
                // timing and last source the outro timing is the theme track.
                if (sources.Any() && !skipIntroOrSkipOutro && sources.First().IsIntroAudio(template))
                {
                    if (sources.Last().IsOutroAudio(timeline, template))
                    {
                        return audioTrack;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (sources.Any() & skipIntroOrSkipOutro)
                {
                    // With intro or outro skipped, the first non-empty audio track whose sources
                    // all use stream 0 is taken.
                    if (sources.All(it => it.StreamIndex == 0))
                    {
                        return audioTrack;
                    }
                }
            }

            return new NeTimelineTrackClass();
        }

        /// <summary>
        /// Takes true if the given source can be identified to be the outro audio.
        /// </summary>
        /// <param name="source">The source to check.</param>
        /// <param name="timeline">The timeline.</param>
        /// <param name="template">The template.</param>
        /// <returns>
        /// <see langword="true"/> if the source could be identified as outro
        /// audio. False otherwise.
        /// </returns>
        private static bool IsOutroAudio(this NeTimelineSource source, NeTimeline timeline, INeMWTemplate template)
        {
            // The outro must end exactly at the timeline end and last exactly the template outro
            // duration; any tick difference fails.
            return (source.TimelineTime.StopTime == timeline.Duration)
                 && (source.TimelineTime.StopTime - source.TimelineTime.StartTime == Convert.ToInt64(template.MetaInfo.OutroDuration));
        }

        /// <summary>
        /// Takes true if the given source can be identified to be the intro audio.
        /// </summary>
        /// <param name="source">The source to check.</param>
        /// <param name="template">The template.</param>
        /// <returns>
        /// <see langword="true"/> if the source could be identified as intro
        /// audio. False otherwise.
        /// </returns>
        internal static bool IsIntroAudio(this NeTimelineSource source, INeMWTemplate template)
        {
            return (source.TimelineTime.StartTime == 0)
                 && (source.TimelineTime.StopTime == Convert.ToInt64(template.MetaInfo.IntroDuration));
        }

        /// <summary>
        /// Changes the volume on the end of the specified list of sources to create a fade out effect.
        /// </summary>
        /// <param name="sources">A list of sources in which the last source will fadeout first.</param>
        /// <returns>The duration of the applied fadeout.</returns>
        internal static TimeSpan SetFadeout(this IEnumerable<NeTimelineSource> sources)
        {
            // Walks back from the last source until five seconds of fade are used; e.g. last
            // sources of 2 s and 10 s give a full mute on the 2 s one and a 3 s fade on the other.
            var count = sources.Count();
            var remainingFadeoutLength = StandardFadeoutLength;

            for (int i = count - 1; (i >= 0) && (remainingFadeoutLength > TimeSpan.Zero); i--)
            {
                remainingFadeoutLength -= sources.ElementAt(i).SetFadeout(remainingFadeoutLength);
            }

            return StandardFadeoutLength - remainingFadeoutLength;
        }

        /// <summary>
        /// Changes the volume on the end of the specified source to create a fade out effect.
        /// </summary>
        /// <param name="source">The source to apply the fadeout on.</param>
        /// <param name="fadeoutLength">The desired length of the fadeout.</param>
        /// <returns>The actual duration of the applied fadeout.</returns>
        internal static TimeSpan SetFadeout(this INeTimelineSource source, TimeSpan fadeoutLength)
        {
            var sourceLength = TimeSpan.FromTicks(source.MediaTime.StopTime - source.MediaTime.StartTime);

            if (sourceLength > fadeoutLength)
            {
                // The fade point is a fraction of the source length, e.g. 20 s with a 5 s fade
                // starts at 0.75.
                var newEndPercentage = (sourceLength - fadeoutLength).TotalSeconds / sourceLength.TotalSeconds;
                var currentEndVolume = source.GetVolume();
                // Keeps the current volume up to the fade point, then ramps to zero at the end.
                source.SetVolume(newEndPercentage, currentEndVolume).SetVolume(1.0, 0.0);
                return fadeoutLength;
            }
            else
            {
                // Sources not longer than the fade are muted completely and count their full
                // length.
                source.SetVolume(0.0);
                return sourceLength;
            }
        }
    }
}
