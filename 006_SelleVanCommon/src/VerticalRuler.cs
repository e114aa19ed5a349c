/*
 * Draws a vertical ruler inside the element's bounds, with ticks evenly spaced above and below a
 * zero point and every tenth tick labelled with a multiple of a chosen step. OnRender first calls
 * CalScaleValue to get a step value, always a multiple of 50, and the pixel distance between
 * labelled ticks, both derived from the ratio of InnerValue to InnerLength. It then passes both to
 * DrawRuler. DrawRuler walks up from ZeroPointOffset with negative indices and down with
 * non-negative ones, stopping at the top and bottom edges. Each tick is drawn leftward from the
 * right edge, and labels are rotated a quarter turn so they read bottom to top.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelleVan.Common
{
    public class VerticalRuler : FrameworkElement
    {
        /// <summary>
        /// A change to any of the four double properties re-renders the ruler through
        /// AffectsRender. ZeroPointOffset is the y coordinate at which the zero tick is drawn.
        /// </summary>
        public static readonly DependencyProperty ZeroPointOffsetProperty = DependencyProperty.Register("ZeroPointOffset",
            typeof(Double),
            typeof(VerticalRuler),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty OuterLengthProperty = DependencyProperty.Register("OuterLength",
            typeof(Double),
            typeof(VerticalRuler),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty InnerLengthProperty = DependencyProperty.Register("InnerLength",
            typeof(Double),
            typeof(VerticalRuler),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty InnerValueProperty = DependencyProperty.Register("InnerValue",
            typeof(Double),
            typeof(VerticalRuler),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty RenderBrushProperty = DependencyProperty.Register("RenderBrush",
            typeof(Brush),
            typeof(VerticalRuler),
            new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty RenderPenLongProperty = DependencyProperty.Register("RenderPenLong",
            typeof(Pen),
            typeof(VerticalRuler),
            new PropertyMetadata(null));
        public static readonly DependencyProperty RenderPenShortProperty = DependencyProperty.Register("RenderPenShort",
            typeof(Pen),
            typeof(VerticalRuler),
            new PropertyMetadata(null));

        /// <summary>
        /// Fixed at 1 and used only to shift the y snapping guidelines by half a pen width.
        /// </summary>
        double _renderPenWidth;
        const double MinUIScale = 4;
        /// <summary>
        /// Label values step in multiples of this: 50, 100, 150 and so on.
        /// </summary>
        const int MinTextValue = 50;

        /// <summary>
        /// The rotation is about the origin, so a label drawn at (-(y - 1), 0) in rotated space
        /// lands at (0, y - 1) on screen, with its text running upward along the left edge.
        /// </summary>
        RotateTransform _textTransform = new RotateTransform(-90);
        public VerticalRuler()
            : base()
        {
            _renderPenWidth = 1;

            _textTransform.CenterX = 0;
            _textTransform.CenterY = 0;

            this.SnapsToDevicePixels = true;
            this.ClipToBounds = true;

            this.Loaded += VerticalRuler_Loaded;
        }
        private void VerticalRuler_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public double ZeroPointOffset
        {
            get { return (double)GetValue(ZeroPointOffsetProperty); }
            set { SetValue(ZeroPointOffsetProperty, value); }
        }

        public double OuterLength
        {
            get { return (double)GetValue(OuterLengthProperty); }
            set { SetValue(OuterLengthProperty, value); }
        }

        public double InnerLength
        {
            get { return (double)GetValue(InnerLengthProperty); }
            set { SetValue(InnerLengthProperty, value); }
        }

        public double InnerValue
        {
            get { return (double)GetValue(InnerValueProperty); }
            set { SetValue(InnerValueProperty, value); }
        }

        public Brush RenderBrush
        {
            get { return (Brush)GetValue(RenderBrushProperty); }
            set { SetValue(RenderBrushProperty, value); }
        }

        public Pen RenderPenLong
        {
            get { return (Pen)GetValue(RenderPenLongProperty); }
            set { SetValue(RenderPenLongProperty, value); }
        }

        public Pen RenderPenShort
        {
            get { return (Pen)GetValue(RenderPenShortProperty); }
            set { SetValue(RenderPenShortProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Both start at -1 so that an early return from CalScaleValue, when InnerLength is 0,
            // leaves a negative result and nothing is drawn.
            double height = -1;
            int value = -1;

            CalScaleValue(ref height, ref value);
            if (height < 0 || value < 0) return;

            DrawRuler(dc, height, value);
        }

        /// <summary>
        /// Finds the smallest multiple of MinTextValue whose on-screen length is at least 40 units
        /// and returns both. With InnerValue 1000 and InnerLength 200 the scale is 5 value units
        /// per pixel; 50, 100 and 150 give 10, 20 and 30 units, and 200 gives 40, so height is 40
        /// and value is 200.
        /// </summary>
        void CalScaleValue(ref double height, ref int value)
        {
            if (InnerLength == 0)
                return;

            double scale = InnerValue / InnerLength;
            int val = -1;
            double temp = -1;
            val = MinTextValue;
            for (; val < int.MaxValue; )
            {
                temp = val / scale;
                if (temp >= 40)
                    break;

                val = val + MinTextValue;
            }
            height = temp;
            value = val;

            return;
        }

        void DrawRuler(DrawingContext dc, double height, int value)
        {
            // Each labelled interval is split into ten minor ticks, so with height 40 the ticks
            // are 4 units apart and carry a label every 40.
            double minLength = height / (double)10;

            // The guideline lists exist only when snapping is on, and every later use is guarded
            // by the same check.
            DoubleCollection yGuidelinesCollection = SnapsToDevicePixels ? new DoubleCollection() : null;
            DoubleCollection xGuidelinesCollection = SnapsToDevicePixels ? new DoubleCollection() : null;

            double halfPenWidth = _renderPenWidth / 2;

            // Negative indices cover the part above the zero point. The loop stops once y = i *
            // minLength + ZeroPointOffset drops below 0.
            for (int i = -1; i >= Int32.MinValue; i--)
            {
                double nLocation = i * minLength;
                if (nLocation < -ZeroPointOffset)
                    break;

                // Inset of the tick from the left: 0 for every tenth tick, 6 for every fifth and
                // 10 otherwise.
                double currLineLength = ((i % 10 == 0) ? 0 : ((i % 5 == 0) ? 6 : 10));

                double xStart = ActualWidth - 2 - currLineLength;
                // startPoint.X works out to 2 + currLineLength, so with ActualWidth 20 the three
                // tick kinds span 18, 12 and 8 units, all ending at the right edge.
                Point startPoint = new Point(ActualWidth - xStart, nLocation + ZeroPointOffset);
                Point endPoint = new Point(ActualWidth, nLocation + ZeroPointOffset);

                if (SnapsToDevicePixels)
                {
                    yGuidelinesCollection.Add(startPoint.Y - halfPenWidth);
                    xGuidelinesCollection.Add(startPoint.X);
                    yGuidelinesCollection.Add(startPoint.Y - halfPenWidth);
                    xGuidelinesCollection.Add(endPoint.X + xStart);
                    xGuidelinesCollection.Add(endPoint.X + xStart * 0.75);
                }

                // Labelled ticks use RenderPenLong and all others RenderPenShort.
                dc.DrawLine((i % 10 == 0) ? this.RenderPenLong : this.RenderPenShort, startPoint, endPoint);

                if (i % 10 == 0)
                {
                    // The division by 10 is exact because i is a multiple of 10 here, so i = -20
                    // with value 200 shows -400 above the zero point.
                    string strDisplay = ((i / 10) * value).ToString();
                    Point textLocation = new Point(-(nLocation + ZeroPointOffset - 1), 0);

                    FormattedText ft = new FormattedText(strDisplay,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Segoe UI"),
                        8,
                        this.RenderBrush);
                    ft.TextAlignment = System.Windows.TextAlignment.Left;

                    dc.PushTransform(_textTransform);
                    // The position is rounded to whole units and then shifted by half a unit.
                    dc.DrawText(ft, new Point(Math.Round(textLocation.X) + 0.5, Math.Round(textLocation.Y) + 0.5));
                    dc.Pop();
                }
            }

            // Non-negative indices cover the zero tick and everything below it, stopping once a
            // tick's y passes ActualHeight.
            for (int i = 0; i <= int.MaxValue; i++)
            {
                double nLocation = i * minLength;
                if (nLocation > ActualHeight - ZeroPointOffset)
                    break;

                double currLineLength = ((i % 10 == 0) ? 0 : ((i % 5 == 0) ? 6 : 10));

                double xStart = ActualWidth - 2 - currLineLength;
                Point startPoint = new Point(ActualWidth - xStart, nLocation + ZeroPointOffset);
                Point endPoint = new Point(ActualWidth, nLocation + ZeroPointOffset);

                if (SnapsToDevicePixels)
                {
                    yGuidelinesCollection.Add(startPoint.Y - halfPenWidth);
                    xGuidelinesCollection.Add(startPoint.X);
                    yGuidelinesCollection.Add(startPoint.Y - halfPenWidth);
                    xGuidelinesCollection.Add(endPoint.X + xStart);
                    xGuidelinesCollection.Add(endPoint.X + xStart * 0.75);
                }

                dc.DrawLine((i % 10 == 0) ? this.RenderPenLong : this.RenderPenShort, startPoint, endPoint);

                if (i % 10 == 0)
                {
                    string strDisplay = ((i / 10) * value).ToString();
                    // Same placement as in the upper loop, except that the rounding happens here
                    // instead of at DrawText.
                    Point textLocation = new Point(Math.Round(-(nLocation + ZeroPointOffset - 1)), 0);

                    FormattedText ft = new FormattedText(strDisplay,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Segoe UI"),
                        8,
                        this.RenderBrush);
                    ft.TextAlignment = System.Windows.TextAlignment.Left;

                    dc.PushTransform(_textTransform);
                    dc.DrawText(ft, new Point(textLocation.X + 0.5, textLocation.Y + 0.5));
                    dc.Pop();
                }
            }

            // The collected guidelines replace the element's snapping guidelines on every render.
            if (SnapsToDevicePixels)
            {
                yGuidelinesCollection.Add(ActualWidth);
                xGuidelinesCollection.Add(ActualHeight);

                this.VisualXSnappingGuidelines = xGuidelinesCollection;
                this.VisualYSnappingGuidelines = yGuidelinesCollection;
            }
        }
    }
}
