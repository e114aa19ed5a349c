using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CommonUI.Assists
{
    /// <summary>
    /// 按钮文本截断提示辅助类
    /// </summary>
    public static class ButtonTextTrimToolTipAssist
    {
        /// <summary>
        /// 截断提示启用属性
        /// </summary>
        public static readonly DependencyProperty EnableTrimToolTipProperty =
            DependencyProperty.RegisterAttached(
                "EnableTrimToolTip",
                typeof(bool),
                typeof(ButtonTextTrimToolTipAssist),
                new PropertyMetadata(false, OnEnableTrimToolTipChanged));

        /// <summary>
        /// 判定截断时允许的额外宽度误差
        /// </summary>
        private const double WidthTolerance = 1d;

        /// <summary>
        /// 获取截断提示启用状态
        /// </summary>
        /// <param name="element">依赖对象</param>
        public static bool GetEnableTrimToolTip(DependencyObject element)
        {
            return (bool)element.GetValue(EnableTrimToolTipProperty);
        }

        /// <summary>
        /// 设置截断提示启用状态
        /// </summary>
        /// <param name="element">依赖对象</param>
        /// <param name="value">是否启用</param>
        public static void SetEnableTrimToolTip(DependencyObject element, bool value)
        {
            element.SetValue(EnableTrimToolTipProperty, value);
        }

        /// <summary>
        /// 处理截断提示启用状态变化
        /// </summary>
        private static void OnEnableTrimToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TextBlock is handled; setting the property on a Button or other element does
            // nothing.
            if (!(d is TextBlock textBlock))
            {
                return;
            }

            // Attach and Detach are used only when the value changes, so handlers are not added
            // twice for the same element.
            if ((bool)e.NewValue)
            {
                Attach(textBlock);
            }
            else
            {
                Detach(textBlock);
            }
        }

        /// <summary>
        /// 绑定文本块事件和布局更新回调
        /// </summary>
        private static void Attach(TextBlock textBlock)
        {
            textBlock.Loaded += OnLayoutUpdate;
            textBlock.SizeChanged += OnLayoutUpdate;
            // The descriptor subscription keeps a strong reference to the TextBlock until Detach
            // removes it.
            DependencyPropertyDescriptor
                .FromProperty(TextBlock.TextProperty, typeof(TextBlock))
                .AddValueChanged(textBlock, OnTextPropertyChanged);
            // A MaxWidth change can alter truncation without a size change event, so it is watched
            // as well.
            DependencyPropertyDescriptor
                .FromProperty(FrameworkElement.MaxWidthProperty, typeof(FrameworkElement))
                .AddValueChanged(textBlock, OnTextPropertyChanged);
            // The first check runs straight away. Before layout, ActualWidth is 0, so the Loaded
            // handler redoes it.
            UpdateTrimToolTip(textBlock);
        }

        /// <summary>
        /// 解绑文本块事件和布局更新回调
        /// </summary>
        private static void Detach(TextBlock textBlock)
        {
            textBlock.Loaded -= OnLayoutUpdate;
            textBlock.SizeChanged -= OnLayoutUpdate;
            DependencyPropertyDescriptor
                .FromProperty(TextBlock.TextProperty, typeof(TextBlock))
                .RemoveValueChanged(textBlock, OnTextPropertyChanged);
            DependencyPropertyDescriptor
                .FromProperty(FrameworkElement.MaxWidthProperty, typeof(FrameworkElement))
                .RemoveValueChanged(textBlock, OnTextPropertyChanged);
            // Clearing the tooltip here also removes any tooltip set by other code.
            textBlock.ToolTip = null;
        }

        /// <summary>
        /// 处理文本块加载和尺寸变化
        /// </summary>
        private static void OnLayoutUpdate(object sender, RoutedEventArgs e)
        {
            UpdateTrimToolTip(sender as TextBlock);
        }

        /// <summary>
        /// 处理文本和最大宽度属性变化
        /// </summary>
        private static void OnTextPropertyChanged(object sender, EventArgs e)
        {
            UpdateTrimToolTip(sender as TextBlock);
        }

        /// <summary>
        /// 更新文本块截断提示
        /// </summary>
        private static void UpdateTrimToolTip(TextBlock textBlock)
        {
            if (textBlock == null || !GetEnableTrimToolTip(textBlock))
            {
                // This also guards handlers that are still firing after the property was switched
                // off.
                return;
            }

            var text = textBlock.Text;
            if (string.IsNullOrEmpty(text))
            {
                textBlock.ToolTip = null;
                return;
            }

            var availableWidth = ResolveAvailableWidth(textBlock);
            if (availableWidth <= 0 || double.IsNaN(availableWidth))
            {
                // Before layout has a width, the old tooltip is kept rather than cleared.
                return;
            }

            var typeface = new Typeface(
                textBlock.FontFamily,
                textBlock.FontStyle,
                textBlock.FontWeight,
                textBlock.FontStretch);
            // The text is measured on one line with no wrapping. The brush only satisfies the
            // constructor and does not affect width.
            var formattedText = new FormattedText(
                text,
                CultureInfo.CurrentUICulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                Brushes.Black);
            // The 1px tolerance absorbs rounding between the measured width and the laid-out
            // width, so text that just fits gets no tooltip.
            if (formattedText.Width > availableWidth + WidthTolerance)
            {
                textBlock.ToolTip = text;
            }
            else
            {
                textBlock.ToolTip = null;
            }
        }

        /// <summary>
        /// 解析文本块实际可显示宽度
        /// </summary>
        private static double ResolveAvailableWidth(TextBlock textBlock)
        {
            var actualWidth = textBlock.ActualWidth;
            if (double.IsNaN(actualWidth) || actualWidth <= 0)
            {
                return 0;
            }

            var maxWidth = textBlock.MaxWidth;
            // A finite MaxWidth limits the width used for the check. Infinity, the default, is
            // ignored.
            if (!double.IsNaN(maxWidth) && maxWidth > 0 && maxWidth < double.PositiveInfinity)
            {
                actualWidth = Math.Min(actualWidth, maxWidth);
            }

            return actualWidth;
        }
    }
}
