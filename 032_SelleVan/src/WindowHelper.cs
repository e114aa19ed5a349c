using System;
using System.Windows;

namespace SelleVan
{
    /// <summary>
    /// Helper for hosting windows.
    /// </summary>
    public static class WindowHelper
    {
        /// <summary>
        /// Identifies the <see cref="AllowsTransparencyOnXP"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AllowsTransparencyOnXPProperty =
            DependencyProperty.RegisterAttached(
                "AllowsTransparencyOnXP", typeof(bool), typeof(WindowHelper));

        /// <summary>
        /// Gets the value of the <see cref="AllowsTransparencyOnXPProperty"/>
        /// attached property for a specified <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="target">The element from which the property value is read.</param>
        /// <returns>The <see cref="AllowsTransparencyOnXPProperty"/> property value for the element.</returns>
        public static bool GetAllowsTransparencyOnXP(DependencyObject target)
        {
            // A null target throws instead of reading back the default value, the same as the
            // setter.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // No default metadata is registered, so an element where the property was never set
            // reads back false.
            return (bool)target.GetValue(AllowsTransparencyOnXPProperty);
        }

        /// <summary>
        /// Sets the value of the <see cref="AllowsTransparencyOnXPProperty"/>
        /// attached property for a specified <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="target">The element to which the attached property is written.</param>
        /// <param name="value">The needed <see cref="AllowsTransparencyOnXPProperty"/> value.</param>
        public static void SetAllowsTransparencyOnXP(DependencyObject target, bool value)
        {
            // The value is stored on the given element, not on WindowHelper.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

             target.SetValue(AllowsTransparencyOnXPProperty, value);
        }
    }
}
