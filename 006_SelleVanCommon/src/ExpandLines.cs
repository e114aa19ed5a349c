/*
 * Draws one-pixel connector lines for items laid out in wrapped rows, linking the end of each row
 * to the start of the next in a zigzag. The drawing depends on ItemsCount, ItemWidth, ItemHeight
 * and the element's actual width, and a change to any of the first three triggers a redraw. On
 * load the element binds its Height to the extent height of a named scroll viewer, so the drawing
 * area matches the scrollable content.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;

namespace SelleVan.Common
{
    public class ExpandLines : FrameworkElement
    {
        #region Constructor
        public ExpandLines()
        {
            PickTimeTickBrush();
            Loaded += OnLoaded;
            SnapsToDevicePixels = true;
        }
        #endregion
        #region DependencyProperty

        public static readonly DependencyProperty ItemsCountProperty =
            DependencyProperty.Register("ItemsCount", typeof(int), typeof(ExpandLines),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));
        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }
        
        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(int), typeof(ExpandLines),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));
        public int ItemWidth
        {
            get { return (int)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }
        
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(int), typeof(ExpandLines),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Stored as an int, so the setter truncates fractions.
        /// </summary>
        public double ItemHeight
        {
            get { return (int)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, (int)value); }
        }
        
        public static readonly DependencyProperty PenBrushProperty =
            DependencyProperty.Register("PenBrush", typeof(Brush), typeof(ExpandLines),new PropertyMetadata(Brushes.Black));
        public Brush PenBrush
        {
            get { return (Brush)GetValue(PenBrushProperty); }
            set { SetValue(PenBrushProperty, value); }
        }
        #endregion
        #region override
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            DrawLines(dc);

        }
        #endregion
        #region Method
        private void DrawLines(DrawingContext dc)
        {
            // Rows taller than the normal height add half their extra height to the offsets.
            // ItemHeight 183 gives verticalsp 10, a first y1 of 83 and a row pitch y2 of 182.
            int verticalsp= (int)((ItemHeight-EXPAND_ITEM_NORMAL_HEIGHT)/2);
            int x1 = 33;
            int y1 = 73+ verticalsp;
            int y2 = 162 + verticalsp * 2;
            // Each item takes ItemWidth plus a 33-pixel gap, so ActualWidth 700 and ItemWidth 100
            // give 700 / 133 = 5 per row. A width too narrow for one item draws nothing, which
            // also keeps the divisions below from using zero.
            int perRowCounts = (int)ActualWidth / (ItemWidth + 33);
            if (perRowCounts == 0)
            {
                return;
            }
            // The row count is rounded up: 12 items at 5 per row give 2 full rows plus a last row
            // of 2, so 3 rows.
            int rows = ItemsCount / perRowCounts;
            int lastRowCount = ItemsCount % perRowCounts;
            if (lastRowCount != 0)
            {
                rows++;
            }

            int allWidth = perRowCounts * (33 + ItemWidth);
            // A frozen pen can be rendered without WPF tracking it for changes.
            Pen pen = new Pen(PenBrush, 1);
            if (pen.CanFreeze)
            {
                pen.Freeze();
            }
            for (int i = 0; i < rows; i++)
            {
                // From the second row on, a vertical line at x = 11 rises 73 + verticalsp above
                // the row line, and a horizontal line joins its top to the right edge at allWidth
                // + 21. That top lies where the previous row's right vertical ended: y1 + 89 +
                // verticalsp equals the next y1 − 73 − verticalsp, because y2 = 162 +
                // 2·verticalsp.
                if (i != 0)
                {
                    x1 = 11;
                    y1 += y2;
                    dc.DrawLine(pen, new Point(x1, y1 - 15 - 58-verticalsp), new Point(x1, y1)); 
                    dc.DrawLine(pen, new Point(x1, y1 - 15 - 58-verticalsp), new Point(allWidth + 21, y1 - 15 - 58-verticalsp));
                }
                // Every row but the last draws its line across the full width and drops a vertical
                // at the right edge toward the next row. The last row's line stops after its final
                // item (2 × 133 = 266 in the 12-item case) or at allWidth when the row is full.
                if (i != rows - 1)
                {
                    dc.DrawLine(pen, new Point(allWidth + 21, y1), new Point(allWidth + 21, y1 + 74+15+verticalsp));

                    dc.DrawLine(pen, new Point(x1, y1), new Point(allWidth + 21, y1));
                }
                else if(lastRowCount!= 0)
                {
                    dc.DrawLine(pen, new Point(x1, y1), new Point(lastRowCount * (33 + ItemWidth), y1));
                }
                else
                {
                    dc.DrawLine(pen, new Point(x1, y1), new Point(allWidth, y1));
                } 
            }
        }

        private void PickTimeTickBrush()
        {

        }

        /// <summary>
        /// Looks the container up in this element's name scope and the scroll viewer inside it by
        /// name. If either is missing, Height keeps whatever value it had.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement container = FindName("ExpandTrackContainer") as FrameworkElement;
            if (container != null)
            {
                ScrollViewer scrollviewer = container.FindChildByName("ExpandScrollView") as ScrollViewer;
                if (scrollviewer != null)
                {
                    Binding binding = new Binding("ExtentHeight");
                    binding.Source = scrollviewer;
                    binding.Mode = BindingMode.OneWay;
                    SetBinding(ExpandLines.HeightProperty, binding);
                }
            }
        }
        #endregion Method

        #region Private Variables
        /// <summary>
        /// 普通模式下控件的高度
        /// </summary>
        private static readonly double EXPAND_ITEM_NORMAL_HEIGHT = 163d;
        #endregion Private Variables
    }
}
