/*
 * Turns the removed and kept figures of a SummaryView, taken from DataContext, into bar chart data
 * and legend entries, and lets a button expand or collapse the detail statistics. InitChartData
 * runs on Loaded and again whenever UpdateChart is called. It builds fresh lists, assigns them to
 * the Data and LegendData dependency properties, and then asks BarChart1 to refresh. A DataContext
 * change after loading is not picked up until UpdateChart is called. ChartData is the plain record
 * for one bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using System.ComponentModel;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Resources;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// SimilarSummaryView.xaml 的交互逻辑
    /// </summary>
    public partial class SimilarSummaryView : UserControl
    {
        public SimilarSummaryView()
        {
            InitializeComponent();

            Loaded += SimilarSummaryView_Loaded;
        }

        /// <summary>
        /// Loaded fires again each time the control re-enters the tree, so the chart is rebuilt
        /// then too.
        /// </summary>
        private void SimilarSummaryView_Loaded(object sender, RoutedEventArgs e)
        {
            InitChartData();
        }

        /// <summary>
        /// Public entry for rebuilding the chart after the summary values change, since the control
        /// does not watch DataContext itself.
        /// </summary>
        public void UpdateChart()
        {
            InitChartData();
        }

        public List<ChartData> Data
        {
            get { return (List<ChartData>)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public List<Legend> LegendData
        {
            get { return (List<Legend>)GetValue(LegendDataProperty); }
            set { SetValue(LegendDataProperty, value); }
        }

        /// <summary>
        /// IsExpend and ExpendTitle are kept in step by ExpandButton_Click. When expanded, the
        /// title is IDS_CLOSE_DETAIL_STATISTICS; when collapsed, it is IDS_SHOW_DETAIL_STATISTICS.
        /// </summary>
        public bool IsExpend
        {
            get { return (bool)GetValue(IsExpendProperty); }
            set { SetValue(IsExpendProperty, value); }
        }

        public string ExpendTitle
        {
            get { return (string)GetValue(ExpendTitleProperty); }
            set { SetValue(ExpendTitleProperty, value); }
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            // Both branches flip IsExpend and reset the title. Only expanding, going from false to
            // true, also reports the step to App.LiveGuide first.
            if (IsExpend)
            {
                IsExpend = !IsExpend;
                ExpendTitle = IsExpend ? Strings.IDS_CLOSE_DETAIL_STATISTICS : Strings.IDS_SHOW_DETAIL_STATISTICS;
            }
            else
            {
                App.LiveGuide.Select((int)Helper.LiveId.Similar, (int)Helper.SimilarLiveContextName.DupSimilar, 12, 0, (int)Helper.SimilarLiveStep.DupSimilarSummaryDetail_Click, 0);
                IsExpend = !IsExpend;
                ExpendTitle = IsExpend ? Strings.IDS_CLOSE_DETAIL_STATISTICS : Strings.IDS_SHOW_DETAIL_STATISTICS;
            }
        }

        private void InitChartData()
        {
            // Precondition: a non-null DataContext must be a SummaryView, because the results
            // below are read straight from it.
            if (DataContext == null)
            {
                return;
            }
            var summaryView = DataContext as SummaryView;
            List<ChartData> data = new List<ChartData>();
            List<Legend> legend = new List<Legend>();
            // The legend always holds the same two entries with their own brushes, whatever
            // results are present.
            legend.Add(new Legend { DisplayName = /*IDS_REMOVED*/"", LegendType = Category.Removed, Color = new SolidColorBrush(Colors.Red) });
            legend.Add(new Legend { DisplayName = /*IDS_KEPT*/"", LegendType = Category.Kept, Color = new SolidColorBrush(Colors.Green) });

            // One color per category, shared by every removed bar and by every kept bar.
            var removedColor = ColorHelper.ToColor("#C44A43");
            var keptColor = ColorHelper.ToColor("#2FA85A");

            // Each result that is present adds a removed bar and then a kept bar, in the order
            // places, motive, formats, resized, series, other; absent results add nothing. With
            // only LocationResult and OtherResult set, Data holds four entries: places removed,
            // places kept, other removed, other kept. Values are the file sizes, not the file
            // counts.
            if (summaryView.LocationResult != null)
            {
                data.Add(new ChartData { Type = Strings.IDS_PLACES, Value = summaryView.LocationResult.RemoveFileSize, CategoryType = Category.Removed, Color = removedColor });
                data.Add(new ChartData { Type = Strings.IDS_PLACES, Value = summaryView.LocationResult.KeptFileSize, CategoryType = Category.Kept, Color = keptColor });
            }
            if (summaryView.MotiveResult != null)
            {
                data.Add(new ChartData { Type = Strings.IDS_MOTIVE, Value = summaryView.MotiveResult.RemoveFileSize, CategoryType = Category.Removed, Color = removedColor });
                data.Add(new ChartData { Type = Strings.IDS_MOTIVE, Value = summaryView.MotiveResult.KeptFileSize, CategoryType = Category.Kept, Color = keptColor });
            }
            if (summaryView.FormatsResult != null)
            {
                data.Add(new ChartData { Color = removedColor, Type = Strings.IDS_FORMATS, Value = summaryView.FormatsResult.RemoveFileSize, CategoryType = Category.Removed });
                data.Add(new ChartData { Color = keptColor, Type = Strings.IDS_FORMATS, Value = summaryView.FormatsResult.KeptFileSize, CategoryType = Category.Kept });
            }
            if (summaryView.ResizedResult != null)
            {
                data.Add(new ChartData { Color = removedColor, Type = Strings.IDS_RESIZED, Value = summaryView.ResizedResult.RemoveFileSize, CategoryType = Category.Removed });
                data.Add(new ChartData { Color = keptColor, Type = Strings.IDS_RESIZED, Value = summaryView.ResizedResult.KeptFileSize, CategoryType = Category.Kept });
            }
            if (summaryView.SeriesResult != null)
            {
                data.Add(new ChartData { Color = removedColor, Type = Strings.IDS_SERIES_IMAGES, Value = summaryView.SeriesResult.RemoveFileSize, CategoryType = Category.Removed });
                data.Add(new ChartData { Color = keptColor, Type = Strings.IDS_SERIES_IMAGES, Value = summaryView.SeriesResult.KeptFileSize, CategoryType = Category.Kept });
            }
            if (summaryView.OtherResult != null)
            {
                data.Add(new ChartData { Color = removedColor, Type = Strings.IDS_OTHER, Value = summaryView.OtherResult.RemoveFileSize, CategoryType = Category.Removed });
                data.Add(new ChartData { Color = keptColor, Type = Strings.IDS_OTHER, Value = summaryView.OtherResult.KeptFileSize, CategoryType = Category.Kept });
            }
            // New list instances are assigned each time, so the dependency properties see a
            // changed reference and raise change notifications; reassigning the same list instance
            // would not.
            LegendData = legend;
            Data = data;

            // Called after both assignments, so the redraw sees the new data and the new legend
            // together.
            BarChart1.Refresh();
        }

        private void InitData()
        {
            var summaryView = DataContext as SummaryView;
            List<ColumnChart.ColumnChartItem> list = new List<ColumnChart.ColumnChartItem>();
            ColumnChart.ColumnChartItem item = new ColumnChart.ColumnChartItem();
            item.Name = Strings.IDS_PLACES;
            item.Values = new double[] { summaryView.LocationResult.RemoveFileNum, summaryView.LocationResult.KeptFileNum };
            list.Add(item);
            item = new ColumnChart.ColumnChartItem();
            item.Name = Strings.IDS_FORMATS;
            item.Values = new double[] { summaryView.FormatsResult.RemoveFileNum, summaryView.FormatsResult.KeptFileNum };
            list.Add(item);
            item = new ColumnChart.ColumnChartItem();
            item.Name = Strings.IDS_RESIZED;
            item.Values = new double[] { summaryView.ResizedResult.RemoveFileNum, summaryView.ResizedResult.KeptFileNum };
            list.Add(item);
            item = new ColumnChart.ColumnChartItem();
            item.Name = Strings.IDS_MOTIVE;
            item.Values = new double[] { summaryView.MotiveResult.RemoveFileNum, summaryView.MotiveResult.KeptFileNum };
            list.Add(item);
            item = new ColumnChart.ColumnChartItem();
            item.Name = Strings.IDS_SERIES_IMAGES;
            item.Values = new double[] { summaryView.SeriesResult.RemoveFileNum, summaryView.SeriesResult.KeptFileNum };
            list.Add(item);
            item = new ColumnChart.ColumnChartItem();
            item.Name = Strings.IDS_OTHER;
            item.Values = new double[] { summaryView.OtherResult.RemoveFileNum, summaryView.OtherResult.KeptFileNum };
            list.Add(item);
        }


        /// <summary>
        /// Data and LegendData start as null, so the chart has nothing to show until InitChartData
        /// runs with a DataContext.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data",
              typeof(List<ChartData>),
              typeof(SimilarSummaryView),
              new PropertyMetadata(null));

        public static readonly DependencyProperty LegendDataProperty =
            DependencyProperty.Register("LegendData",
              typeof(List<Legend>),
              typeof(SimilarSummaryView),
              new PropertyMetadata(null));

        public static readonly DependencyProperty IsExpendProperty =
            DependencyProperty.Register("IsExpend",
              typeof(bool),
              typeof(SimilarSummaryView),
              new PropertyMetadata(false));

        /// <summary>
        /// The default title text is read once, when the type is initialized, and it matches the
        /// collapsed default of IsExpend.
        /// </summary>
        public static readonly DependencyProperty ExpendTitleProperty =
            DependencyProperty.Register("ExpendTitle",
              typeof(string),
              typeof(SimilarSummaryView),
              new PropertyMetadata(Strings.IDS_SHOW_DETAIL_STATISTICS));



    }

    /// <summary>
    /// One bar of the chart. Type is the category label shared by its removed and kept pair, Value
    /// is the size, CategoryType says which half of the pair it is, and Color is the color
    /// InitChartData gives it.
    /// </summary>
    public class ChartData
    {
        public ChartData()
        {
        }


        public System.Windows.Media.Color Color { get; set; }
        public string Type { get; set; }
        public double Value { get; set; }

        public Category CategoryType { get; set; }
    }
}
