using System.Windows;

namespace BackItUp.Theme
{
    public static class HighContrast
    {
        /// <summary>
        /// this property is attached with UI, when anything is changed in UI, it changed the value.
        /// All UI elements which are using this attached properties will be loosly bind with this. 
        /// and setvalue will change the value of all the element.
        /// </summary>
        public static readonly DependencyProperty IsHighContrastModeProperty = DependencyProperty.RegisterAttached("IsHighContrastMode", typeof(bool), typeof(HighContrast), new UIPropertyMetadata(false));

        /// <summary>
        /// The default is false. The metadata has no inheritance flag, so setting this on a parent
        /// does not reach its child elements.
        /// </summary>
        public static bool GetIsHighContrastMode(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHighContrastModeProperty);
        }

        public static void SetIsHighContrastMode(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHighContrastModeProperty, value);
        }
    }
}
