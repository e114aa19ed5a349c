/*
 * Lays children out row by row in a grid of Rows by Columns cells whose sizes fit their content.
 * Each column is as wide as its widest non-collapsed child, and each row is as tall as its
 * tallest. MeasureOverride measures every child with unlimited space and sums those widths and
 * heights. ArrangeOverride places each child at the sum of the column widths and row heights
 * before its cell. Both counts default to 0, which gives an empty size and arranges nothing, and
 * children past Rows times Columns are never arranged.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelleVan.Common
{
    public class AutoUniformGrid : Panel
    {
        /// <summary>
        /// Columns Dependency Property
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(int), typeof(AutoUniformGrid),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure),
                ValidateColumns);

        /// <summary>
        /// Rows Dependency Property
        /// </summary>
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(int), typeof(AutoUniformGrid),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure),
                ValidateRows);

        /// <summary>
        /// Gets or sets the Columns property.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Rows property.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Children are measured without limits so that DesiredSize holds their natural size
            // for CalcChildWidth and CalcChildHeight; the incoming constraint is not used.
            Size containerSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

            foreach (UIElement child in InternalChildren)
            {
                child.Measure(containerSize);
            }

            double totalWidth;
            double totalHeight = 0;

            // Example: row heights of 20 and 30 give a total height of 50.
            for (int i = 0; i < this.Rows; ++i)
            {
                totalHeight += this.CalcChildHeight(i);
            }

            totalWidth = 0;
            for (int i = 0; i < this.Columns; ++i)
            {
                totalWidth += this.CalcChildWidth(i);
            }

            return new Size(totalWidth, totalHeight);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            for (int y = 0; y < this.Rows; ++y)
            {
                for (int x = 0; x < this.Columns; ++x)
                {
                    // Row-major index: with Columns 3, the cell at row 1, column 2 holds child 5.
                    int childIndex = y * this.Columns + x;
                    if (childIndex >= this.InternalChildren.Count)
                    {
                        // Leaves the column loop once the children run out; every later row also
                        // starts past the end and breaks at once.
                        break;
                    }

                    double childWidth = this.CalcChildWidth(x);
                    double childHeight = this.CalcChildHeight(y);

                    // Offsets are rebuilt from the widths of the earlier columns and the heights
                    // of the earlier rows, so each cell's position follows every cell before it.
                    double offsetX = 0;
                    for (int idx = 0; idx < x; ++idx)
                    {
                        offsetX += this.CalcChildWidth(idx);
                    }

                    double offsetY = 0;
                    for (int idx = 0; idx < y; ++idx)
                    {
                        offsetY += this.CalcChildHeight(idx);
                    }

                    this.InternalChildren[childIndex].Arrange(new Rect(offsetX, offsetY, childWidth, childHeight));
                }
            }

            // Reports the full offered size, whatever the grid itself needs.
            return arrangeSize;
        }

        /// <summary>
        /// Walks down the column one row at a time and stops at the first index past the last
        /// child. Collapsed children are skipped, so a column with nothing counted is 0 wide.
        /// </summary>
        private double CalcChildWidth(int columnIndex)
        {
            double currentWidth = 0;
            for (int i = 0; i < this.Rows; ++i)
            {
                int childIndex = i * this.Columns + columnIndex;
                if (childIndex >= this.InternalChildren.Count)
                {
                    break;
                }

                var child = this.InternalChildren[childIndex];
                double width = child.DesiredSize.Width;
                if (width > currentWidth && child.Visibility != Visibility.Collapsed)
                {
                    currentWidth = width;
                }
            }

            return currentWidth;
        }

        /// <summary>
        /// Scans the Columns cells of the row, stops at the last child and ignores collapsed
        /// children; an empty row is 0 tall.
        /// </summary>
        private double CalcChildHeight(int rowIndex)
        {
            double currentHeight = 0;
            for (int i = 0; i < this.Columns; ++i)
            {
                int childIndex = rowIndex * this.Columns + i;
                if (childIndex >= this.InternalChildren.Count)
                {
                    break;
                }

                var child = this.InternalChildren[childIndex];
                double height = child.DesiredSize.Height;
                if (height > currentHeight && child.Visibility != Visibility.Collapsed)
                {
                    currentHeight = height;
                }
            }

            return currentHeight;
        }

        /// <summary>
        /// Rejecting negative values makes WPF throw an ArgumentException when a negative count is
        /// set.
        /// </summary>
        private static bool ValidateColumns(object o)
        {
            int columns = (int)o;

            return columns >= 0;
        }

        private static bool ValidateRows(object o)
        {
            int rows = (int)o;

            return rows >= 0;
        }
    }
}
