/*
 * Holds three attached settings for a progress ring: whether to show progress text, the format
 * string for that text, and the ring stroke thickness. None of them has a change callback, so this
 * class only stores the values for whatever reads them.
 */
using System.Windows;

namespace CommonUI.Assists
{
    /// <summary>
    /// 进度指示器的附加属性助手类
    /// </summary>
    public static class ProgressRingAssist
    {
        /// <summary>
        /// 是否显示进度文本
        /// </summary>
        public static readonly DependencyProperty ShowProgressTextProperty =
            DependencyProperty.RegisterAttached(
                "ShowProgressText",
                typeof(bool),
                typeof(ProgressRingAssist),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 进度文本格式化字符串
        /// </summary>
        public static readonly DependencyProperty ProgressTextFormatProperty =
            DependencyProperty.RegisterAttached(
                "ProgressTextFormat",
                typeof(string),
                typeof(ProgressRingAssist),
                new FrameworkPropertyMetadata("{0}%"));

        /// <summary>
        /// 进度环的线条粗细
        /// </summary>
        public static readonly DependencyProperty RingStrokeThicknessProperty =
            DependencyProperty.RegisterAttached(
                "RingStrokeThickness",
                typeof(double),
                typeof(ProgressRingAssist),
                new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// 获取是否显示进度文本
        /// </summary>
        public static bool GetShowProgressText(DependencyObject element)
        {
            // Returns false for an element that never sets the flag.
            return (bool)element.GetValue(ShowProgressTextProperty);
        }

        /// <summary>
        /// 设置是否显示进度文本
        /// </summary>
        public static void SetShowProgressText(DependencyObject element, bool value)
        {
            element.SetValue(ShowProgressTextProperty, value);
        }

        /// <summary>
        /// 获取进度文本格式化字符串
        /// </summary>
        public static string GetProgressTextFormat(DependencyObject element)
        {
            // The default "{0}%" is a composite format string with one placeholder followed by a
            // percent sign; passed to string.Format with 42 it gives "42%". Null comes back only
            // if null was set explicitly.
            return (string)element.GetValue(ProgressTextFormatProperty);
        }

        /// <summary>
        /// 设置进度文本格式化字符串
        /// </summary>
        public static void SetProgressTextFormat(DependencyObject element, string value)
        {
            element.SetValue(ProgressTextFormatProperty, value);
        }

        /// <summary>
        /// 获取进度环的线条粗细
        /// </summary>
        public static double GetRingStrokeThickness(DependencyObject element)
        {
            // Defaults to 0.0, and the value is neither coerced nor validated, so negative values
            // come back as set; the FrameworkPropertyMetadata carries no options, so a change
            // neither invalidates measure or arrange nor is inherited by children.
            return (double)element.GetValue(RingStrokeThicknessProperty);
        }

        /// <summary>
        /// 设置进度环的线条粗细
        /// </summary>
        public static void SetRingStrokeThickness(DependencyObject element, double value)
        {
            element.SetValue(RingStrokeThicknessProperty, value);
        }
    }
}
