/*
 * Draws a horizontal ruler whose scale maps InnerLength pixels to InnerValue units, with value
 * zero at x = ZeroPointOffset. OnRender first picks a labelled interval: the smallest multiple of
 * 50 units that spans at least 40 pixels. It then draws ten ticks per interval leftward and
 * rightward from the zero point: a long labelled tick every tenth, a medium one every fifth and
 * short ones otherwise. With SnapsToDevicePixels on, tick positions are collected as snapping
 * guidelines so the thin lines align to device pixels.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelleVan.Common
{
    public class HorizontalRuler : FrameworkElement
    {
        #region ZeroPointOffset

        /// <summary>
        /// Pixel x at which value zero is drawn; ticks extend both ways from it, and a change
        /// redraws.
        /// </summary>
        public static readonly DependencyProperty ZeroPointOffsetProperty =
            DependencyProperty.Register("ZeroPointOffset", typeof(double), typeof(HorizontalRuler),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double ZeroPointOffset
        {
            get => (double)GetValue(ZeroPointOffsetProperty);
            set => SetValue(ZeroPointOffsetProperty, value);
        }

        #endregion

        #region OuterLength

        public static readonly DependencyProperty OuterLengthProperty =
            DependencyProperty.Register("OuterLength", typeof(double), typeof(HorizontalRuler),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double OuterLength
        {
            get => (double)GetValue(OuterLengthProperty);
            set => SetValue(OuterLengthProperty, value);
        }

        #endregion

        #region InnerLength

        public static readonly DependencyProperty InnerLengthProperty =
            DependencyProperty.Register("InnerLength", typeof(double), typeof(HorizontalRuler),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double InnerLength
        {
            get => (double)GetValue(InnerLengthProperty);
            set => SetValue(InnerLengthProperty, value);
        }

        #endregion

        #region InnerValue

        /// <summary>
        /// InnerValue / InnerLength gives units per pixel; a zero in either leaves the ruler blank.
        /// </summary>
        public static readonly DependencyProperty InnerValueProperty =
            DependencyProperty.Register("InnerValue", typeof(double), typeof(HorizontalRuler),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double InnerValue
        {
            get => (double)GetValue(InnerValueProperty);
            set => SetValue(InnerValueProperty, value);
        }

        #endregion

        #region RenderBrush

        public static readonly DependencyProperty RenderBrushProperty =
            DependencyProperty.Register("RenderBrush", typeof(Brush), typeof(HorizontalRuler),
            new PropertyMetadata(Brushes.Black));

        public Brush RenderBrush
        {
            get => (Brush)GetValue(RenderBrushProperty);
            set => SetValue(RenderBrushProperty, value);
        }

        #endregion

        #region RenderPenLong

        /// <summary>
        /// Pen for the labelled tick at every tenth position; RenderPenShort draws all the others.
        /// </summary>
        public static readonly DependencyProperty RenderPenLongProperty =
            DependencyProperty.Register("RenderPenLong", typeof(Pen), typeof(HorizontalRuler),
            new PropertyMetadata(null));

        public Pen RenderPenLong
        {
            get => (Pen)GetValue(RenderPenLongProperty);
            set => SetValue(RenderPenLongProperty, value);
        }

        #endregion

        #region RenderPenShort

        public static readonly DependencyProperty RenderPenShortProperty =
            DependencyProperty.Register("RenderPenShort", typeof(Pen), typeof(HorizontalRuler),
            new PropertyMetadata(null));

        public Pen RenderPenShort
        {
            get => (Pen)GetValue(RenderPenShortProperty);
            set => SetValue(RenderPenShortProperty, value);
        }

        #endregion

        /// <summary>
        /// Only half of this fixed width is used, to offset each x snapping guideline from the
        /// tick's centre line.
        /// </summary>
        private double _renderPenWidth;
        private const double MinUIScale = 4.0;
        /// <summary>
        /// Labelled intervals are always whole multiples of this value.
        /// </summary>
        private const int MinTextValue = 50;

        public HorizontalRuler()
        {
            _renderPenWidth = 1.0;
            this.SnapsToDevicePixels = true;
            this.ClipToBounds = true;
            this.Loaded += HorizontalRuler_Loaded;
        }

        private void HorizontalRuler_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            double calWidth = -1;
            int calValue = -1;

            CalScaleValue(ref calWidth, ref calValue);

            if (calWidth < 0 || calValue < 0)
                return;

            DrawRuler(dc, calWidth, calValue);
        }

        private void CalScaleValue(ref double width, ref int value)
        {
            // Returning here leaves both outputs at -1, which OnRender treats as nothing to draw.
            if (InnerLength == 0 || InnerValue == 0)
                return;

            // InnerValue 1000 over InnerLength 500 gives 2 units per pixel; 50 units would span 25
            // pixels, under 40, so 100 units at 50 pixels is chosen.
            double ratio = InnerValue / InnerLength;
            int initialValue = -1;
            double initialRenderWidth = -1.0;

            initialValue = MinTextValue;

            for (; initialValue < int.MaxValue; initialValue += MinTextValue)
            {
                initialRenderWidth = initialValue / ratio;

                if (initialRenderWidth >= 4.0 * 10)
                    break;
            }

            width = initialRenderWidth;
            value = initialValue;
        }

        private void DrawRuler(DrawingContext dc, double width, int value)
        {
            // Ten ticks per labelled interval: 50 pixels gives a tick every 5 pixels.
            double step = width / 10;

            DoubleCollection xGuidelines = this.SnapsToDevicePixels ? new DoubleCollection() : null;
            DoubleCollection yGuidelines = this.SnapsToDevicePixels ? new DoubleCollection() : null;

            double half = this._renderPenWidth / 2.0;
            double actWidth = this.ActualWidth;

            // Left half: i runs down from -1 until a tick would fall left of x 0. C#'s remainder
            // keeps the sign, so -10 still gives 0 and -5 gives a medium tick.
            for (int i = -1; i >= int.MinValue; i--)
            {
                double linePos = i * step;

                if (linePos < -this.ZeroPointOffset)
                    break;

                // Tick length is ActualHeight - 2 less 0, 6 or 10: with ActualHeight 20, long,
                // medium and short ticks rise from the bottom edge to y 2, 8 and 12.
                double height = ActualHeight - 2.0 - ((i % 10 == 0) ? 0 : (i % 5 == 0) ? 6 : 10);

                Point frontPos = new Point(linePos  + this.ZeroPointOffset  , ActualHeight);
                Point endPos = new Point(linePos + this.ZeroPointOffset, ActualHeight - height);

                if (this.SnapsToDevicePixels)
                {
                    xGuidelines.Add(frontPos.X - half);
                    yGuidelines.Add(endPos.Y);

                    xGuidelines.Add(frontPos.X - half );
                    yGuidelines.Add(frontPos.Y + height);
                    yGuidelines.Add(frontPos.Y + height * 0.75);
                }

                dc.DrawLine((i % 10 == 0) ? RenderPenLong : RenderPenShort, frontPos, endPos);

                if (i % 10 == 0)
                {
                    // Label is the interval number times the chosen value, e.g. i = -20 with value
                    // 100 prints -200, drawn at the top one pixel right of the tick in size 8
                    // Segoe UI.
                    string drawText = ((i / 10) * value).ToString();
                    dc.DrawText(new FormattedText(
                        drawText,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Segoe UI"),
                        8,
                        RenderBrush), new Point(linePos + this.ZeroPointOffset + 1, 0));
                }
            }

            // Right half starts at i = 0, so the zero tick is drawn once, and stops past
            // ActualWidth.
            for (int i = 0; i <= int.MaxValue; i++)
            {
                double linePos = i * step;

                if (linePos > ActualWidth - this.ZeroPointOffset)
                    break;

                double height = ActualHeight - 2.0 - ((i % 10 == 0) ? 0 : (i % 5 == 0) ? 6 : 10);

                Point frontPos = new Point(linePos + this.ZeroPointOffset, ActualHeight);
                Point endPos = new Point(linePos + this.ZeroPointOffset, ActualHeight - height);


                if ( this.SnapsToDevicePixels )
                {
                    xGuidelines.Add(frontPos.X - half);
                    yGuidelines.Add(frontPos.Y);

                    xGuidelines.Add(frontPos.X - half);
                    yGuidelines.Add(endPos.Y + height);
                    yGuidelines.Add(endPos.Y + height * 0.75);
                }

                dc.DrawLine((i % 10 == 0) ? RenderPenLong : RenderPenShort, frontPos, endPos);

                if (i % 10 == 0)
                {
                    string drawText = ((i / 10) * value).ToString();
                    dc.DrawText(new FormattedText(
                        drawText,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Segoe UI"),
                        8,
                        RenderBrush), new Point(linePos + this.ZeroPointOffset + 1, 0));
                }
            }
            
            // The guidelines replace the element's snapping sets after both loops, with the right
            // and bottom edges added.
            if (this.SnapsToDevicePixels)
            {
                xGuidelines.Add(ActualWidth);
                yGuidelines.Add(ActualHeight);

                this.VisualXSnappingGuidelines = xGuidelines;
                this.VisualYSnappingGuidelines = yGuidelines;
            }
        }
    }
}
