using System.Linq;
using NEE;

namespace Elnolin.DataModel
{
    /// <summary>
    /// Makes the timeline of a quick slideshow (<see cref="Initialize"/>), and sets volume levels on a whole audio
    /// track by timeline time; each level is placed on the sources that hold that time, at the matching position of
    /// their volume effect.
    /// </summary>
    public class QuickSlideshowDataModel
    {
        /// <summary>
        /// The timeline of a quick slideshow: its slides one after the other on one video track, a photo for the slide
        /// time of the settings, a video for its whole length (missing local files are left out).
        /// </summary>
        public INeTimeline Initialize(QuickSlideshowSettings settings, TimelineVideoFormat format)
        {
            if (settings == null)
            {
                throw new System.ArgumentNullException(nameof(settings));
            }

            if (format == null)
            {
                throw new System.ArgumentNullException(nameof(format));
            }

            var timeline = new NeTimelineClass();
            var track = timeline.AppendNewVideoTrack(format);
            var endTime = System.TimeSpan.Zero;
            foreach (var slide in (settings.Slides ?? Enumerable.Empty<Ellemex.MediaLibrary.IUIMediaItem>())
                .Where(item => item != null && item.Uri != null && (!item.Uri.IsFile || System.IO.File.Exists(item.Uri.LocalPath))))
            {
                var duration = slide.MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video ? slide.Duration : settings.SlideCoreDuration;
                var startTime = endTime;
                endTime = startTime + duration;
                track.AddSource(0, slide, System.TimeSpan.Zero.ToReferenceTimeSpan(duration), startTime.ToReferenceTimeSpan(endTime), false, true);
            }

            return timeline;
        }

        /// <summary>
        /// Sets the level at one timeline time on the source that holds it.
        /// </summary>
        public static void SetVolume(NeTimelineTrack track, long position, double value)
        {
            foreach (NeTimelineSource source in track.GetSources())
            {
                var time = source.TimelineTime;
                if (position >= time.StartTime && position < time.StopTime)
                {
                    source.SetVolume(ToPosition(time, position), value);
                }
            }
        }

        /// <summary>
        /// Ramps the level from startValue at start to endValue at end; every source the ramp
        /// crosses gets the levels of the ramp at the bounds of its part.
        /// </summary>
        public static void SetVolume(NeTimelineTrack track, long start, double startValue, long end, double endValue)
        {
            foreach (NeTimelineSource source in track.GetSources())
            {
                var time = source.TimelineTime;
                long from = System.Math.Max(start, time.StartTime);
                long to = System.Math.Min(end, time.StopTime);
                if (from > to || from >= time.StopTime)
                {
                    continue;
                }

                source.SetVolume(ToPosition(time, from), LevelAt(start, startValue, end, endValue, from));
                source.SetVolume(ToPosition(time, to), LevelAt(start, startValue, end, endValue, to));
            }
        }

        /// <summary>
        /// A source that no level was placed on starts at the level the source before it ended
        /// with, so the track keeps its level across sources lying between two ramps.
        /// </summary>
        public static void FixStartVolume(NeTimelineTrack track)
        {
            double? previousEndLevel = null;
            foreach (NeTimelineSource source in track.GetSources())
            {
                var manager = source.GetVolumeEffect().PropertyConfig.DynamicPropertyManager;
                if (previousEndLevel.HasValue && manager.DynamicPropertySetCount == 1)
                {
                    source.SetVolume(previousEndLevel.Value);
                }

                var last = manager.GetPropertySets().Last();
                previousEndLevel = ((NeFX.Interop.IFXPropertyDouble)last.GetProperty(0)).Value;
            }
        }

        private static double ToPosition(REFERENCE_TIME_SPAN time, long timelineTime)
        {
            long length = time.StopTime - time.StartTime;
            return length <= 0 ? 0.0 : (double)(timelineTime - time.StartTime) / length;
        }

        private static double LevelAt(long start, double startValue, long end, double endValue, long time)
        {
            return end <= start ? endValue : startValue + (endValue - startValue) * (time - start) / (end - start);
        }
    }
}
