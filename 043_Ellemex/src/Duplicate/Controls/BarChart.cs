/*
 * Draws every bar directly in OnRender, without child elements. AffectsRender redraws when a new
 * list is assigned to Data, but edits inside the same list go unnoticed, which is what Refresh
 * covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Draws the chart data as bars side by side, each in its own colour, scaled to the largest
    /// value. Refresh redraws it.
    /// </summary>
    public class BarChart : FrameworkElement
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(List<ChartData>), typeof(BarChart),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public List<ChartData> Data
        {
            get { return (List<ChartData>)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public void Refresh()
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var data = Data;
            if (data == null || data.Count == 0 || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            // The scale never drops below 1. Values 2, 5 and 10 in a 100-pixel-high chart give
            // bars of 20, 50 and 100 pixels, while a lone value of 0.5 fills half the height.
            double max = Math.Max(1, data.Max(d => d.Value));
            double width = ActualWidth / data.Count;
            for (int i = 0; i < data.Count; i++)
            {
                double height = ActualHeight * Math.Max(0, data[i].Value) / max;
                var brush = new SolidColorBrush(data[i].Color);
                brush.Freeze();
                // Each bar fills the middle 80% of its slot, and negative values draw with zero
                // height.
                drawingContext.DrawRectangle(brush, null, new Rect(i * width + width * 0.1, ActualHeight - height, width * 0.8, height));
            }
        }
    }
}
