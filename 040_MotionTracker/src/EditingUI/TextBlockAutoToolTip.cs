using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Attached property that shows a TextBlock's full text as a tooltip only while the text is cut
    /// off.
    /// </summary>
    public static class TextBlockAutoToolTip
    {
        public static readonly DependencyProperty AutoToolTipProperty =
            DependencyProperty.RegisterAttached(
                "AutoToolTip",
                typeof(bool),
                typeof(TextBlockAutoToolTip),
                new PropertyMetadata(false, OnAutoToolTipChanged));

        public static bool GetAutoToolTip(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoToolTipProperty);
        }

        public static void SetAutoToolTip(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoToolTipProperty, value);
        }

        private static void OnAutoToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Handlers are added on each property change and never removed, so setting the value
            // to false does not remove the tooltip behaviour.
            if (d is TextBlock tb)
            {
                tb.Loaded += (_, __) => UpdateToolTip(tb);
                tb.SizeChanged += (_, __) => UpdateToolTip(tb);
            }
        }

        private static void UpdateToolTip(TextBlock tb)
        {
            // 非同步刷新避免抖动
            tb.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                bool trimmed = IsTextTrimmed(tb);
                tb.ToolTip = trimmed ? tb.Text : null;
            }), DispatcherPriority.Render);
        }

        private static bool IsTextTrimmed(TextBlock tb)
        {
            if (string.IsNullOrEmpty(tb.Text)) return false;
            if (tb.ActualWidth <= 0) return false;

            double originalWidth = tb.Width;
            try
            {
                // Temporarily clears the fixed width so Measure reports the text's natural width;
                // the finally block restores the width even if measuring throws.
                tb.Width = double.NaN;
                tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var desired = tb.DesiredSize;

                return desired.Width > tb.ActualWidth;
            }
            finally
            {
                tb.Width = originalWidth;
            }
        }
    }
}
