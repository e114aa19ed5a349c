/*
 * Draws red, green and blue histograms from a HistogramDataViewModel into three path figures
 * declared in XAML once the control loads. Each of the 256 bins becomes one line segment, so each
 * channel is traced as a polyline scaled to the control's size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ellemex.Duplicate.Models.Similar;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// HistogramViewer.xaml 的交互逻辑
    /// </summary>
    public partial class HistogramViewer : UserControl
    {
        public HistogramViewer()
        {
            this.InitializeComponent();
            this.Loaded += this.HistogramViewer_Loaded;
        }

        private void HistogramViewer_Loaded(object sender, RoutedEventArgs e)
        {
            var value = this.DataContext;

            if (this.DataContext != null)
            {
                // Clearing first stops a repeated Loaded event from appending a second copy of the
                // curves.
                this.redPathFigure.Segments.Clear();
                this.greenPathFigure.Segments.Clear();
                this.bluePathFigure.Segments.Clear();
                if (this.Visibility == Visibility.Visible )
                {
                    this.DrawHistogram();
                }
            }
        }

        private void DrawHistogram()
        {
            var dataContext = this.DataContext as HistogramDataViewModel;
            if (dataContext == null) return;

            var redSum = dataContext.Red.Sum();
            var greenSum = dataContext.Green.Sum();
            var blueSum = dataContext.Blue.Sum();

            // One shared maximum scales all three channels, so their heights stay comparable and
            // the tallest bin reaches the full Height.
            int max = Math.Max(dataContext.Red.Max(), Math.Max(dataContext.Blue.Max(), dataContext.Green.Max()));

            double width = 256;
            double height = 1;

            double wc = this.Width / width;

            height = this.Height / max;

            for(int i=0; i< 256; i++)
            {
                // Bins run vertically (y = i * Width / 256) and counts run horizontally. For
                // example, with Width 256, Height 100 and max 50, bin 10 holding 50 lands at (100,
                // 10).
                redPathFigure.Segments.Add(new LineSegment() { Point = new Point(height * dataContext.Red[i], i * wc) });
                bluePathFigure.Segments.Add(new LineSegment() { Point = new Point(height * dataContext.Blue[i], i * wc) });
                greenPathFigure.Segments.Add(new LineSegment() { Point = new Point(height * dataContext.Green[i], i * wc) });
            }
            // The final segment returns each outline to x = 0 at the far end of the bin axis.
            redPathFigure.Segments.Add(new LineSegment() { Point = new Point(0, this.Width) });
            bluePathFigure.Segments.Add(new LineSegment() { Point = new Point(0, this.Width) });
            greenPathFigure.Segments.Add(new LineSegment() { Point = new Point(0, this.Width) });
        }
    }
}
