/*
 * Draws a horizontal time ruler: ticks along the top edge and hh:mm:ss labels under the longer
 * ones, on a timeline where one frame spans ONE_FRAME_WIDTH pixels times Zoom. On each render it
 * first picks a label interval that keeps labels at least 120 px apart, then a tick interval that
 * divides it, so every label lands on a tick. Only the span from HorizontalOffset to the visible
 * right edge is drawn. Redraws come from changes to the three dependency properties and from
 * scrolling of an ancestor ScrollViewer named TimeBarContainer, hooked on Loaded and released on
 * Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using DorleRex.Helper;
using System.Collections.Generic;
using System.Text;
using DorleRex.Subtitle.View;
using System.Globalization;

namespace DorleRex.Subtitle.View
{
    public class TimeTickBar : FrameworkElement
    {
        //主画布的横线偏移
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }
        /// <summary>
        /// Scroll position in pixels; ticks left of it are skipped, and AffectsRender makes any
        /// change redraw the bar.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(TimeTickBar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        //刻度条缩放值
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }
        /// <summary>
        /// Multiplier on ONE_FRAME_WIDTH; zero or negative values make DrawTimeBar draw nothing.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(TimeTickBar),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        //视频帧率
        public double FrameRate
        {
            get { return (double)GetValue(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }
        /// <summary>
        /// Frames per second; the interval maths rounds it up to whole frames per second, while
        /// label text divides by the exact value.
        /// </summary>
        public static readonly DependencyProperty FrameRateProperty =
            DependencyProperty.Register("FrameRate", typeof(double), typeof(TimeTickBar),
            new FrameworkPropertyMetadata(29.97, FrameworkPropertyMetadataOptions.AffectsRender));




        //刻度条宽度
        protected double tickPenWidth = 1;
        /// <summary>
        /// Created and frozen in PickTimeTickBrush during Loaded, so it is null before the control
        /// first loads.
        /// </summary>
        protected System.Windows.Media.Pen tickPen;


        //刻度最小显示间隔(此值应为ONE_FRAME_WIDTH*n,n=1,2,3...)
        const double TICK_SHOW_INTERVAL_MIN_WIDTH = 12;
        //时间文本最小显示间隔
        const double TIME_SHOW_INTERVAL_MIN_WIDTH = 120;
        //显示时间文本时的间隔列表
        List<uint> timeStringShowInterval = new List<uint> { 1, 2, 5, 10, 20, 30, 60 };


        //查找其所属的ScrollViewer用
        protected ScrollViewer parentContainer;

        public TimeTickBar()
        {
            Loaded += new RoutedEventHandler(TickCanvas_Loaded);
            Unloaded += new RoutedEventHandler(TickCanvas_Unloaded);

            // With this set, DrawTimeBar also collects an X guideline for each tick it draws.
            this.SnapsToDevicePixels = true; 
        }

        void TickCanvas_Unloaded(object sender, RoutedEventArgs e)
        {
            //退出时移除事件监听
            if (parentContainer != null)
            {
                parentContainer.ScrollChanged -= new ScrollChangedEventHandler(parentContainer_ScrollChanged);
            }
        }

        void TickCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            PickTimeTickBrush();

            //查找包装的ScrollViewer
            parentContainer = FrameworkElementExtension.FindParentFromName("TimeBarContainer", this) as ScrollViewer;
            //添加事件监听，当ScrollViewer发生滚动时，会发出通知
            if (parentContainer != null)
            {
                // If no TimeBarContainer ScrollViewer is found, no scroll hook is added and
                // DrawTimeBar uses this element's own width as the visible range.
                parentContainer.ScrollChanged += new ScrollChangedEventHandler(parentContainer_ScrollChanged);
            }

            //重绘
            this.InvalidateVisual();
        }

        void parentContainer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            DrawTimeBar(dc);
        }

        /// <summary>
        /// 计算一个数的所有约数
        /// </summary>
        /// <param name="uintValue"></param>
        /// <returns></returns>
        static List<uint> CalcCommonFactors(uint uintValue)
        {
            List<uint> factors = new List<uint>();
            // Pairs each divisor j with its cofactor z and, on every hit, lowers the bound i to z
            // so j stops near the square root; for 30 the hits are (1,30), (2,15), (3,10), (5,6),
            // sorted to 1,2,3,5,6,10,15,30. An input of 0 never enters the loop and yields an
            // empty list, which callers treat as failure.
            for (uint i = uintValue, j = 1; i > 0 && j <= i; i--, j++)
            {
                if (uintValue % j == 0)
                {
                    factors.Add(j);
                    uint z = uintValue / j;
                    // A square's root, such as 6 for 36, is added only once.
                    if (z != j)
                    {
                        factors.Add(z);
                    }
                    i = z;
                }
            }
            factors.Sort();
            return factors;
        }


        /// <summary>
        /// 计算出文本显示比较合理的时间间隔
        /// </summary>
        /// <returns>frame count</returns>
        protected long GetFrameCountOfTimeShowInterval()
        {
            // Whole frames per second, e.g. 30 for 29.97 fps; every label interval returned here
            // is a multiple of this count.
            uint frameCountOfOneSecond = (uint)Math.Ceiling(FrameRate);
            double frameWidthWithZoom = TimeLineConstant.ONE_FRAME_WIDTH * Zoom;

            //计算理论显示间隔(距离)对应的time长度
            long theoryShowInterval = (long)Math.Ceiling(TIME_SHOW_INTERVAL_MIN_WIDTH / frameWidthWithZoom);
            // The smallest frame span that is 120 px wide at this zoom; e.g. zoom 1 gives ceil(120
            // / 22) = 6 frames, within one second, so labels appear every second.
            if (theoryShowInterval <= frameCountOfOneSecond)
            {
                return frameCountOfOneSecond;
            }

            //转换为s
            uint seconds = (uint)(theoryShowInterval / frameCountOfOneSecond);
            //计算1,60,3600三个量里最合适的倍数
            double value = seconds;
            uint times = 0;
            // Counts how often seconds can be divided by 60, choosing seconds (0), minutes (1) or
            // hours (2) as the label unit; 181 s gives 1.
            while ((value /= 60.0) >= 1.0)
            {
                times++;
            }

            //选择时间文本区间
            //手动从次方数开始尝试
            double showIntervalTimeValue = 0.0;
            // In that unit the first step from timeStringShowInterval (1, 2, 5, 10, 20, 30, 60)
            // not below the scaled value wins; e.g. zoom 0.001 at 30 frames per second needs 5455
            // frames, which is 181 s or 3.02 minutes, so the step is 5 minutes, 5 * 30 * 60 = 9000
            // frames.
            for (uint i = times; i < UInt32.MaxValue; i++)
            {
                double n = Math.Pow(60.0, i);
                showIntervalTimeValue = (double)seconds / n;
                if (showIntervalTimeValue >= timeStringShowInterval[0] && showIntervalTimeValue <= 60.0)
                {
                    //求出比较合适的一个显示间隔
                    foreach (uint x in timeStringShowInterval)
                    {
                        if (x >= showIntervalTimeValue)
                        {
                            return x * frameCountOfOneSecond * (long)n;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取到刻度（时间刻度竖线）显示间隔
        /// </summary>
        /// <param name="timeShowInterval">时间文本显示间隔</param>
        /// <returns></returns>
        protected long GetFrameCountOfTickShowInterval(long timeShowInterval)
        {
            uint frameCountOfOneSecond = (uint)Math.Ceiling(FrameRate);
            double frameWidthWithZoom = TimeLineConstant.ONE_FRAME_WIDTH * Zoom;

            //计算理论显示间隔(距离)对应的time长度
            long theoryShowInterval = (long)Math.Ceiling(TICK_SHOW_INTERVAL_MIN_WIDTH / frameWidthWithZoom);
            // Ticks need at least 12 px each; e.g. zoom 1 gives ceil(12 / 22) = 1 frame and zoom
            // 0.1 gives ceil(12 / 2.2) = 6 frames.
            if (theoryShowInterval <= frameCountOfOneSecond)
            {
                //计算frameCountOfOneSecond的公因子
                List<uint> commonFactors = CalcCommonFactors(frameCountOfOneSecond);

                if (commonFactors.Count == 0)
                {
                    return -1;
                }
                // The first divisor of the per-second frame count that meets the minimum is used,
                // e.g. 6 from 1,2,3,5,6,10,15,30; it divides one second, and labels fall on
                // whole-second multiples, so each label position is also a tick.
                foreach (uint v in commonFactors)
                {
                    if (v >= theoryShowInterval)
                    {
                        return v;
                    }
                }
            }
            else
            {
                //通过公因子来计算
                List<uint> commonFactors = CalcCommonFactors((uint)(timeShowInterval / frameCountOfOneSecond));
                if (commonFactors.Count == 0)
                {
                    return -1;
                }
                // Longer ticks are whole-second multiples that divide the label interval; e.g.
                // zoom 0.01 needs 55 frames, a 600-frame label step is 20 s with divisors
                // 1,2,4,5,10,20, and 2 * 30 = 60 is the first to reach 55.
                foreach (uint num in commonFactors)
                {
                    long interval = num * frameCountOfOneSecond;
                    if (interval >= theoryShowInterval)
                    {
                        return interval;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 根据frame数目，生成界面要显示的时间文本[hh:mm:ss]
        /// </summary>
        /// <param name="frames">帧数</param>
        /// <returns>时间文本</returns>
        protected string CreateTimeText(long frames)
        {
            // Uses the exact frame rate, so 1800 frames at 29.97 fps is about 60.06 s and,
            // truncated to whole seconds, reads 00:01:00.
            double seconds = (double)frames / FrameRate;
            uint uintSec = (uint)seconds;

            //小时，分钟，秒，帧
            List<uint> times = new List<uint>() { 0, 0, 0, 0 };
            times[0] = uintSec / 3600;
            times[1] = (uintSec % 3600) / 60;
            times[2] = (uintSec % 60);
            //计算帧数
            times[3] = (uint)(((double)seconds - uintSec) * FrameRate);

            StringBuilder sb = new StringBuilder();
            //格式为"hh:mm:ss"
            int validTimePosition;
            for (validTimePosition = 0; validTimePosition < times.Capacity; validTimePosition++)
            {
                if (times[validTimePosition] > 0)
                {
                    break;
                }
            }
            // Only hours, minutes and seconds reach the text, each padded to two digits.
            sb.AppendFormat(CultureInfo.CurrentCulture, "{0:00}{1}{2:00}{1}{3:00}", times[0], ":", times[1], times[2]);
            return sb.ToString();

        }

        /// <summary>
        /// 绘制刻度条
        /// </summary>
        /// <param name="dc"></param>
        protected virtual void DrawTimeBar(DrawingContext dc)
        {
            // Non-positive rate or zoom would make the interval maths meaningless, so nothing is
            // drawn.
            if (FrameRate <= 0 || Zoom <= 0)
            {
                return;
            }
            //显示时间文本的frame间隔
            long frameCountOfTimeShowInterval = GetFrameCountOfTimeShowInterval();
            // Either interval helper returns -1 when it finds no interval, which also stops
            // drawing.
            if (frameCountOfTimeShowInterval < 0)
            {
                return;
            }

            //显示刻度的frame间隔
            long frameCountOfTickShowInterval = GetFrameCountOfTickShowInterval(frameCountOfTimeShowInterval);
            if (frameCountOfTickShowInterval < 0)
            {
                return;
            }

            //获取当前视角内横刻度标尺针对DPI缩放的参考点集合
            DoubleCollection snapshots = SnapsToDevicePixels ? new DoubleCollection() : null;
            // Each guideline sits at the centre of the pen's stroke, half its width to the right
            // of the tick's X.
            double halfOfPenWitdh = tickPenWidth / 2;

            //绘制因子
            double factor = (frameCountOfTickShowInterval * TimeLineConstant.ONE_FRAME_WIDTH * Zoom);
            double theWidth = ActualWidth;
            // Starts at the last tick at or left of the scroll offset and stops through the
            // right-edge break.
            for (int i = (int)(HorizontalOffset / factor); i <= Int32.MaxValue; i++)
            {
                //计算此时刻度标尺标记的帧数量
                double ui = factor * i;
                // Tick index times tick interval is the frame this tick marks, e.g. index 5 with
                // 6-frame ticks marks frame 30.
                long showFrameTimeCode = i * frameCountOfTickShowInterval;

                //修改重影问题
                if (ui == 0)
                {
                    // Index 0 is reached only while HorizontalOffset is below one tick spacing;
                    // its tick and label are drawn before the left-edge check, with the label
                    // starting at x = 0 rather than centred on it.
                    if (tickPen != null)
                    {
                        dc.DrawLine(tickPen, new Point((int)ui, 0), new Point((int)ui, 14));
                        //绘制时间文本
                        string txt = CreateTimeText(showFrameTimeCode);
                        SolidColorBrush foreBrush = new SolidColorBrush(Color.FromArgb(77, 255, 255, 255));
                        FormattedText text = new FormattedText(
                            txt,
                            CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface("Segoe UI"),
                            10, foreBrush
                        );
                        dc.DrawText(text, new Point(ui, 17));
                    }
                    continue;
                }

                //不绘制缩放后检视窗口之左的刻度标记
                if (ui < HorizontalOffset)
                    continue;

                //如果位置超出了当前可见界面，直接返回
                double rightPosition = parentContainer != null ? parentContainer.ActualWidth : this.RenderSize.Width;
                // The loop ends at the first tick past the visible right edge (offset plus
                // container width) or past this element's own width.
                if (ui > HorizontalOffset + rightPosition || ui > theWidth)
                    break;

                // Labelled ticks are 14 px long and the others 7 px.
                double toPos = showFrameTimeCode % frameCountOfTimeShowInterval == 0 ? 14 : 7;
                Point start = new Point((int)ui, 0);
                Point end = new Point((int)ui, toPos);

                //绘制
                if (SnapsToDevicePixels)
                    snapshots.Add(start.X + halfOfPenWitdh);
                dc.DrawLine(tickPen, new Point((int)ui, 0), new Point((int)ui, toPos));

                //绘制时间文本
                if (showFrameTimeCode % frameCountOfTimeShowInterval == 0)
                {
                    // Labels are white at alpha 77 of 255, Segoe UI size 10, placed 17 px from the
                    // top so they sit below the 14 px ticks.
                    string txt = CreateTimeText(showFrameTimeCode);
                    SolidColorBrush foreBrush = new SolidColorBrush(Color.FromArgb(77, 255, 255, 255));
                    FormattedText text = new FormattedText(
                        txt,
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Segoe UI"),
                        10, foreBrush
                    );

                    //时间文本右边的位置在界面内部时，居中
                    if (ui + text.Width / 2 > HorizontalOffset + rightPosition)
                    {
                        // A label whose centred right half would pass the visible right edge is
                        // drawn ending at the tick instead.
                        dc.DrawText(text, new Point(ui - text.Width, 17));
                    }
                    else
                    {
                        // Centred under the tick while its right half still fits inside the
                        // visible area.
                        dc.DrawText(text, new Point(ui - text.Width / 2, 17));
                    }
                }
            }

            //更新当前视角内横刻度标尺针对DPI缩放的参考点集合
            if (this.SnapsToDevicePixels)
                VisualXSnappingGuidelines = snapshots;
        }

        //选择刻度线颜色
        void PickTimeTickBrush()
        {
            // The pen is frozen, so it cannot be changed afterwards and is shared by every
            // DrawLine call.
            tickPen = new System.Windows.Media.Pen(new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#4A4A4A")), tickPenWidth);
            tickPen.Freeze();
        }
    }
}
