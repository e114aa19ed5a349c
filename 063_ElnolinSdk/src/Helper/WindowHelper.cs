using System;
using System.Windows;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Window Helper class object.
    /// </summary>
    public static class WindowHelper
    {
        /// <summary>
        /// Registers the AllowsTransparencyOnXPProperty.
        /// </summary>
        public static readonly DependencyProperty AllowsTransparencyOnXPProperty = DependencyProperty.RegisterAttached(
            "AllowsTransparencyOnXP", typeof(bool), typeof(WindowHelper));

        /// <summary>
        /// Gets if transparency is allowed on XP.
        /// </summary>
        /// <param name="target">Dependency Object target</param>
        /// <returns> Transparency allowed flag value.</returns>
        public static bool GetAllowsTransparencyOnXP(DependencyObject target)
        {
            // A null target throws rather than returning a default. An unset target reads as
            // false, the default for bool.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            else
            {
                // The property is registered as bool, so the stored value always unboxes to bool.
                return (bool)target.GetValue(AllowsTransparencyOnXPProperty);
            }
        }

        /// <summary>
        /// Sets the AllowsTransparencyOnXP property
        /// </summary>
        /// <param name="target">Dependency object target</param>
        /// <param name="value">Transparency allowed value.</param>
        public static void SetAllowsTransparencyOnXP(DependencyObject target, bool value)
        {
            // A null target throws, the same as in the getter.
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            else
            {
                target.SetValue(AllowsTransparencyOnXPProperty, value);
            }
        }
    }
}
