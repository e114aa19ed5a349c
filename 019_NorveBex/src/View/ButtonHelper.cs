/*
 * Registers an attached bool IsSelected property that markup can set on any element through
 * SetIsSelected. GetButtonIconDefault reads that same IsSelected value back. Both accessors reject
 * a null target with ArgumentNullException.
 */
using System.Windows;

namespace NorveBex.View
{
    public class ButtonHelper : DependencyObject
    {
        public static readonly DependencyProperty IsSelectedProperty
            = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(ButtonHelper));

        public static bool GetButtonIconDefault(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }
            return (bool)obj.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject obj, bool value)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }
            obj.SetValue(IsSelectedProperty, value);
        }
    }
}
