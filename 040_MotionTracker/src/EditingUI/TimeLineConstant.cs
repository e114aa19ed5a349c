/*
 * Holds the timeline's layout constants and converts between frame counts, on-screen widths and
 * audio levels. Times are frame counts, and they become widths by multiplying by ONE_FRAME_WIDTH
 * (22) and a zoom factor; the reverse divides and rounds to whole frames. Track heights come from
 * a height setting together with the track kind. The audio helpers map decibels to a linear value
 * scaled to half an interval, and map it back with a +6 dB cap. Everything is static, with only
 * readonly fields.
 */
using System;

using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    public static class TimeLineConstant
    {
        /// <summary>
        /// At Middle, only audio and effect tracks get 40, and every other track gets 18. Mute
        /// gives 0, and so does any TrackHeight value with no case here.
        /// </summary>
        public static double GetTrackHeightByType(TrackHeight heightType, TrackViewModelType trackType)
        {
            double height = 0;
            switch (heightType)
            {
                case TrackHeight.Min:
                    {
                        height = MIN_TRACK_HEIGHT;
                        break;
                    }
                case TrackHeight.Middle:
                    {
                        if (trackType == TrackViewModelType.AudioTrack || trackType == TrackViewModelType.EffectTrack)
                        {
                            height = LARGE_TRACK_HEIGHT;
                        }
                        else
                        {
                            height = MIN_TRACK_HEIGHT;
                        }
                        break;
                    }
                case TrackHeight.Large:
                    {
                        height = LARGE_TRACK_HEIGHT;
                        break;
                    }
                case TrackHeight.Mute:
                    {
                        height = 0;
                        break;
                    }
            }
            return height;
        }

        /// <summary>
        /// This is the width in UI units of one frame at zoom 1, and every time/width conversion
        /// below scales by it.
        /// </summary>
        public static readonly int ONE_FRAME_WIDTH = 22;
        private static readonly int DEFAULT_TIMELINE_SECONDS = 1;

        public static readonly int MIN_TRACK_HEIGHT = 18;
        public static readonly int LARGE_TRACK_HEIGHT = 40;
        public static readonly int MAX_TRACK_HEIGHT =  240;
        public static readonly int TRANSITION_HEIGHT = 18;

        public static readonly int MIN_CHAPTER_DURATION = 1;

        public static readonly double SNAP_DISTANCE = 10;

        public static readonly double MAX_ZOOM_RATE = 0.9;

        public static readonly long MIN_TRANSITION_DURATION = 1;
        public static readonly long MIN_THUMBNAIL_SHOW_WIDTH = 10;

        public static readonly double MIN_TIMELINE_HEIGHT = 233;
        public static readonly double MIN_STORYBOARD_HEIGHT = 266;
        public static readonly double STORYBOARD_PORTRAIT_HEIGHT = 80;
        public static readonly double MAX_TIMELINE_HEIGHT = 267;
        public static readonly double MAX_STORYBOARD_HEIGHT = 363;

        /// <summary>
        /// Gives the frame count of DEFAULT_TIMELINE_SECONDS, with a fractional rate rounded up
        /// first: 29.97 fps becomes 30 × 1 = 30 frames.
        /// </summary>
        public static long GetMinTime(double frameRate)
        {
            return (long)(Math.Ceiling(frameRate) * DEFAULT_TIMELINE_SECONDS);
        }

        /// <summary>
        /// Returns time unchanged, and frameRate is not used.
        /// </summary>
        public static long GetScrollViewerTime(long time, double frameRate)
        {
            return time;
        }

        #region Utilities

        /// <summary>
        /// Divides the width by the frame width and the zoom, then rounds to the nearest frame:
        /// width 110 at zoom 0.5 gives 110 / 22 / 0.5 = 10 frames.
        /// </summary>
        public static long ConvertUIWidthToTime(double zoom, double width)
        {
            return (long)Math.Round(width / ONE_FRAME_WIDTH / zoom);
        }

        /// <summary>
        /// Does the inverse of ConvertUIWidthToTime without rounding: 10 frames at zoom 0.5 give 10
        /// × 22 × 0.5 = 110.
        /// </summary>
        public static double ConvertTimeToUIWidth(double zoom, long time)
        {
            return time * ONE_FRAME_WIDTH * zoom;
        }

        /// <summary>
        /// Snaps a width to the nearest whole-frame boundary by converting it to frames and back:
        /// width 120 at zoom 0.5 gives 120 / 11 ≈ 10.9, which rounds to 11 frames and returns 121.
        /// </summary>
        public static double GetRoundUIWidthFromUIWidth(double zoom, double width)
        {
            return ConvertTimeToUIWidth(zoom, (long)Math.Round(width / ONE_FRAME_WIDTH / zoom));
        }

        /// <summary>
        /// Turns decibels into linear amplitude with 10^(db/20), scaled so that 0 dB lands at half
        /// the interval: with interval 100, 0 dB gives 50 and -6 dB gives about 25.
        /// </summary>
        public static double AudioLevelToDouble(double db, double interval)
        {
            return Math.Pow(10, db / 20) * interval / 2; 
        }

        /// <summary>
        /// Does the inverse of AudioLevelToDouble. The absolute value makes d and -d map to the
        /// same level. A non-positive interval returns 0 dB, and d of 0 yields negative infinity
        /// because Log10(0) is negative infinity.
        /// </summary>
        public static double DoubleToAudioLevel(double d, double interval)
        {
            double db = 0;

            if (interval > 0)
            {
                db = 20 * Math.Log10(Math.Abs(2 * d / interval));

                // A ratio 2d/interval of 2 would give about 6.02 dB, so it is clamped to exactly
                // 6.
                if (db > 6)
                {
                    db = 6;
                }
            }

            return db;
        }
        #endregion
    }
}
