/*
 * Holds the timeline's fixed sizes and the conversions between frame counts and on-screen pixels,
 * where one frame spans ONE_FRAME_WIDTH pixels multiplied by the zoom factor. It also maps between
 * a decibel level and a linear value scaled by half an interval.
 */
using System;

namespace DorleRex.Subtitle.View
{
    /// <summary>
    /// 常用的一些常量、方法
    /// </summary>
    public static class TimeLineConstant
    {
        /// <summary>
        /// 每1个Frame对应的界面像素宽度
        /// zoom=1.0时
        /// </summary>
        public static readonly int ONE_FRAME_WIDTH = 22;
        static readonly int DEFAULT_TIMELINE_SECONDS = 1;       //默认1s的时间长度
        public static readonly int MIN_TRACK_HEIGHT = 18;   //最小轨道高度
        public static readonly int LARGE_TRACK_HEIGHT = 40; //capture轨道高度
        public static readonly int MAX_TRACK_HEIGHT = 240;  //关键帧最大轨道高度
        public static readonly int TRANSITION_HEIGHT = 18;  //capture transition轨道高度
        public static readonly int MIN_CHAPTER_DURATION = 1;        //最小关键帧时长
        public static readonly double SNAP_DISTANCE = 10;           //QuerySnap达到此距离会立刻停止查找
        public static readonly double MAX_ZOOM_RATE = 0.9;       //最大时刻轨通道缩放比率
        public static readonly long MIN_TRANSITION_DURATION = 1;    //最小关镜头转场时长
        public static readonly long MIN_THUMBNAIL_SHOW_WIDTH = 10;   //thumbnail最小显示宽度
        //时间轨道高度，未最大化
        public static readonly double MIN_TIMELINE_HEIGHT = 233;
        //时间轨道高度，strory board为最大化
        public static readonly double MIN_STORYBOARD_HEIGHT = 266;
        //人物模式，时间轨道高度
        public static readonly double STORYBOARD_PORTRAIT_HEIGHT = 80;
        //时间轨道最大化
        public static readonly double MAX_TIMELINE_HEIGHT = 267;     
        //时间轨道最大化，storyboard最大化
        public static readonly double MAX_STORYBOARD_HEIGHT = 363;

        /// <summary>
        /// 获取界面上显示的最小总Frame数
        /// 显示范围为[0-FrameRate*DEFAULT_TIMELINE_SECONDS]
        /// </summary>
        /// <param name="frameRate">视频帧率</param>
        public static long GetMinTime(double frameRate)
        {
            // The frame rate is rounded up before scaling, so 29.97 fps gives a minimum of 30
            // frames.
            return (long)(Math.Ceiling(frameRate) * DEFAULT_TIMELINE_SECONDS);
        }

        public static long GetScrollViewerTime(long time,double frameRate)
        {
            return time;
        }

        /// <summary>
        /// 转换界面宽度到frame
        /// </summary>
        /// <param name="zoom">当前缩放比率</param>
        /// <param name="width">界面元素的宽度</param>
        public static  long ConvertUIWidthToTime(double zoom,double width)
        {
            // Width is divided by pixels per frame and then by zoom and rounded to the nearest
            // frame; at zoom 0.5, 100 px gives 100 / 22 / 0.5 ≈ 9.09, so 9 frames.
            return (long)Math.Round(width / ONE_FRAME_WIDTH / zoom);
        }

        /// <summary>
        /// 转换frame到界面宽度
        /// </summary>
        /// <param name="zoom">当前缩放比率</param>
        /// <param name="time">时间，单位frame</param>
        public static double ConvertTimeToUIWidth(double zoom, long time)
        {
            // Inverse of ConvertUIWidthToTime without rounding: 9 frames at zoom 0.5 is 9 * 22 *
            // 0.5 = 99 px.
            return time * ONE_FRAME_WIDTH * zoom;
        }

        /// <summary>
        /// frame转界面上并取整
        /// 可以使界面便于对齐
        /// 例如，zoom=1.0，宽度410的界面元素转换回帧后是19
        /// 再从帧转换回界面的宽度就是418
        /// </summary>
        /// <param name="zoom">当前缩放比率</param>
        /// <param name="width">界面元素的宽度</param>
        public static  double GetRoundUIWidthFromUIWidth(double zoom,double width)
        {
            // Rounds like ConvertUIWidthToTime and then converts back, so the result is always a
            // whole number of frames wide.
            return ConvertTimeToUIWidth(zoom, (long)Math.Round(width / ONE_FRAME_WIDTH / zoom));
        }

        /// <summary>
        /// 将界面上音频的db转换为对应的double值
        /// return double
        /// </summary>
        public static double AudioLevelToDouble(double db,double interval)
        {
            // 0 dB maps to interval / 2, and each additional 20 dB multiplies the result by ten.
            return Math.Pow(10.0, (db / 20.0)) * interval / 2;
        }

        public static double DoubleToAudioLevel(double d,double interval)
        {
            double result=0.0;
            if (interval > 0)
            {
                // Inverse of AudioLevelToDouble: d = interval / 2 gives 0 dB; the sign of d is
                // dropped, and d = 0 gives negative infinity because Log10(0) is negative
                // infinity.
                result = 20 * System.Math.Log10(System.Math.Abs(2 * d / interval));
                // Levels are capped at 6 dB, about twice interval / 2; a non-positive interval
                // skips the calculation and returns 0.
                if (result > 6)
                    result = 6;
            }
           
            return result;
        } 
    }
}
