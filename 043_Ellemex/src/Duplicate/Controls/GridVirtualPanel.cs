/*
 * Fills a Grid from ItemsSource using ItemTemplate, placing one generated element per cell in
 * row-major order. It does this once, from OnInitialized, using the row and column definitions
 * present at that point.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls
{
    public class GridVirtualPanel : Grid
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(GridVirtualPanel));
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(
            "ItemTemplate",
            typeof(DataTemplate),
            typeof(GridVirtualPanel));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            FillItems();
        }

        private void FillItems()
        {
            // Nothing happens unless both properties are set; when they are, any children already
            // in the grid are removed first.
            if (ItemTemplate != null && ItemsSource != null)
            {
                // remove all elements
                this.Children.Clear();

                IEnumerator iter = ItemsSource.GetEnumerator();

                // Cells are filled left to right, then top to bottom. For example, with 2 rows, 3
                // columns and 4 items, row 0 gets columns 0 to 2 and row 1 gets column 0; a 7th
                // item would be ignored. With no row or column definitions, nothing is placed.
                for (int i = 0; i < this.RowDefinitions.Count; i++)
                {
                    for (int j = 0; j < this.ColumnDefinitions.Count; j++)
                    {
                        // Running out of items ends the whole fill early, leaving the remaining
                        // cells empty.
                        if (!iter.MoveNext())
                            return;

                        FrameworkElement content = ItemTemplate.LoadContent() as FrameworkElement;

                        // If the template root is not a FrameworkElement, the item is still
                        // consumed and its cell stays empty.
                        if (content != null)
                        {
                            content.DataContext = iter.Current;
                            Grid.SetRow(content, i);
                            Grid.SetColumn(content, j);

                            this.Children.Add(content); ;
                        }
                    }
                }
            }
        }
    }
}
