/*
 * Draws a vertical film-strip edge: the element is filled with BGBrush, then a column of small
 * FilmBrush rectangles runs down its left side, clipped to the element's bounds.
 */
using System.Windows;
using System.Windows.Media;

namespace SelleVan.Common
{
    public class FilmStrip : FrameworkElement
    {
        public FilmStrip()
        {
            this.ClipToBounds = true;
        }

        /// <summary>
        /// Both brushes default to white and are registered without AffectsRender, so changing one
        /// does not by itself request a redraw.
        /// </summary>
        public static readonly DependencyProperty BGBrushProperty =
            DependencyProperty.Register("BGBrush", typeof(System.Windows.Media.Brush), typeof(FilmStrip),
            new PropertyMetadata(Brushes.White));

        public System.Windows.Media.Brush BGBrush
        {
            get { return (Brush)GetValue(BGBrushProperty); }
            set { SetValue(BGBrushProperty, value); }
        }

        public static readonly DependencyProperty FilmBrushProperty =
            DependencyProperty.Register("FilmBrush", typeof(System.Windows.Media.Brush), typeof(FilmStrip),
            new PropertyMetadata(Brushes.White));

        public System.Windows.Media.Brush FilmBrush
        {
            get { return (Brush)GetValue(FilmBrushProperty); }
            set { SetValue(FilmBrushProperty, value); }
        }

        private static readonly double STEP_HEIGHT = 10.0;
        private static readonly double STEP_LEFTMARGIN = 2.0;


        private static System.Windows.Media.DrawingBrush filmStripBrush;

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(BGBrush, null, new Rect(this.RenderSize));


            double y = 0.0;

            // Each 8x6 hole sits 2 units from the left, one every 10 units starting at y 2. The
            // test runs before y advances, so with height 25 holes start at 2, 12 and 22, and
            // ClipToBounds cuts the last one off at 25.
            while (y < this.RenderSize.Height)
            {
                y += STEP_HEIGHT;
                drawingContext.DrawRectangle(this.FilmBrush, null, new Rect(STEP_LEFTMARGIN, y - 8.0, 8, 6));
            }

        }
    }
}
