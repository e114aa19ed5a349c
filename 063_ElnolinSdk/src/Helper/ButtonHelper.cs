using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Attached icons of a button for its states. <see cref="ButtonIconProperty"/> holds the icon for
    /// the current state (a button template shows it): disabled first, then pressed, hover, checked
    /// (toggle buttons) and default; a state without an icon falls back to the default icon.
    /// </summary>
    public static class ButtonHelper
    {
        public static readonly DependencyProperty ButtonIconProperty =
            DependencyProperty.RegisterAttached("ButtonIcon", typeof(ImageSource), typeof(ButtonHelper), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ButtonIconDefaultProperty = RegisterStateIcon("ButtonIconDefault");
        public static readonly DependencyProperty ButtonIconDisabledProperty = RegisterStateIcon("ButtonIconDisabled");
        public static readonly DependencyProperty ButtonIconHoverProperty = RegisterStateIcon("ButtonIconHover");
        public static readonly DependencyProperty ButtonIconPressedProperty = RegisterStateIcon("ButtonIconPressed");
        public static readonly DependencyProperty ButtonIconCheckedProperty = RegisterStateIcon("ButtonIconChecked");

        private static readonly DependencyProperty IsTrackedProperty =
            DependencyProperty.RegisterAttached("IsTracked", typeof(bool), typeof(ButtonHelper), new FrameworkPropertyMetadata(false));

        public static ImageSource GetButtonIcon(DependencyObject obj) { return (ImageSource)obj.GetValue(ButtonIconProperty); }
        public static void SetButtonIcon(DependencyObject obj, ImageSource value) { obj.SetValue(ButtonIconProperty, value); }

        public static ImageSource GetButtonIconDefault(DependencyObject obj) { return (ImageSource)obj.GetValue(ButtonIconDefaultProperty); }
        public static void SetButtonIconDefault(DependencyObject obj, ImageSource value) { obj.SetValue(ButtonIconDefaultProperty, value); }

        public static ImageSource GetButtonIconDisabled(DependencyObject obj) { return (ImageSource)obj.GetValue(ButtonIconDisabledProperty); }
        public static void SetButtonIconDisabled(DependencyObject obj, ImageSource value) { obj.SetValue(ButtonIconDisabledProperty, value); }

        public static ImageSource GetButtonIconHover(DependencyObject obj) { return (ImageSource)obj.GetValue(ButtonIconHoverProperty); }
        public static void SetButtonIconHover(DependencyObject obj, ImageSource value) { obj.SetValue(ButtonIconHoverProperty, value); }

        public static ImageSource GetButtonIconPressed(DependencyObject obj) { return (ImageSource)obj.GetValue(ButtonIconPressedProperty); }
        public static void SetButtonIconPressed(DependencyObject obj, ImageSource value) { obj.SetValue(ButtonIconPressedProperty, value); }

        public static ImageSource GetButtonIconChecked(DependencyObject obj) { return (ImageSource)obj.GetValue(ButtonIconCheckedProperty); }
        public static void SetButtonIconChecked(DependencyObject obj, ImageSource value) { obj.SetValue(ButtonIconCheckedProperty, value); }

        private static DependencyProperty RegisterStateIcon(string name)
        {
            return DependencyProperty.RegisterAttached(name, typeof(ImageSource), typeof(ButtonHelper), new FrameworkPropertyMetadata(null, OnStateIconChanged));
        }

        private static void OnStateIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as ButtonBase;
            if (button == null)
            {
                return;
            }

            if (!(bool)button.GetValue(IsTrackedProperty))
            {
                button.SetValue(IsTrackedProperty, true);
                button.IsEnabledChanged += (sender, args) => Update(button);
                button.MouseEnter += (sender, args) => Update(button);
                button.MouseLeave += (sender, args) => Update(button);
                button.PreviewMouseLeftButtonDown += (sender, args) => button.Dispatcher.BeginInvoke(new System.Action(() => Update(button)));
                button.PreviewMouseLeftButtonUp += (sender, args) => button.Dispatcher.BeginInvoke(new System.Action(() => Update(button)));
                var toggle = button as ToggleButton;
                if (toggle != null)
                {
                    toggle.Checked += (sender, args) => Update(button);
                    toggle.Unchecked += (sender, args) => Update(button);
                }
            }

            Update(button);
        }

        private static void Update(ButtonBase button)
        {
            ImageSource icon = null;
            var toggle = button as ToggleButton;
            if (!button.IsEnabled)
            {
                icon = GetButtonIconDisabled(button);
            }
            else if (button.IsPressed || Mouse.LeftButton == MouseButtonState.Pressed && button.IsMouseOver)
            {
                icon = GetButtonIconPressed(button) ?? GetButtonIconHover(button);
            }
            else if (button.IsMouseOver)
            {
                icon = GetButtonIconHover(button);
            }

            if (icon == null && toggle != null && toggle.IsChecked == true)
            {
                icon = GetButtonIconChecked(button);
            }

            SetButtonIcon(button, icon ?? GetButtonIconDefault(button));
        }
    }
}
