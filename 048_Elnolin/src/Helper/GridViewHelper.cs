/*
 * Adds MinWidth and MaxWidth limits to GridViewColumn as attached properties, with NaN meaning no
 * limit. When either limit is set to a positive number, the column's current Width is clamped and
 * WidthChanged is subscribed to the column's property-change notifications. From then on, every
 * Width change re-reads both limits and clamps again. Max is applied before min.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Elnolin.Helper
{
    public static class GridViewHelper
    {
        /// <summary>
        /// The NaN default marks "no upper limit"; WidthChanged skips the max clamp while the
        /// stored value is NaN.
        /// </summary>
        public static readonly DependencyProperty MaxWidthProperty =
            DependencyProperty.RegisterAttached(
                "MaxWidth",
                typeof(double),
                typeof(GridViewHelper),
                new FrameworkPropertyMetadata(double.NaN, OnMaxWidthChanged)
            );

        public static double GetMaxWidth(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException(nameof(dependencyObject));

            return (double)dependencyObject.GetValue(MaxWidthProperty);
        }

        public static void SetMaxWidth(DependencyObject dependencyObject, double value)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException(nameof(dependencyObject));

            dependencyObject.SetValue(MaxWidthProperty, value);
        }

        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.RegisterAttached(
                "MinWidth",
                typeof(double),
                typeof(GridViewHelper),
                new FrameworkPropertyMetadata(double.NaN, OnMinWidthChanged)
            );

        public static double GetMinWidth(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException(nameof(dependencyObject));

            return (double)dependencyObject.GetValue(MinWidthProperty);
        }

        public static void SetMinWidth(DependencyObject dependencyObject, double value)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException(nameof(dependencyObject));

            dependencyObject.SetValue(MinWidthProperty, value);
        }

        private static void OnMaxWidthChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs args
        )
        {
            // Only a GridViewColumn reacts; on any other target the value is stored but does
            // nothing.
            if (!(sender is GridViewColumn gridViewColumn))
                return;

            double maxWidth = (double)args.NewValue;

            // NaN, zero or negative values leave the width alone and subscribe nothing.
            if (double.IsNaN(maxWidth) || maxWidth <= 0)
                return;

            // For example, Width 300 with max 200 becomes 200. If Width is NaN (auto-size),
            // Math.Min returns NaN, so the column stays auto-sized.
            gridViewColumn.Width = Math.Min(gridViewColumn.Width, maxWidth);

            ((INotifyPropertyChanged)gridViewColumn).PropertyChanged += WidthChanged;
        }

        private static void OnMinWidthChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs args
        )
        {
            if (!(sender is GridViewColumn gridViewColumn))
                return;

            double minWidth = (double)args.NewValue;

            if (double.IsNaN(minWidth) || minWidth <= 0)
                return;

            gridViewColumn.Width = Math.Max(gridViewColumn.Width, minWidth);

            ((INotifyPropertyChanged)gridViewColumn).PropertyChanged += WidthChanged;
        }

        private static void WidthChanged(object sender, PropertyChangedEventArgs e)
        {
            var column = sender as GridViewColumn;
            // Only Width notifications from a column are handled; changes to other properties pass
            // through.
            if (column == null || e.PropertyName != "Width")
                return;

            var maxWidth = GetMaxWidth(column);
            if (!double.IsNaN(maxWidth))
            {
                ((INotifyPropertyChanged)column).PropertyChanged -= WidthChanged;
                // The handler is detached around this assignment so the Width change it causes
                // does not re-enter WidthChanged.
                column.Width = Math.Min(column.Width, maxWidth);
                ((INotifyPropertyChanged)column).PropertyChanged += WidthChanged;
            }

            // The min clamp runs after the max clamp, so min wins on a conflict. With max 100, min
            // 150 and Width 120, the width becomes 100 and then 150.
            var minWidth = GetMinWidth(column);
            if (!double.IsNaN(minWidth))
            {
                ((INotifyPropertyChanged)column).PropertyChanged -= WidthChanged;
                column.Width = Math.Max(column.Width, minWidth);
                ((INotifyPropertyChanged)column).PropertyChanged += WidthChanged;
            }
        }
    }
}
