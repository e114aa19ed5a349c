/*
 * Keeps an IsPointerPressed flag on each ComboBoxItem in step with the left mouse button so styles
 * can show a pressed look. Class handlers registered once for the type set the flag when the left
 * button is pressed over an enabled item. They clear it on release, on mouse leave or on lost
 * capture, whichever comes first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonUI.Assists;

namespace CommonUI.Assists
{
    /// <summary>
    /// ComboBoxItem 的附加行为：
    /// 用于暴露“鼠标按下中”的状态，供样式触发器显示按下视觉。
    /// </summary>
    public static class ComboBoxItemAssist
    {
        /// <summary>
        /// 附加属性：标记该 ComboBoxItem 是否处于鼠标按下状态（左键）。
        /// 仅用于样式层触发（Style/Trigger 不直接支持按下检测），不直接参与布局。
        /// </summary>
        public static readonly DependencyProperty IsPointerPressedProperty =
            DependencyProperty.RegisterAttached(
                "IsPointerPressed",
                typeof(bool),
                typeof(ComboBoxItemAssist),
                new PropertyMetadata(false));

        /// <summary>
        /// These handlers become active only when the static constructor runs, the first time the
        /// class is used, for example when a style reads IsPointerPressedProperty; from then on
        /// they cover every ComboBoxItem.
        /// </summary>
        static ComboBoxItemAssist()
        {
            // 注册类级事件处理：
            // 1) PreviewMouseLeftButtonDown：进入按下状态
            // 2) PreviewMouseLeftButtonUp：离开按下状态
            // 3) MouseLeave：离开按下状态（避免某些情况下无法收到 Up）
            // 4) LostMouseCapture：丢失鼠标捕获导致无法收到 Up
            // handledEventsToo: true
            // 目的：例如用户从 ComboBoxItem 上按下左键拖到 ComboBoxItem 外, 然后才放开 → 会先触发 MouseLeave，然后 Up 事件没有命中控件，从而 LostMouseCapture
            EventManager.RegisterClassHandler(
                typeof(ComboBoxItem),
                UIElement.PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown),
                true);

            EventManager.RegisterClassHandler(
                typeof(ComboBoxItem),
                UIElement.PreviewMouseLeftButtonUpEvent,
                new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp),
                true);

            EventManager.RegisterClassHandler(
                typeof(ComboBoxItem),
                UIElement.MouseLeaveEvent,
                new MouseEventHandler(OnMouseLeave),
                true);

            EventManager.RegisterClassHandler(
                typeof(ComboBoxItem),
                UIElement.LostMouseCaptureEvent,
                new MouseEventHandler(OnLostMouseCapture),
                true);
        }

        /// <summary>
        /// 获取是否按下中附加属性（左键按下状态）。
        /// </summary>
        public static bool GetIsPointerPressed(DependencyObject element)
        {
            return (bool)element.GetValue(IsPointerPressedProperty);
        }

        /// <summary>
        /// 设置是否处于按下状态（通常不要手动设置，交给事件处理统一维护）。
        /// </summary>
        public static void SetIsPointerPressed(DependencyObject element, bool value)
        {
            element.SetValue(IsPointerPressedProperty, value);
        }

        /// <summary>
        /// 左键按下：将附加属性置为 true（显示按下视觉）。
        /// </summary>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The tunneling preview event passes through the item for a press on any of its
            // descendants, so pressing the text inside an item counts too.
            if (sender is ComboBoxItem item)
            {
                // 仅对可用项生效
                if (item.IsEnabled)
                {
                    SetIsPointerPressed(item, true);
                }
            }
        }

        /// <summary>
        /// 左键抬起：清除按下属性（恢复视觉）。
        /// </summary>
        private static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release, leave and lost capture clear the flag without checking IsEnabled, so each
            // of them resets it on disabled items as well.
            ClearPressed(sender);
        }

        /// <summary>
        /// 鼠标离开：清除按下属性（避免“仍显示按下但已离开”的视觉残留）。
        /// </summary>
        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ClearPressed(sender);
        }

        /// <summary>
        /// 丢失鼠标捕获：清除按下属性（避免显示异常残留）。
        /// </summary>
        private static void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            ClearPressed(sender);
        }

        /// <summary>
        /// 通用清除处理：将 ComboBoxItem 的按下附加属性置回 false。
        /// </summary>
        private static void ClearPressed(object sender)
        {
            // Writes false as a local value rather than clearing it, and a local value takes
            // precedence over style setters for this property.
            if (sender is ComboBoxItem item)
            {
                SetIsPointerPressed(item, false);
            }
        }
    }

}
