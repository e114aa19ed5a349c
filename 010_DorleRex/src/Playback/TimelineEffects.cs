/*
 * Data classes describing what to apply along a timeline. Video and audio objects are clips placed
 * at a start time with a media span. Subtitle effects carry their text, timing and styling, and
 * zoom effects a time range, each with an attached timeline effect. A mouse effect sets cursor
 * display, and TimelineEffects gathers all of these with two volume levels.
 */
using NEEPro;
using System.Collections.Generic;

namespace DorleRex.Playback
{
    public class VideoObject
    {
        public ulong StartTime { get; set; }

        public TLTimeSpan MediaSpan { get; set; }
    }

    public class SubtitleEffect
    {
        public ulong StartTime { get; set; }

        public ulong EndTime { get; set; }

        public string Text { get; set; }

        public string Font { get; set; }

        public uint TextColor { get; set; }

        public uint FontSize { get; set; }

        public uint FontStyle { get; set; }

        public uint Alignment { get; set; }

        public uint OutlineColor { get; set; }

        public uint ShadowColor { get; set; }

        public uint BackgroundColor { get; set; }

        public double OutlineThickness { get; set; }

        public double ShadowX { get; set; }

        public double ShadowY { get; set; }

        public int LetterSpacing { get; set; }

        public int LineSpacing { get; set; }

        public double Scale { get; set; }

        public double OffsetX { get; set; }

        public double OffsetY { get; set; }

        public TLRect EffectScope { get; set; }

        /// <summary>
        /// The effect object tied to this subtitle; this class only holds the reference.
        /// </summary>
        public ITimelineEffect TimelineEffect { get; set; }
    }

    public class ZoomEffect
    {
        public ulong StartTime { get; set; }

        public ulong EndTime { get; set; }

        public ITimelineEffect TimelineEffect { get; set; }
    }

    public class MouseEffect
    {
        public bool IsShowCursor { get; set; }

        public int CursorStyle { get; set; }

        public double CursorSize { get; set; }

        public uint AnimationStyle { get; set; }

        /// <summary>
        /// Cursor display defaults to on, while style, size and animation stay at 0 until set.
        /// </summary>
        public MouseEffect()
        {
            IsShowCursor = true;
        }
    }

    public class AudioObject
    {
        public ulong StartTime { get; set; }

        public TLTimeSpan MediaSpan { get; set; }

        public int Volume { get; set; }

        public string FilePath { get; set; }
    }

    public class TimelineEffects
    {
        public List<VideoObject> VideoObjects { get; set; }

        public List<SubtitleEffect> SubtitleEffects { get; set; }

        /// <summary>
        /// Reuses SubtitleEffect, so translated lines carry the same timing and styling fields as
        /// ordinary subtitles.
        /// </summary>
        public List<SubtitleEffect> TranslateEffects { get; set; }

        public List<ZoomEffect> ZoomEffects { get; set; }

        public MouseEffect MouseEffect { get; set; }

        public List<AudioObject> AudioObjects { get; set; }

        public int SystemAudioVolume { get; set; }

        public int MicrophoneAudioVolume { get; set; }


        /// <summary>
        /// Starts both volume settings at -1 rather than 0. The lists and MouseEffect are not
        /// created here and stay null until assigned.
        /// </summary>
        public TimelineEffects()
        {
            SystemAudioVolume = -1;
            MicrophoneAudioVolume = -1;
        }


    }
}
