/*
 * Draws a string as an outlined shape: the text is turned into a geometry that is painted first
 * with the Stroke brush and pen, then with the Fill brush. The geometry is rebuilt by the Text
 * change callback and, for the font properties inherited from Control, by OnPropertyChanged. Each
 * rebuild sets MinWidth and MinHeight to the measured text size, so layout reserves room for the
 * whole string.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ellemex.Recode.Controls
{
    public class OutlinedTextControl : Control
    {
        /// <summary>
        /// Every property redraws on change. Text and the font properties also rebuild the geometry.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(OutlinedTextControl), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, OnTextChanged, null));
        /// <summary>
        /// Defaults are a white fill and a black outline of thickness 2.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(OutlinedTextControl), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.White), FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(OutlinedTextControl), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Black), FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(OutlinedTextControl), new FrameworkPropertyMetadata(2.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Rebuilt when Text or a font property changes.
        /// </summary>
        private Geometry _textGeometry;

        public OutlinedTextControl()
        {
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The font properties have no change callback of their own here, so their changes are
            // caught in this override.
            if (e.Property == FontFamilyProperty || e.Property == FontSizeProperty || e.Property == FontStyleProperty || e.Property == FontWeightProperty || e.Property == FontStretchProperty)
            {
                this.CreateTextGeometry();
                this.InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The pen is centred on the glyph edges, and the fill drawn afterwards covers the
            // inner half of the stroke, leaving an outline about StrokeThickness/2 wide outside
            // the letters.
            drawingContext.DrawGeometry(this.Stroke, new Pen(this.Stroke, this.StrokeThickness), this._textGeometry);
            drawingContext.DrawGeometry(this.Fill, null, this._textGeometry);
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (OutlinedTextControl)d;
            // No InvalidateVisual call is needed here because Text is registered with
            // AffectsRender, which already triggers a redraw.
            control.CreateTextGeometry();
        }

        private void CreateTextGeometry()
        {
            // Null or empty text clears the geometry and minimum size.
            if (!string.IsNullOrEmpty(this.Text))
            {
                // Culture and flow direction are fixed. The brush only satisfies the constructor,
                // since colours come from Fill and Stroke at render time.
                var ft = new FormattedText(this.Text, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, Brushes.Black);

                // Building at origin (0,0) places the text at the control's top-left corner.
                this._textGeometry = ft.BuildGeometry(new Point(0, 0));

                this.MinWidth = ft.Width;
                this.MinHeight = ft.Height;
            }
            else
            {
                // ClearValue removes the local MinWidth and MinHeight instead of setting them to
                // 0, so styled or default values apply again.
                this._textGeometry = null;
                this.ClearValue(MinWidthProperty);
                this.ClearValue(MinHeightProperty);
            }
        }

        public string Text
        {
            get
            {
                return (string)this.GetValue(TextProperty);
            }

            set
            {
                this.SetValue(TextProperty, value);
            }
        }

        public Brush Fill
        {
            get
            {
                return (Brush)this.GetValue(FillProperty);
            }

            set
            {
                this.SetValue(FillProperty, value);
            }
        }

        public Brush Stroke
        {
            get
            {
                return (Brush)this.GetValue(StrokeProperty);
            }

            set
            {
                this.SetValue(StrokeProperty, value);
            }
        }

        public double StrokeThickness
        {
            get
            {
                return (double)this.GetValue(StrokeThicknessProperty);
            }

            set
            {
                this.SetValue(StrokeThicknessProperty, value);
            }
        }
    }
}
