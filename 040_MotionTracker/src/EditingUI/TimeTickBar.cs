/*
 * Draws a horizontal time ruler of short and long tick marks with time labels such as "1m1s" or
 * "1s15f", spaced according to Zoom and FrameRate. On each render, DrawTimeBar gets the label step
 * in frames from GetFrameCountOfTimeShowInterval, then a tick step that evenly divides it from
 * GetFrameCountOfTickShowInterval. It then draws only the ticks between HorizontalOffset and the
 * visible width. When the element loads, it builds a frozen pen and finds a parent ScrollViewer
 * whose scrolling triggers a redraw; the handler is detached again on unload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    public class TimeTickBar : FrameworkElement
    {
        /// <summary>
        /// 水平滚动条滚动区域偏移量的Bindable Dependency Property
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(TimeTickBar), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Scale factor on the pixel width of one frame, with a default of 1. Like the other two
        /// properties it uses AffectsRender, so any change redraws the ruler. DrawTimeBar draws
        /// nothing when Zoom is zero or negative.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(TimeTickBar), new FrameworkPropertyMetadata((double)1, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// 视频帧率的Bindable Dependency Property
        /// </summary>
        public static readonly DependencyProperty FrameRateProperty = DependencyProperty.Register("FrameRate", typeof(double), typeof(TimeTickBar), new FrameworkPropertyMetadata(29.97, FrameworkPropertyMetadataOptions.AffectsRender));

        protected Pen tickPen;

        protected double tickPenWidth = 1;

        /// <summary>
        /// Ancestor viewer found on load. Its ActualWidth bounds the drawn range; when it is null,
        /// the element's own RenderSize width is used instead.
        /// </summary>
        protected ScrollViewer parentContainer;

        /// <summary>
        /// 刻度线显示间隔的最小宽度
        /// </summary>
        private const double TICK_SHOW_INTERVAL_MIN_WIDTH = 12.0;

        /// <summary>
        /// 时间串显示间隔的最小宽度
        /// </summary>
        private const double TIME_SHOW_INTERVAL_MIN_WIDTH = 120.0;

        /// <summary>
        /// 时间串的显示间隔，支持的列表
        /// </summary>
        private List<UInt32> timeStringShowInterval = new List<UInt32>() { 1, 2, 5, 10, 20, 30, 60 };

        /// <summary>
        /// CTOR
        /// </summary>
        public TimeTickBar()
        {
            // Tying the ScrollChanged subscription to Loaded and Unloaded means the parent viewer
            // stops calling the ruler once it leaves the tree.
            Loaded += new RoutedEventHandler(TickCanvas_Loaded);
            Unloaded += new RoutedEventHandler(TickCanvas_Unloaded);

            // With snapping on, DrawTimeBar collects each tick X and assigns the list to
            // VisualXSnappingGuidelines.
            this.SnapsToDevicePixels = true;
        }

        /// <summary>
        /// 获取或设置水平滚动条滚动区域偏移量
        /// </summary>
        public double HorizontalOffset
        {
            get
            {
                return (double)GetValue(HorizontalOffsetProperty);
            }

            set
            {
                SetValue(HorizontalOffsetProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置Zoom
        /// </summary>
        public double Zoom
        {
            get
            {
                return (double)GetValue(ZoomProperty);
            }

            set
            {
                SetValue(ZoomProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置视频帧率
        /// </summary>
        public double FrameRate
        {
            get
            {
                return (double)GetValue(FrameRateProperty);
            }

            set
            {
                SetValue(FrameRateProperty, value);
            }
        }

        /// <summary>
        /// 销毁事件的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TickCanvas_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (parentContainer != null)
            {
                parentContainer.ScrollChanged -= parentContainer_ScrollChanged;
            }
        }

        /// <summary>
        /// 加载事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TickCanvas_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            PickTimeTickBrush();

            // The as cast yields null when the result is not a ScrollViewer; the ruler then gets
            // no scroll notifications.
            parentContainer = FrameworkElementExtension.FindParentFromName("TimeBarContainer", this) as ScrollViewer;
            if (parentContainer != null)
            {
                parentContainer.ScrollChanged += parentContainer_ScrollChanged;
            }
        }

        /// <summary>
        /// 父容器滚动事件的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void parentContainer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The drawn range depends on the scroll position and the viewer's width, so any scroll
            // or viewport change must run OnRender again.
            this.InvalidateVisual();
        }

        /// <summary>
        /// 绘制时间轴
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {

            base.OnRender(dc);

            DrawTimeBar(dc);
        }

        /// <summary>
        /// 计算所有因数
        /// </summary>
        /// <param name="uintValue"></param>
        /// <returns></returns>
        private static List<UInt32> CalcCommonFactors(UInt32 uintValue)
        {
            var commonFactors = new List<UInt32>();
            // Walks j up from 1 while i shrinks. Each divisor j adds itself and its partner value
            // / j, and i is pulled down to that partner, so the search ends once j passes it. For
            // 30 the pairs are 1/30, 2/15, 3/10 and 5/6, after which j = 6 exceeds i = 5. A value
            // of 0 fails i > 0 at once and gives an empty list.
            for (UInt32 i = uintValue, j = 1; i > 0 && j <= i; i--, j++)
            {
                if ((uintValue % j) == 0)
                {
                    commonFactors.Add(j);

                    var tmp = uintValue / j;
                    if (tmp != j)
                    {
                        commonFactors.Add(tmp);
                    }
                    i = tmp;
                }
            }

            // Pairs arrive small, large, small, large, so sorting gives the ascending order that
            // both callers need when they take the first divisor that is large enough. For 30 this
            // is 1, 2, 3, 5, 6, 10, 15, 30.
            commonFactors.Sort();

            return commonFactors;
        }

        /// <summary>
        /// 计算时间串显示的时间间隔
        /// </summary>
        /// <returns></returns>

        protected long GetFrameCountOfTimeShowInterval()
        {
            // Frames per second rounded up, so 29.97 becomes 30; every interval is counted in
            // these frames.
            UInt32 intFrames1 = (UInt32)Math.Ceiling(FrameRate);

            //计算 > 时间串显示间隔的最小宽度 的1秒钟的最小刻度数
            double lengthOfTickInterval = TimeLineConstant.ONE_FRAME_WIDTH * Zoom;
            // This is the fewest frames that span 120 px. If one frame is 2 px wide at the current
            // zoom, that is 60 frames.
            long minTickNumberCombineSecond = (long)Math.Ceiling(TIME_SHOW_INTERVAL_MIN_WIDTH / lengthOfTickInterval);
            if (minTickNumberCombineSecond <= intFrames1)
            {
                //现有 1 秒钟的刻度数 比 显示间隔的标准 要足够长，那么，时间串的显示间隔就为 1seconds
                return intFrames1;
            }

            // Truncating division gives the whole seconds in that span: 60 frames at 30 fps gives
            // 2.
            UInt32 intMultipleFactor = (UInt32)(minTickNumberCombineSecond / intFrames1);
            double timeSpanOrder = intMultipleFactor;

            UInt32 byondMaxTimeShowIntervalOrderIndex = 0;
            //首先，计算阶数。当除以60时，如果 >= 1.0 的话，表示需要提升阶数
            while (true)
            {
                // Each division by 60 that still leaves at least 1 raises the level (seconds,
                // minutes, hours). For example, 70 gives 1.17, which is level 1, and the next
                // division drops below 1 and stops.
                timeSpanOrder = timeSpanOrder / 60;
                if (timeSpanOrder >= 1.0)
                {
                    byondMaxTimeShowIntervalOrderIndex++;
                }
                else
                {
                    break;
                }
            }

            //然后，循环当前阶数，计算

            double matchedBaseValue = 0;
            //for循环的优点是，当匹配时，可以直接返回
            for (UInt32 iCounter = byondMaxTimeShowIntervalOrderIndex; iCounter < UInt32.MaxValue; iCounter++)
            {
                var levelOrderFactor = Math.Pow(60, iCounter);

                // Because the level loop stopped before the quotient fell below 1, the base lies
                // between 1 and 60 at the first level tried, so that iteration matches.
                matchedBaseValue = intMultipleFactor / levelOrderFactor;

                if ((matchedBaseValue >= timeStringShowInterval[0]) && (matchedBaseValue <= 60))
                {
                    foreach (var item in timeStringShowInterval)
                    {
                        if (item >= matchedBaseValue)
                        {
                            // Takes the first allowed step (1, 2, 5, 10, 20, 30 or 60) that is not
                            // below the base and converts it back to frames. A base of 2 gives 2 ×
                            // 30 = 60 frames, and 70 seconds gives a step of 2 at level 1, which
                            // is 3600 frames. The result is always a multiple of intFrames1.
                            return (item * intFrames1) * (long)levelOrderFactor;
                        }
                    }
                }
            }

            //如果实在是匹配不了，也无语了。。。

            return -1;
        }

        /// <summary>
        /// 计算刻度线显示的时间间隔
        /// </summary>
        /// <param name="timeShowInterval">时间串显示的时间间隔</param>
        /// <returns></returns>
        protected long GetFrameCountOfTickShowInterval(long timeShowInterval)
        {

            UInt32 intFrames1 = (UInt32)Math.Ceiling(FrameRate);


            //计算 > 刻度线显示间隔的最小宽度 的1秒钟的最小刻度数
            double lengthOfTickInterval = TimeLineConstant.ONE_FRAME_WIDTH * Zoom;
            // This is the fewest frames that span 12 px; at 2 px per frame that is 6.
            long minTickNumberCombineSecond = (long)Math.Ceiling(TICK_SHOW_INTERVAL_MIN_WIDTH / lengthOfTickInterval);
            if (minTickNumberCombineSecond <= intFrames1)
            {
                //现有 1 秒钟的刻度数 比 显示间隔的标准 要足够长，那么刻度线的显示间隔即为 1seconds，用相关的因数结合1秒钟的秒数
                //然后，寻找 大于等于 Maximum(少一个刻度，当前屏幕即不能充分显示，最多用一屏幕来显示公因数) 的值，返回
                foreach (var item in CalcCommonFactors(intFrames1))
                {

                    if (item >= minTickNumberCombineSecond)
                    {
                        return (long)item;
                    }
                }
            }
            else
            {
                //用时间间隔的帧数 和 帧数 来计算。因为，能被时间显示间隔的1分钟之内的秒数整除，也可以被 1秒钟的帧数 整除

                foreach (var item in CalcCommonFactors((UInt32)(timeShowInterval / intFrames1)))
                {
                    var multiValue = item * intFrames1;
                    if (multiValue >= minTickNumberCombineSecond)
                    {
                        return multiValue;
                    }
                }

            }

            //如果实在是匹配不了，也无语了。。。

            return -1;
        }

        /// <summary>
        /// 创建时间信息字符串描述
        /// </summary>
        /// <param name="frames"></param>
        /// <returns></returns>
        protected string CreateTimeText(long frames)
        {
            // The whole part of the seconds feeds hours, minutes and seconds, and the fraction is
            // turned back into a frame number.
            double timeValue = frames / FrameRate;
            UInt32 intValue = (UInt32)timeValue;
            var data = new System.Collections.Generic.List<UInt32>() { 0, 0, 0, 0 };
            //时
            data[0] = intValue / (60 * 60);
            //分
            data[1] = (intValue % (60 * 60)) / 60;
            //秒
            data[2] = intValue % 60;
            //帧
            data[3] = (UInt32)((timeValue - intValue) * FrameRate);

            //格式化输出
            string strText = string.Empty;

            //找到，第一个有效数据
            int beginIndex = int.MaxValue;
            // Leading zero fields are skipped, but once a field is shown every smaller one
            // follows. At 30 fps, 1830 frames prints "1m1s" and 108030 frames prints "1h0m1s".
            for (int iCounter = 0; iCounter < data.Capacity; iCounter++)
            {
                if (data[iCounter] > 0)
                {
                    beginIndex = iCounter;
                    break;
                }
            }

            // If all fields are zero, beginIndex stays int.MaxValue and the text is empty;
            // DrawTimeBar never asks for frame 0.
            if (beginIndex <= 0)
            {
                strText += (data[0].ToString() + "h");
            }

            if (beginIndex <= 1)
            {
                strText += (data[1].ToString() + "m");
            }

            if (beginIndex <= 2)
            {
                strText += (data[2].ToString() + "s");
            }

            //3级单位为帧，不为0时才显示
            if (beginIndex <= 3)
            {
                // Frames are shown only when non-zero: 45 frames at 30 fps gives "1s15f", while 60
                // frames gives "2s".
                if (data[3] != 0)
                {
                    strText += (data[3].ToString() + "f");
                }
            }

            return strText;
        }


        /// <summary>
        /// 绘制时间轴上的刻度线和时间串
        /// </summary>
        protected virtual void DrawTimeBar(System.Windows.Media.DrawingContext dc)
        {
            // A zero rate or zoom would divide by zero in the interval helpers.
            if (FrameRate <= 0 || Zoom <= 0)
            {
                return;
            }

            //<step - 1> 计算时间串显示的时间间隔
            long timeStringShowInterval = GetFrameCountOfTimeShowInterval();
            if (timeStringShowInterval < 0)
            {
                return;
            }

            //<step - 2> 计算刻度线显示的间隔
            long tickShowInterval = GetFrameCountOfTickShowInterval(timeStringShowInterval);
            if (tickShowInterval < 0)
            {
                return;
            }

            //<step - 3> 开始绘制 等间隔 的刻度线和 等间隔 的时间串
            var collection = this.SnapsToDevicePixels ? new DoubleCollection() : null;
            double halfWidthOfTickPen = tickPenWidth / 2;

            // This is the pixel distance between ticks: with 6-frame ticks at 2 px per frame, it
            // is 12 px.
            double actualLengthOfIntervalWidth = tickShowInterval * TimeLineConstant.ONE_FRAME_WIDTH * Zoom;

            var actualRenderWidth = this.ActualWidth;

            // Starts at the last tick at or left of HorizontalOffset, because the division
            // truncates. Ticks use the element's own coordinates, not offset-relative ones, and
            // only those inside the visible window are drawn.
            for (int iCounter = (int)(HorizontalOffset / actualLengthOfIntervalWidth); iCounter < Int32.MaxValue; iCounter++)
            {
                //最终渲染的刻度线横坐标位置            
                double tickIndexOnUI = actualLengthOfIntervalWidth * iCounter;
                //相应的 时间串起始绘制位置
                long timeStringIndexOnUI = (iCounter * tickShowInterval);

                // The origin gets no tick or label, which also keeps CreateTimeText from seeing
                // frame 0.
                if (tickIndexOnUI == 0)
                {
                    continue;
                }

                if (tickIndexOnUI < HorizontalOffset)
                {
                    continue;
                }

                double actualTimebarWidth = (parentContainer != null) ? parentContainer.ActualWidth : this.RenderSize.Width;

                //停止绘制条件成熟
                if (tickIndexOnUI > (HorizontalOffset + actualTimebarWidth) || tickIndexOnUI > actualRenderWidth)
                {
                    // Stops past either the visible window or the element's actual width,
                    // whichever comes first.
                    break;
                }

                //所绘制的刻度线长度
                double lengthOfTick = (timeStringIndexOnUI % timeStringShowInterval == 0) ? 14 : 7;
                // Label positions get 14 px ticks and the others 7 px. X is truncated to whole
                // pixels.
                Point startPoint = new Point((int)tickIndexOnUI, 0);
                Point endPoint = new Point((int)tickIndexOnUI, lengthOfTick);

                //记录topline位置信息
                if (this.SnapsToDevicePixels)
                {
                    collection.Add(startPoint.X + halfWidthOfTickPen);
                }

                //绘制tick
                dc.DrawLine(tickPen, new Point((int)tickIndexOnUI, 0), new Point((int)tickIndexOnUI, lengthOfTick));

                if (timeStringIndexOnUI % timeStringShowInterval == 0)
                {
                    //绘制 刻度线竖线测上对应的文本内容
                    FormattedText formattedText = new FormattedText(
                                    CreateTimeText(timeStringIndexOnUI),//显示文本
                                    System.Globalization.CultureInfo.CurrentCulture,
                                    System.Windows.FlowDirection.LeftToRight,
                                    new Typeface("Segoe UI"),
                                    10.0, //大小
                                    Brushes.White);//字体颜色

                    // The label is centred on its tick by shifting it half its measured width, and
                    // sits at y = 17, just below a long tick.
                    dc.DrawText(formattedText, new Point(tickIndexOnUI - formattedText.Width / 2.0, 17));

                }

                //如果对象处于显示状态，并且当前未绘制足够他的刻度线到渲染宽度，那么，循环继续
            }

            if (this.SnapsToDevicePixels)
            {
                this.VisualXSnappingGuidelines = collection;
            }
        }

        /// <summary>
        /// 获取 刻度线 和 时间串 的颜色画笔
        /// </summary>
        void PickTimeTickBrush()
        {
            // Built once from tickPenWidth; every tick is drawn with this single pen.
            tickPen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4A4A4A")), tickPenWidth);
            //冻结，是的缓存
            tickPen.Freeze();
        }

    }
}
