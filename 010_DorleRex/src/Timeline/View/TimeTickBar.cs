/*
 * Draws the time ruler above the timeline: short and long tick marks plus time labels.
 * HorizontalOffset, Zoom and FrameRate all trigger a redraw. On Loaded the ruler finds an ancestor
 * ScrollViewer named TimeBarContainer and redraws whenever it scrolls. Each render first picks a
 * label interval in frames whose labels are at least 120 pixels apart. It then picks a tick
 * interval at least 12 pixels wide that divides the label interval, so every label lands on a
 * tick. Only ticks inside the visible range are drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorleRex.Helper;
using DorleRex.Timeline.Helper;

namespace DorleRex.Timeline.View
{
    public class TimeTickBar : FrameworkElement
    {
        private const double TICK_SHOW_INTERVAL_MIN_WIDTH = 12;
        private const double TIME_SHOW_INTERVAL_MIN_WIDTH = 120;
        /// <summary>
        /// One brush shared by every instance; it is frozen in Loaded.
        /// </summary>
        private static readonly Brush textBrush = new SolidColorBrush(Color.FromRgb(0x77, 0x77, 0x77));

        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register(
            "HorizontalOffset", typeof(double), typeof(TimeTickBar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            "Zoom", typeof(double), typeof(TimeTickBar),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty FrameRateProperty = DependencyProperty.Register(
            "FrameRate", typeof(double), typeof(TimeTickBar),
            new FrameworkPropertyMetadata(29.97, FrameworkPropertyMetadataOptions.AffectsRender));

        protected Pen tickPen;
        protected double tickPenWidth = 1.0;
        protected ScrollViewer parentContainer = null;

        /// <summary>
        /// Candidate label spacings, applied in seconds, minutes or hours depending on scale.
        /// </summary>
        private List<uint> timeStringShowInterval = new List<uint> { 1, 2, 5, 10, 20, 30, 60 };

        public TimeTickBar()
        {
            this.Loaded += new RoutedEventHandler(TickCanvas_Loaded);
            this.Unloaded += new RoutedEventHandler(TickCanvas_Unloaded);
            this.SnapsToDevicePixels = true;
        }

        /// <summary>
        /// Get or set the HorizontalOffset.
        /// </summary>
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public double Zoom
        {
            set { SetValue(ZoomProperty, value); }
            get { return (double)GetValue(ZoomProperty); }
        }
        public double FrameRate
        {
            set { SetValue(FrameRateProperty, value); }
            get { return (double)GetValue(FrameRateProperty); }
        }
        private void TickCanvas_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parentContainer != null)
            {
                parentContainer.ScrollChanged -= parentContainer_ScrollChanged;
            }
        }
        private void TickCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            PickTimeTickBrush();
            textBrush.Freeze();
            // If no such ancestor is found, the ruler gets no scroll notifications, and drawing
            // falls back to its own RenderSize width as the visible width.
            parentContainer = FrameworkElementExtension.FindParentFromName("TimeBarContainer", this) as ScrollViewer;
            if (parentContainer != null)
            {
                parentContainer.ScrollChanged += parentContainer_ScrollChanged;
            }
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

        private static List<uint> CalcCommonFactors(uint uintValue)
        {
            List<uint> list = new List<uint>();
            // Returns every divisor of the value in ascending order, not common factors of two
            // numbers. Each found divisor u adds its pair value/u and lowers the upper bound to
            // that pair. For 12 this yields 1,12, then 2,6, then 3,4, stopping at u = 4, and sorts
            // to 1,2,3,4,6,12. A perfect square adds its root once (9 gives 1,3,9), and 0 gives an
            // empty list.
            for (uint u32 = uintValue, u = 1; u32 > 0 && u <= u32; u32--, u++) {
                if (uintValue%u == 0) {
                    list.Add(u);
                    uint c = uintValue/u;
                    if (c != u) {
                        list.Add(c);
                    }
                    u32 = c;
                }
            }
            list.Sort();
            return list;
        }

        //以时间为单位，计算此瞬间显示的最小刻度间隔
        protected long GetFrameCountOfTimeShowInterval()
        {
            uint uiFps = (uint)Math.Ceiling(FrameRate);
            double oneFrameWidth = TimeLineConstant.ONE_FRAME_WIDTH * Zoom;
            // The fewest frames that span 120 pixels; if that fits inside one second's worth of
            // frames, labels go every second. At 29.97 fps (rounded up to 30) and zoom 1 this is
            // ceil(120 / 22) = 6, so the result is 30.
            long iMinFramesForTimeShow = (long)Math.Ceiling(TIME_SHOW_INTERVAL_MIN_WIDTH / oneFrameWidth);
            if (iMinFramesForTimeShow <= uiFps) {
                return uiFps;
            }
            // Otherwise the span is truncated to whole seconds, and the loop below finds i, the
            // largest power of 60 not exceeding it. For example, 150 seconds gives i = 1 because
            // 150 / 60 = 2.5.
            uint uiSecondForTimeShow = (uint)(iMinFramesForTimeShow / uiFps);
            double dTemp = uiSecondForTimeShow;
            uint i = 0;
            while (true) {
                dTemp = dTemp / 60;
                if (dTemp < 1) {
                    break;
                }
                i++;
            }
            double dInterval = 0;
            for (uint j = i; j < uint.MaxValue; j++) {
                double pow = Math.Pow(60, j);
                dInterval = uiSecondForTimeShow / pow;
                // The span expressed in units of 60^j is rounded up to the next candidate spacing.
                // At zoom 0.01 (0.22 pixels per frame) and 30 fps, 546 frames is 18 seconds, which
                // becomes 20, giving 600 frames. A 150-second span is 2.5 minutes, which becomes
                // 5, giving 5 * 30 * 60 = 9000 frames.
                if (dInterval >= timeStringShowInterval[0] && dInterval <= 60) {
                    foreach (uint time in timeStringShowInterval) {
                        if (time >= dInterval) {
                            return time * uiFps * (long)pow;
                        }
                    }
                }
            }
            return -1;
        }

        //以帧为单位，计算此瞬间显示大刻度的间隔，确一定会包含显示时间间隔的整数倍。
        protected long GetFrameCountOfTickShowInterval(long timeShowInterval)
        {
            uint uiFps = (uint)Math.Ceiling(FrameRate);
            double oneFrameWidth = TimeLineConstant.ONE_FRAME_WIDTH * Zoom;
            // The fewest frames that span 12 pixels. When this fits within a second, the smallest
            // divisor of the rounded fps that is at least this many frames is chosen; at zoom 1
            // that is 1 frame, or 22 pixels. Because the label interval is then the fps itself, it
            // is a multiple of the tick interval.
            long iMinFramesForTickShow = (long)Math.Ceiling(TICK_SHOW_INTERVAL_MIN_WIDTH / oneFrameWidth);
            if (iMinFramesForTickShow <= uiFps) {
                List<uint> commonFactors1 = CalcCommonFactors(uiFps);
                foreach (uint common in commonFactors1) {
                    if (common >= iMinFramesForTickShow) {
                        return common;
                    }
                }
            } else {
                // For larger scales, ticks are whole-second multiples whose second count divides
                // the label interval's seconds. With a 600-frame label interval at 30 fps, the
                // divisors of 20 are tried: 30 frames is under the 55 needed, and 60 is not, so
                // ticks fall every 2 seconds.
                List<uint> commonFactors2 = CalcCommonFactors((uint)(timeShowInterval / uiFps));
                foreach (uint common in commonFactors2) {
                    long iPossibleTickTimeCount = common * uiFps;
                    if (iPossibleTickTimeCount >= iMinFramesForTickShow) {
                        return iPossibleTickTimeCount;
                    }
                }
            }
            return -1;
        }
        protected string CreateTimeText(long frames)
        {
            // Splits a frame position into hours, minutes, seconds and leftover frames, printing
            // from the first non-zero unit down. The frame part appears only when non-zero. At 30
            // fps, 1830 frames is 61 seconds, which prints "1m1s". Frame 0 has no non-zero unit
            // and yields an empty string.
            double start = frames / FrameRate;
            uint totalSeconds = (uint)start;

            List<uint> values = new List<uint> { 0, 0, 0, 0 };
            values[0] = totalSeconds / 3600;
            values[1] = (totalSeconds % 3600) / 60;
            values[2] = totalSeconds % 60;
            values[3] = (uint)((start - totalSeconds) * FrameRate);

            string str = string.Empty;
            int firstIndex = int.MaxValue;
            for (int i = 0; i < values.Capacity; ++i) {
                if (values[i] > 0) {
                    firstIndex = i;
                    break;
                }
            }
            if (firstIndex <= 0) {
                str += values[0] + "h";
            }
            if (firstIndex <= 1) {
                str += values[1] + "m";
            }
            if (firstIndex <= 2) {
                str += values[2] + "s";
            }
            if (firstIndex <= 3 && values[3] != 0) {
                str += values[3] + "f";
            }
            return str;
        }

        protected virtual void DrawTimeBar(DrawingContext dc)
        {
            // Nothing is drawn for a non-positive rate or zoom, or when either interval search
            // reports -1.
            if (FrameRate <= 0 || Zoom <= 0)
            {
                return;
            }
            //显示时间的间隔
            long timeShowInterval = GetFrameCountOfTimeShowInterval();
            if (timeShowInterval < 0)
            {
                return;
            }

            //显示长线的间隔
            long tickShowInterval = GetFrameCountOfTickShowInterval(timeShowInterval);
            if (tickShowInterval < 0)
            {
                return;
            }

            // The guideline list is built only when device-pixel snapping is on; each tick adds
            // its x plus half the pen width.
            DoubleCollection pixelSnappingGuidelinesX = this.SnapsToDevicePixels ? new DoubleCollection() : null;
            double halfPenWidth = tickPenWidth / 2;

            double drawLongTickDistance = tickShowInterval * TimeLineConstant.ONE_FRAME_WIDTH * Zoom;

            double width = this.ActualWidth;
            // Starts at the tick at or just left of the offset. With offset 1000 and a 44-pixel
            // spacing, index 22 (x = 968) is skipped and drawing begins at index 23 (x = 1012).
            // The tick at x = 0 is never drawn. Drawing stops once x passes the visible right edge
            // or the control's own width.
            for (int iTick = (int)(this.HorizontalOffset / drawLongTickDistance); iTick <= int.MaxValue; iTick++)
            {
                double x = iTick * drawLongTickDistance;
                long tick = iTick * tickShowInterval;
                if (x == 0 || x < this.HorizontalOffset)
                {
                    continue;
                }
                double parentWidth = parentContainer != null ? parentContainer.ActualWidth : this.RenderSize.Width;

                if (x > (this.HorizontalOffset + parentWidth) || x > width)
                {
                    break;
                }
                // Ticks on a label boundary are 10 pixels tall; the rest are 5. Labels are centred
                // on their tick just below it, and x is truncated to whole pixels.
                double height = (tick % timeShowInterval == 0) ? 10 : 5;

                Point p = new Point((int)x, 0);
                Point p1 = new Point((int)x, height);
                if (this.SnapsToDevicePixels)
                {
                    pixelSnappingGuidelinesX.Add(p.X + halfPenWidth);
                }

                dc.DrawLine(this.tickPen, new Point((int)x, 0), new Point((int)x, height));
                if ((tick % timeShowInterval == 0))
                {
                    FormattedText ft = new FormattedText(CreateTimeText(tick), System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, textBrush);
                    dc.DrawText(ft, new Point(x - ft.Width / 2, 11));
                }
            }

            if (this.SnapsToDevicePixels)
            {
                this.VisualXSnappingGuidelines = pixelSnappingGuidelinesX;
            }
        }

        private void PickTimeTickBrush()
        {
            // A new pen is built and frozen on each Loaded, using the tickPenWidth in effect at
            // that moment.
            tickPen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444444")), this.tickPenWidth);
            tickPen.Freeze();
        }
    }
}
