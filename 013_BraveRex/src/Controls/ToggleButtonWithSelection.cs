/*
 * Adds a bindable IsSelected flag to a toggle button. The flag is separate from IsChecked, and
 * styles or bindings can use it as a second state.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
namespace BraveRex.Controls
{
    public class ToggleButtonWithSelection : ToggleButton
    {
        /// <summary>
        /// The value defaults to false, and no change callback is registered, so setting it only
        /// updates bindings and triggers.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
            typeof(Boolean), typeof(ToggleButtonWithSelection), new UIPropertyMetadata(false));

        public Boolean IsSelected
        {
            get { return (Boolean)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
