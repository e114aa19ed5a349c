/*
 * Swaps a button's ButtonIcon style among attached source styles to match its state: default,
 * hovered, disabled or checked. Setting Default, Disabled or Checked re-evaluates the state at
 * once through button_StateChanged. Setting Disabled also hooks IsEnabledChanged, and setting
 * Checked hooks Checked and Unchecked, so later changes re-run the same selection. Setting Hover
 * hooks MouseEnter and MouseLeave, which swap to the hover style and back. All state lives in the
 * attached values on each button, so the class keeps no per-button fields.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ellemex.Duplicate.Helper
{
    public static class ButtonHelperVector
    {
        /// <summary>
        /// This is the output property. The handlers below write the chosen style here, so a value
        /// set directly is replaced the next time one of them runs.
        /// </summary>
        public static readonly DependencyProperty ButtonIconProperty
            = DependencyProperty.RegisterAttached("ButtonIcon", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null));

        public static Style GetButtonIcon(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            return (Style)obj.GetValue(ButtonIconProperty);
        }

        public static void SetButtonIcon(DependencyObject obj, Style value)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            obj.SetValue(ButtonIconProperty, value);
        }


        //ButtonIconDefault
        public static readonly DependencyProperty ButtonIconDefaultProperty
            = DependencyProperty.RegisterAttached("ButtonIconDefault", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconDefaultChanged));

        public static Style GetButtonIconDefault(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            return (Style)obj.GetValue(ButtonIconDefaultProperty);
        }
        public static void SetButtonIconDefault(DependencyObject obj, Style value)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            obj.SetValue(ButtonIconDefaultProperty, value);
        }
        /// <summary>
        /// Only ButtonBase targets react. No events are hooked here because the default style is
        /// read fresh whenever the state handler or MouseLeave runs, so this only re-applies the
        /// current state once.
        /// </summary>
        private static void ButtonIconDefaultChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if(!(obj is ButtonBase))return;

            button_StateChanged(obj, args);
        }

        //ButtonIconHover
        public static readonly DependencyProperty ButtonIconHoverProperty
            = DependencyProperty.RegisterAttached("ButtonIconHover", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconHoverChanged));

        public static Style GetButtonIconHover(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            return (Style)obj.GetValue(ButtonIconHoverProperty);
        }

        public static void SetButtonIconHover(DependencyObject obj, Style value)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            obj.SetValue(ButtonIconHoverProperty, value);
        }

        /// <summary>
        /// A null value unhooks the mouse handlers and a non-null one hooks them. The hover style
        /// is not applied here, only on the next MouseEnter.
        /// </summary>
        private static void ButtonIconHoverChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var button = obj as ButtonBase;
            if (button == null) return;
            if (args.NewValue == null)
            {
                button.MouseEnter -= button_MouseEnter;
                button.MouseLeave -= button_MouseLeave;
            }
            else
            {
                button.MouseEnter += button_MouseEnter;
                button.MouseLeave += button_MouseLeave;
            }
        }
        /// <summary>
        /// Shows the hover style only while the button is enabled, so a disabled button keeps its
        /// current icon under the pointer.
        /// </summary>
        private static void button_MouseEnter(object sender, RoutedEventArgs args)
        {
            var button = sender as ButtonBase;
            if (button.IsEnabled)
            {
                var icon = GetButtonIconHover(button);
                if (icon != null)
                {
                    SetButtonIcon(button, icon);
                }
            }
        }
        /// <summary>
        /// Restores the disabled style for a disabled button and the default style otherwise. A
        /// null candidate leaves the current icon untouched. A checked toggle goes back to the
        /// default style here, not the checked one.
        /// </summary>
        private static void button_MouseLeave(object sender, RoutedEventArgs args)
        {
            var button = sender as ButtonBase;
            Style icon = null;

            if (!button.IsEnabled)
            {
                icon = GetButtonIconDisabled(button);
            }
            else
            {
                icon = GetButtonIconDefault(button);
            }

            if (icon != null)
            {
                SetButtonIcon(button, icon);
            }
        }

        //ButtonIconDisabled
        public static readonly DependencyProperty ButtonIconDisabledProperty
            = DependencyProperty.RegisterAttached("ButtonIconDisabled", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconDisabledChanged));

        public static Style GetButtonIconDisabled(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            return (Style)obj.GetValue(ButtonIconDisabledProperty);
        }

        public static void SetButtonIconDisabled(DependencyObject obj, Style value)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            obj.SetValue(ButtonIconDisabledProperty, value);
        }

        /// <summary>
        /// Tracks IsEnabledChanged only while a disabled style is set. It then applies the current
        /// state immediately, so a button that is already disabled shows the new style.
        /// </summary>
        private static void ButtonIconDisabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var button = obj as ButtonBase;
            if (button == null) return;
            if (args.NewValue == null)
            {
                button.IsEnabledChanged -= button_StateChanged;
            }
            else
            {
                button.IsEnabledChanged += button_StateChanged;
            }
            button_StateChanged(obj, args);
        }

        //Checkbox & Checked
        public static readonly DependencyProperty ButtonIconCheckedProperty
            = DependencyProperty.RegisterAttached("ButtonIconChecked", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconCheckedChanged));
        public static Style GetButtonIconChecked(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            return (Style)obj.GetValue(ButtonIconCheckedProperty);
        }

        public static void SetButtonIconChecked(DependencyObject obj, Style value)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            obj.SetValue(ButtonIconCheckedProperty, value);
        }

        /// <summary>
        /// Only ToggleButton targets respond. Checked and Unchecked both route to one handler,
        /// which re-runs the full state selection. The trailing call applies the current IsChecked
        /// value right away.
        /// </summary>
        private static void ButtonIconCheckedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var button = obj as ToggleButton;
            if (button == null) return;
            if (args.NewValue == null)
            {
                button.Checked -= button_Checked;
                button.Unchecked -= button_Checked;
            }
            else
            {
                button.Checked += button_Checked;
                button.Unchecked += button_Checked;
            }
            button_Checked(obj, null);
        }

        /// <summary>
        /// Adapts the routed-event signature to button_StateChanged, which ignores its event args,
        /// so an empty default value is passed.
        /// </summary>
        private static void button_Checked(object sender, RoutedEventArgs e)
        {
            button_StateChanged(sender, default(DependencyPropertyChangedEventArgs));
        }
        /// <summary>
        /// Picks ButtonIcon by priority: the disabled style when the button is disabled, else the
        /// checked style for a toggle whose IsChecked is true, else the default. A missing
        /// higher-priority style falls through to the default; for example, a disabled button with
        /// no disabled style gets the default style.
        /// </summary>
        private static void button_StateChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var button = sender as ButtonBase;
            var toggleButton = sender as ToggleButton;

            if (!button.IsEnabled)
            {
                var icon = GetButtonIconDisabled(button);
                if (icon != null)
                {
                    SetButtonIcon(button, icon);
                    return;
                }
            }
            else if (toggleButton != null)
            {
                // IsChecked is a nullable bool. Null, the indeterminate state, is treated like
                // unchecked and falls through to the default.
                if (toggleButton.IsChecked != null)
                {
                    if ((bool)toggleButton.IsChecked)
                    {
                        var icon = GetButtonIconChecked(button);
                        if (icon != null)
                        {
                            SetButtonIcon(button, icon);
                            return;
                        }
                    }
                }
            }
            // If no default style is set, this writes null and clears the icon.
            SetButtonIcon(button, GetButtonIconDefault(button));
        }
    }
}
