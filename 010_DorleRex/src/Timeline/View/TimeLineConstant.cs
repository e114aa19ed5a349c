/*
 * Holds the timeline's shared size constants and the arithmetic that links frame counts to pixel
 * widths at a zoom factor: one frame is 22 pixels at zoom 1. It also converts between a decibel
 * level and a drawing amplitude measured against a height interval.
 */
using System;

namespace DorleRex.Timeline.Helper
{
    public static class TimeLineConstant
    {
        //const
        public static readonly int ONE_FRAME_WIDTH = 22;
        private static readonly int DEFAULT_TIMELINE_SECONDS = 1;
        public static readonly int MIN_TRACK_HEIGHT = 18;
        public static readonly int LARGE_TRACK_HEIGHT = 40;
        public static readonly int MAX_TRACK_HEIGHT = 240;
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

        public static long GetMinTime(double frameRate)
        {
            // Returns the frame rate rounded up, times DEFAULT_TIMELINE_SECONDS (1), so 29.97
            // gives 30 frames.
            return (long)(Math.Ceiling(frameRate) * DEFAULT_TIMELINE_SECONDS);
        }


        public static long GetScrollViewerTime(long time, double frameRate)
        {
            return time;
        }

        public static long ConvertUIWidthToTime(double zoom, double width)
        {
            // Inverse of ConvertTimeToUIWidth, rounded to the nearest frame: 1100 pixels at zoom
            // 0.5 is 1100 / 22 / 0.5 = 100 frames.
            return (long)Math.Round(width / ONE_FRAME_WIDTH / zoom);
        }

        public static double ConvertTimeToUIWidth(double zoom, long time)
        {
            return time * ONE_FRAME_WIDTH * zoom;
        }

        /// <summary>
        /// Snaps a width to a whole number of frames: 30 pixels at zoom 1 is 1.36 frames, which
        /// rounds to 1 and comes back as 22 pixels.
        /// </summary>
        public static double GetRoundUIWidthFromUIWidth(double zoom, double width)
        {
            return ConvertTimeToUIWidth(zoom, (long)Math.Round(width / ONE_FRAME_WIDTH / zoom));
        }

        public static double AudioLevelToDouble(double db, double interval)
        {
            // Turns decibels into an amplitude scaled to half the interval: 0 dB with interval 100
            // gives 50, and 6 dB gives about 99.8.
            return Math.Pow(10, db / 20) * interval / 2;
        }

        public static double DoubleToAudioLevel(double d, double interval)
        {
            double ret = 0;
            if (interval > 0) {
                // Inverse of AudioLevelToDouble, capped at 6 dB; a non-positive interval returns
                // 0.
                ret = 20 * Math.Log10(Math.Abs(2 * d / interval));
                if (ret > 6) {
                    ret = 6;
                }
            }
            return ret;
        }
    }
}
