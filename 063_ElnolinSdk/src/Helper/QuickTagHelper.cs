/*
 * Holds a fixed quick tag count of 6 and an attached width property. When a positive double is set
 * on a Grid whose DataContext is an ImageVideoQuickTag, the callback copies the width to that
 * object and derives its panel width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    public static class QuickTagHelper
    {
        public static int QuickTagCount
        {
            get
            {
                return 6;
            }
        }

        public static readonly DependencyProperty QuickTagItemWidthProperty =
            DependencyProperty.RegisterAttached("QuickTagItemWidth", typeof(object), typeof(QuickTagHelper),
                                                new FrameworkPropertyMetadata(new PropertyChangedCallback(QuickTagItemWidth_Changed)));

        public static object GetQuickTagItemWidth(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            return obj.GetValue(QuickTagItemWidthProperty);
        }

        public static void SetQuickTagItemWidth(DependencyObject obj, object value)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            obj.SetValue(QuickTagItemWidthProperty, value);
        }

        /// <summary>
        /// A non-null value must be a boxed double, or the cast throws. Zero and negative values
        /// are ignored.
        /// </summary>
        private static void QuickTagItemWidth_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            var newValue = (double)e.NewValue;
            if (newValue <= 0)
            {
                return;
            }

            Grid grid = sender as Grid;
            if (grid != null)
            {
                var container = grid.DataContext as ImageVideoQuickTag;
                if (container != null)
                {
                    // Two items plus 10; example: width 50 gives a panel width of 110.
                    container.QuickTagItemPanelWidth = (newValue * 2) + 10;
                    container.QuickTagItemWidth = newValue;
                }
            }
        }        
    }
}
