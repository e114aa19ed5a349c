/*
 * Registers an attached string property named State, with "Normal" as its default, plus the
 * Get/Set pair WPF needs to read and write it on any DependencyObject from code or XAML.
 */
using System.Windows;

namespace CommonUI.Assists
{
    /// <summary>
    /// 条形进度条辅助类
    /// </summary>
    public static class BarProgressAssist
    {
        /// <summary>
        /// 状态属性
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.RegisterAttached("State", typeof(string), typeof(BarProgressAssist),
                new FrameworkPropertyMetadata("Normal"));

        /// <summary>
        /// 获取状态
        /// </summary>
        public static string GetState(DependencyObject element)
        {
            // An element that never had State set returns "Normal", the registered default.
            return (string)element.GetValue(StateProperty);
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        public static void SetState(DependencyObject element, string value)
        {
            element.SetValue(StateProperty, value);
        }
    }
}
