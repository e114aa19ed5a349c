/*
 * Draws a column chart by scaling every value of Items so that the largest fills the list view's
 * height, then hands Items to the list view. Update runs when Items is replaced, when the list
 * view loads and when the main window resizes.
 */
namespace Ellemex.Duplicate.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ColumnChart.xaml 的交互逻辑
    /// </summary>
    public partial class ColumnChart : UserControl
    {
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(List<ColumnChartItem>), typeof(ColumnChart), new PropertyMetadata(null, ItemsChanged));

        public ColumnChart()
        {
            this.InitializeComponent();

            this.DataContext = this;

            this.Loaded += this.ColumnChart_Loaded;
            this.Unloaded += this.ColumnChart_Unloaded;
        }

        private void ColumnChart_Unloaded(object sender, RoutedEventArgs e)
        {
            this.listView.Loaded -= this.ListView_Loaded;
            Application.Current.MainWindow.SizeChanged -= this.MainWindow_SizeChanged;
        }

        private void ColumnChart_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.SizeChanged += this.MainWindow_SizeChanged;
            this.listView.Loaded += this.ListView_Loaded;
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Update();
            new System.Windows.Shapes.Rectangle();
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Update();
        }

        public List<ColumnChartItem> Items
        {
            get { return (List<ColumnChartItem>)this.GetValue(ItemsProperty); }

            set { this.SetValue(ItemsProperty, value); }
        }

        private static void ItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ColumnChart).Update();
        }

        internal void Update()
        {
            if (this.Items == null)
            {
                return;
            }

            double maxValue = double.MinValue;
            // Finds the largest value across every item and series. It starts at double.MinValue
            // so that all-negative data still yields a maximum.
            for (int i = 0; i < this.Items.Count; i++)
            {
                for (int j = 0; j < this.Items[i].Values.Length; j++)
                {
                    if (maxValue < this.Items[i].Values[j])
                    {
                        maxValue = this.Items[i].Values[j];
                    }
                }
            }

            // normalize
            if (maxValue == 0 || this.listView.ActualHeight == 0)
            {
                // With a zero maximum or a zero height, scaling would divide by zero or flatten
                // everything, so the data is shown as is.
                this.listView.ItemsSource = this.Items;
                return;
            }

            for (int i = 0; i < this.Items.Count; i++)
            {
                for (int j = 0; j < this.Items[i].Values.Length; j++)
                {
                    // Values are overwritten in place: 2, 5 and 10 with a height of 200 become 40,
                    // 100 and 200. A later Update rescales those results and keeps the
                    // proportions, so a new height of 100 turns them into 20, 50 and 100.
                    this.Items[i].Values[j] = (this.Items[i].Values[j] / maxValue) * this.listView.ActualHeight;
                }
            }

            this.listView.ItemsSource = this.Items;
            // ItemsSource receives the same list again, so Refresh is what regenerates the items
            // with the new numbers.
            this.listView.Items.Refresh();
        }

        public class ColumnChartItem
        {
            public double[] Values { get; set; }

            public string Name { get; set; }
        }
    }
}
