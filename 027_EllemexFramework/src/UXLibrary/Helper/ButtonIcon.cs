using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace Ellemex.Framework.UXLibrary.Helper
{
    /// <summary>
    /// Adds button icons to any button control for all possible states without
    /// dependending on explicit button templates for every control.
    /// </summary>
    public static class ButtonIcon
    {
        /// <summary>
        /// Gets the default icon image for <see cref="ButtonBase"/> controls.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the source image from.</param>
        /// <returns>The default <see cref="ImageSource"/>.</returns>
        public static ImageSource GetDefault(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DefaultProperty);
        }

        /// <summary>
        /// Sets the default icon image for <see cref="ButtonBase"/> controls.
        /// </summary>
        /// <param name="obj">Reference to the to <see cref="DependencyObject"/> to get the source image.</param>
        /// <param name="value">The desired default icon image.</param>
        public static void SetDefault(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DefaultProperty, value);
        }

        /// <summary>
        /// Gets whether a default icon image has been supplied.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to query.</param>
        /// <returns>True if a default icon image is set.</returns>
        public static bool GetIsDefaultSupplied(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDefaultSuppliedProperty);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.Default</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty DefaultProperty
            = DependencyProperty.RegisterAttached(
                "Default", typeof(ImageSource), typeof(ButtonIcon), new UIPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Keeps IsDefaultSupplied in step: true for any non-null image, false when
                    // cleared, so templates can trigger on it.
                    d.SetValue(IsDefaultSuppliedPropertyKey, e.NewValue != null);
                }));

        /// <summary>
        /// The key is the only way to write the read-only flag, which the Default change callback
        /// does.
        /// </summary>
        public static readonly DependencyPropertyKey IsDefaultSuppliedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsDefaultSupplied", typeof(bool), typeof(ButtonIcon), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <c>ButtonIcon.IsDefaultSupplied</c> read-only XAML
        /// attached property.
        /// <para />
        /// The property is set to true by <see cref="ButtonIcon.Default"/>
        /// if supplied.
        /// </summary>
        public static readonly DependencyProperty IsDefaultSuppliedProperty =
            IsDefaultSuppliedPropertyKey.DependencyProperty;

        #region Hovered
        /// <summary>
        /// Gets the icon image for <see cref="ButtonBase"/> controls when hovered.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the source image from.</param>
        /// <returns>The hovered <see cref="ImageSource"/>.</returns>
        public static ImageSource GetHovered(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(HoveredProperty);
        }

        /// <summary>
        /// Sets the icon image for <see cref="ButtonBase"/> controls when hovered.
        /// </summary>
        /// <param name="obj">Reference to the to <see cref="DependencyObject"/> to get the source image.</param>
        /// <param name="value">The desired hovered icon image.</param>
        public static void SetHovered(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(HoveredProperty, value);
        }

        /// <summary>
        /// Gets whether a hovered icon image has been supplied.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to query.</param>
        /// <returns>True if a hovered icon image is set.</returns>
        public static bool GetIsHoveredSupplied(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHoveredSuppliedProperty);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.Hovered</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty HoveredProperty
            = DependencyProperty.RegisterAttached(
                "Hovered", typeof(ImageSource), typeof(ButtonIcon), new UIPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Keeps IsHoveredSupplied true only while a non-null hovered image is set.
                    d.SetValue(IsHoveredSuppliedPropertyKey, e.NewValue != null);
                }));

        /// <summary>
        /// Write access to IsHoveredSupplied; the Hovered change callback is what sets it.
        /// </summary>
        public static readonly DependencyPropertyKey IsHoveredSuppliedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsHoveredSupplied", typeof(bool), typeof(ButtonIcon), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <c>ButtonIcon.IsHoveredSupplied</c> read-only XAML
        /// attached property.
        /// <para />
        /// The property is set to true by <see cref="ButtonIcon.Hovered"/>
        /// if supplied.
        /// </summary>
        public static readonly DependencyProperty IsHoveredSuppliedProperty =
            IsHoveredSuppliedPropertyKey.DependencyProperty;
        #endregion
        #region Disabled
        /// <summary>
        /// Gets the icon image for <see cref="ButtonBase"/> controls when disabled.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the source image from.</param>
        /// <returns>The disabled <see cref="ImageSource"/>.</returns>
        public static ImageSource GetDisabled(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DisabledProperty);
        }

        /// <summary>
        /// Sets the icon image for <see cref="ButtonBase"/> controls when disabled.
        /// </summary>
        /// <param name="obj">Reference to the to <see cref="DependencyObject"/> to get the source image.</param>
        /// <param name="value">The desired disabled icon image.</param>
        public static void SetDisabled(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DisabledProperty, value);
        }

        /// <summary>
        /// Gets whether a disabled icon image has been supplied.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to query.</param>
        /// <returns>True if a disabled icon image is set.</returns>
        public static bool GetIsDisabledSupplied(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDisabledSuppliedProperty);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.Disabled</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty DisabledProperty
            = DependencyProperty.RegisterAttached(
                "Disabled", typeof(ImageSource), typeof(ButtonIcon), new UIPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Keeps IsDisabledSupplied true only while a non-null disabled image is set.
                    d.SetValue(IsDisabledSuppliedPropertyKey, e.NewValue != null);
                }));

        /// <summary>
        /// Write access to IsDisabledSupplied; the Disabled change callback is what sets it.
        /// </summary>
        public static readonly DependencyPropertyKey IsDisabledSuppliedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsDisabledSupplied", typeof(bool), typeof(ButtonIcon), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <c>ButtonIcon.IsDisabledSupplied</c> read-only XAML
        /// attached property.
        /// <para />
        /// The property is set to true by <see cref="ButtonIcon.Disabled"/>
        /// if supplied.
        /// </summary>
        public static readonly DependencyProperty IsDisabledSuppliedProperty =
            IsDisabledSuppliedPropertyKey.DependencyProperty;
        #endregion
        #region Checked
        /// <summary>
        /// Gets the icon image for <see cref="ButtonBase"/> controls when checked.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the source image from.</param>
        /// <returns>The checked <see cref="ImageSource"/>.</returns>
        public static ImageSource GetChecked(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(CheckedProperty);
        }

        /// <summary>
        /// Sets the icon image for <see cref="ButtonBase"/> controls when checked.
        /// </summary>
        /// <param name="obj">Reference to the to <see cref="DependencyObject"/> to get the source image.</param>
        /// <param name="value">The desired checked icon image.</param>
        public static void SetChecked(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(CheckedProperty, value);
        }

        /// <summary>
        /// Gets whether a checked icon image has been supplied.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to query.</param>
        /// <returns>True if a checked icon image is set.</returns>
        public static bool GetIsCheckedSupplied(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCheckedSuppliedProperty);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.Checked</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty CheckedProperty
            = DependencyProperty.RegisterAttached(
                "Checked", typeof(ImageSource), typeof(ButtonIcon), new UIPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Keeps IsCheckedSupplied true only while a non-null checked image is set.
                    d.SetValue(IsCheckedSuppliedPropertyKey, e.NewValue != null);
                }));

        /// <summary>
        /// Write access to IsCheckedSupplied; the Checked change callback is what sets it.
        /// </summary>
        public static readonly DependencyPropertyKey IsCheckedSuppliedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsCheckedSupplied", typeof(bool), typeof(ButtonIcon), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <c>ButtonIcon.IsCheckedSupplied</c> read-only XAML
        /// attached property.
        /// <para />
        /// The property is set to true by <see cref="ButtonIcon.Checked"/>
        /// if supplied.
        /// </summary>
        public static readonly DependencyProperty IsCheckedSuppliedProperty =
            IsCheckedSuppliedPropertyKey.DependencyProperty;
        #endregion
        #region Pressed
        /// <summary>
        /// Gets the icon image for <see cref="ButtonBase"/> controls when pressed.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the source image from.</param>
        /// <returns>The pressed <see cref="ImageSource"/>.</returns>
        public static ImageSource GetPressed(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(PressedProperty);
        }

        /// <summary>
        /// Sets the icon image for <see cref="ButtonBase"/> controls when pressed.
        /// </summary>
        /// <param name="obj">Reference to the to <see cref="DependencyObject"/> to get the source image.</param>
        /// <param name="value">The desired pressed icon image.</param>
        public static void SetPressed(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(PressedProperty, value);
        }

        /// <summary>
        /// Gets whether a pressed icon image has been supplied.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to query.</param>
        /// <returns>True if a pressed icon image is set.</returns>
        public static bool GetIsPressedSupplied(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPressedSuppliedProperty);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.Pressed</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty PressedProperty
            = DependencyProperty.RegisterAttached(
                "Pressed", typeof(ImageSource), typeof(ButtonIcon), new UIPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Keeps IsPressedSupplied true only while a non-null pressed image is set.
                    d.SetValue(IsPressedSuppliedPropertyKey, e.NewValue != null);
                }));

        /// <summary>
        /// Write access to IsPressedSupplied; the Pressed change callback is what sets it.
        /// </summary>
        public static readonly DependencyPropertyKey IsPressedSuppliedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsPressedSupplied", typeof(bool), typeof(ButtonIcon), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <c>ButtonIcon.IsPressedSupplied</c> read-only XAML
        /// attached property.
        /// <para />
        /// The property is set to true by <see cref="ButtonIcon.Pressed"/>
        /// if supplied.
        /// </summary>
        public static readonly DependencyProperty IsPressedSuppliedProperty =
            IsPressedSuppliedPropertyKey.DependencyProperty;
        #endregion

        #region Internally effective Source
        /// <summary>
        /// Gets the icon image that is calculated internally based on the
        /// state of the complete control. (Available via data binding.)
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the source image from.</param>
        /// <returns>The effective <see cref="ImageSource"/>.</returns>
        public static ImageSource GetInternalEffectiveSource(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(InternalEffectiveSourceProperty);
        }

        /// <summary>
        /// Sets the icon image that is calculated internally based on the
        /// state of the complete control.
        /// This property should be only used internally within ButtonIcon.ApplyIcon
        /// or within custom button template.
        /// </summary>
        /// <param name="obj">Reference to the to <see cref="DependencyObject"/> to get the source image.</param>
        /// <param name="value">The calculated effectiv icon image.</param>
        public static void SetInternalEffectiveSource(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(InternalEffectiveSourceProperty, value);
        }

        /// <summary>
        /// Gets whether an internally effective icon image has been supplied.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to query.</param>
        /// <returns>True if an internally effective icon image is set.</returns>
        public static bool GetIsInternalEffectiveSourceSupplied(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsInternalEffectiveSourceSuppliedProperty);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.InternalEffectiveSource</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty InternalEffectiveSourceProperty
            = DependencyProperty.RegisterAttached(
                "InternalEffectiveSource", typeof(ImageSource), typeof(ButtonIcon), new UIPropertyMetadata(null, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                {
                    // Keeps IsInternalEffectiveSourceSupplied true only while a non-null effective
                    // image is set.
                    d.SetValue(IsInternalEffectiveSourceSuppliedPropertyKey, e.NewValue != null);
                }));

        /// <summary>
        /// Write access to IsInternalEffectiveSourceSupplied; the InternalEffectiveSource change
        /// callback is what sets it.
        /// </summary>
        public static readonly DependencyPropertyKey IsInternalEffectiveSourceSuppliedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsInternalEffectiveSourceSupplied", typeof(bool), typeof(ButtonIcon), new UIPropertyMetadata(false));

        /// <summary>
        /// Identifies the <c>ButtonIcon.IsInternalEffectiveSourceSupplied</c> read-only XAML
        /// attached property.
        /// <para />
        /// The property is set to true by <see cref="ButtonIcon.InternalEffectiveSource"/>
        /// if supplied.
        /// </summary>
        public static readonly DependencyProperty IsInternalEffectiveSourceSuppliedProperty =
            IsInternalEffectiveSourceSuppliedPropertyKey.DependencyProperty;
        #endregion

        /// <summary>
        /// Gets the vertical placement of the icon relative to the content.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the placement from.</param>
        /// <returns>The current <see cref="ButtonIconVerticalPlacement"/></returns>
        public static ButtonIconVerticalPlacement GetVerticalPlacement(DependencyObject obj)
        {
            return (ButtonIconVerticalPlacement)obj.GetValue(VerticalPlacementProperty);
        }

        /// <summary>
        /// Sets the placement of the icon relative to the content.
        /// </summary>
        /// <param name="obj">Reference to the <see cref="DependencyObject"/>.</param>
        /// <param name="value">Specifies the vertical placement of the icon relative to the content.</param>
        public static void SetVerticalPlacement(DependencyObject obj, ButtonIconVerticalPlacement value)
        {
            obj.SetValue(VerticalPlacementProperty, value);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.VerticalPlacement</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty VerticalPlacementProperty
            = DependencyProperty.RegisterAttached(
                "VerticalPlacement", typeof(ButtonIconVerticalPlacement), typeof(ButtonIcon), new UIPropertyMetadata(ButtonIconVerticalPlacement.Inline));

        /// <summary>
        /// Gets the horizontal alignment of the icon within a layout grid
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to get the alignment from.</param>
        /// <returns>Current <see cref="ButtonIconHorizontalAlignment"/></returns>
        public static ButtonIconHorizontalAlignment GetHorizontalAlignment(DependencyObject obj)
        {
            return (ButtonIconHorizontalAlignment)obj.GetValue(HorizontalAlignmentProperty);
        }

        /// <summary>
        /// Sets the horizontal alignment of the icon within a layout grid
        /// </summary>
        /// <param name="obj">Reference to the <see cref="DependencyObject"/>.</param>
        /// <param name="value">Specifies the horizontal alignment of the icon.</param>
        public static void SetHorizontalAlignment(DependencyObject obj, ButtonIconHorizontalAlignment value)
        {
            obj.SetValue(HorizontalAlignmentProperty, value);
        }

        /// <summary>
        /// Identifies the <c>ButtenIcon.HorizontalAlignment</c> XAML attached property.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty
            = DependencyProperty.RegisterAttached(
                "HorizontalAlignment", typeof(ButtonIconHorizontalAlignment), typeof(ButtonIcon), new UIPropertyMetadata(ButtonIconHorizontalAlignment.Left));
    }
}
