/*
 * Attached properties that switch a button's ButtonIcon style between default, hover, disabled and
 * checked styles. Setting the hover, disabled or checked style subscribes to the mouse,
 * IsEnabledChanged or Checked/Unchecked events, and setting it back to null unsubscribes. Setting
 * the default, disabled or checked style also applies the current state right away.
 * button_StateChanged holds the priority rule: disabled first, then checked, then default.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace CalmeVan.Helper
{
	/// <summary>
	/// a helper class for set style in code behind
	/// </summary>
	public static class ButtonHelperVector
	{
		/// <summary>
		/// This is the output the handlers write. It has no change callback, so a value set here
		/// directly is replaced on the next state change.
		/// </summary>
		public static readonly DependencyProperty ButtonIconProperty = DependencyProperty.RegisterAttached("ButtonIcon", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null));
		public static Style GetButtonIcon(DependencyObject obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			return (Style)obj.GetValue(ButtonIconProperty);
		}
		public static void SetButtonIcon(DependencyObject obj, Style value)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			obj.SetValue(ButtonIconProperty, value);
		}

		public static readonly DependencyProperty ButtonIconDefaultProperty = DependencyProperty.RegisterAttached("ButtonIconDefault", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconDefaultChanged));

		public static Style GetButtonIconDefault(DependencyObject obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			return (Style)obj.GetValue(ButtonIconDefaultProperty);
		}
		public static void SetButtonIconDefault(DependencyObject obj, Style value)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			obj.SetValue(ButtonIconDefaultProperty, value);
		}
		/// <summary>
		/// On non-button objects the value is only stored. On buttons the state is applied at once,
		/// so a new default shows unless a disabled or checked style takes priority.
		/// </summary>
		private static void ButtonIconDefaultChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (!(obj is ButtonBase)) return;

			button_StateChanged(obj, args);
		}
        
        public static readonly DependencyProperty ButtonIconHoverProperty = DependencyProperty.RegisterAttached("ButtonIconHover", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconHoverChanged));

		public static Style GetButtonIconHover(DependencyObject obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			return (Style)obj.GetValue(ButtonIconHoverProperty);
		}
		public static void SetButtonIconHover(DependencyObject obj, Style value)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			obj.SetValue(ButtonIconHoverProperty, value);
		}
		/// <summary>
		/// Each non-null value adds the handlers again, so setting two non-null values in a row
		/// makes each handler run twice per event, and one null removes only one pair.
		/// </summary>
		private static void ButtonIconHoverChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (!(obj is ButtonBase)) return;

			ButtonBase button = obj as ButtonBase;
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
		/// Hover applies only to enabled buttons; a null hover style leaves the current icon as it
		/// is.
		/// </summary>
		private static void button_MouseEnter(object sender, RoutedEventArgs args)
		{
			ButtonBase button = sender as ButtonBase;

			if (button.IsEnabled)
			{
				Style icon = ButtonHelperVector.GetButtonIconHover(button);
				if (icon != null)
				{
					SetButtonIcon(button, icon);
				}
			}
		}
		/// <summary>
		/// On leave, a disabled button gets the disabled style and an enabled one the default; a
		/// null style leaves the icon unchanged.
		/// </summary>
		private static void button_MouseLeave(object sender, RoutedEventArgs args)
		{
			ButtonBase button = sender as ButtonBase;

			Style icon = null;
			if (!button.IsEnabled)
			{
				icon = ButtonHelperVector.GetButtonIconDisabled(button);
			}
			else
			{
				icon = ButtonHelperVector.GetButtonIconDefault(button);
			}

			if (icon != null)
			{
				SetButtonIcon(button, icon);
			}
		}
		
		public static readonly DependencyProperty ButtonIconDisabledProperty = DependencyProperty.RegisterAttached("ButtonIconDisabled", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconDisabledChanged));

		public static Style GetButtonIconDisabled(DependencyObject obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			return (Style)obj.GetValue(ButtonIconDisabledProperty);
		}
		public static void SetButtonIconDisabled(DependencyObject obj, Style value)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			obj.SetValue(ButtonIconDisabledProperty, value);
		}
		/// <summary>
		/// IsEnabledChanged uses the same handler signature as button_StateChanged, so it is hooked
		/// directly and no adapter is needed.
		/// </summary>
		private static void ButtonIconDisabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (!(obj is ButtonBase)) return;

			ButtonBase button = obj as ButtonBase;

			if (args.NewValue == null)
			{
				button.IsEnabledChanged -= button_StateChanged;
			}
			else
			{
				button.IsEnabledChanged += button_StateChanged;
			}

			// Applies the state right away, so a button that is already disabled switches icons
			// without waiting for an IsEnabled change.
			button_StateChanged(obj, args);
		}
		
		/// <summary>
		/// This property is registered as Style, matching the getter's cast, so the value
		/// stored here is one the getter can cast.
		/// </summary>
		public static readonly DependencyProperty ButtonIconCheckedProperty = DependencyProperty.RegisterAttached("ButtonIconChecked", typeof(Style), typeof(ButtonHelperVector), new UIPropertyMetadata(null, ButtonIconCheckedChanged));

		public static Style GetButtonIconChecked(DependencyObject obj)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			return (Style)obj.GetValue(ButtonIconCheckedProperty);
		}
		public static void SetButtonIconChecked(DependencyObject obj, Style value)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			obj.SetValue(ButtonIconCheckedProperty, value);
		}
		/// <summary>
		/// Only ToggleButton has a checked state; Checked and Unchecked share one handler, because
		/// button_StateChanged works out the state itself.
		/// </summary>
		private static void ButtonIconCheckedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			if (!(obj is ToggleButton)) return;

			ToggleButton button = obj as ToggleButton;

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
			// Runs once at once with null arguments, which button_Checked ignores, so the icon
			// matches the current IsChecked.
			button_Checked(obj, null);
		}
		/// <summary>
		/// Adapts the routed-event signature to button_StateChanged; the empty argument object is
		/// never read.
		/// </summary>
		private static void button_Checked(object sender, RoutedEventArgs e)
		{
			button_StateChanged(sender, new DependencyPropertyChangedEventArgs());
		}
		/// <summary>
		/// Every caller above passes a ButtonBase, so button is not null here.
		/// </summary>
		private static void button_StateChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			ButtonBase button = sender as ButtonBase;
			ToggleButton toggle = sender as ToggleButton;

			// A disabled button with no disabled style falls through to the default style and
			// skips the checked check.
			if (!button.IsEnabled)
			{
				Style iconDisabled = ButtonHelperVector.GetButtonIconDisabled(button);
				if (iconDisabled != null)
				{
					SetButtonIcon(button, iconDisabled);
					return;
				}
			}
			else if (toggle != null)
			{
				// IsChecked null (the indeterminate state) counts as unchecked.
				if (toggle.IsChecked != null && (bool)toggle.IsChecked)
				{
					Style iconChecked = ButtonHelperVector.GetButtonIconChecked(button);
					if (iconChecked != null)
					{
						SetButtonIcon(button, iconChecked);
						return;
					}
				}
			}

			// This is the fallback when no higher style applies; a null default clears ButtonIcon.
			SetButtonIcon(button, ButtonHelperVector.GetButtonIconDefault(button));
		}
	}

}
