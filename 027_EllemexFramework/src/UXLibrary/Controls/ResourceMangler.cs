/*
 * Keeps exactly one resource entry on this content control, so that anything inside it resolves
 * ResourceKey to ResourceValue. Both properties share one change callback that rebuilds the
 * control's Resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// This class maniplulates the ResourceDictionary in XAML in a hard and sloppy way.
    /// </summary>
    public class ResourceMangler : ContentControl
    {
        public static readonly DependencyProperty ResourceKeyProperty;
        public static readonly DependencyProperty ResourceValueProperty;

        /// <summary>
        /// Registers both properties with the same callback, so a change to either one rebuilds the
        /// dictionary. It also turns off focus for this type, so the wrapper never takes keyboard
        /// focus itself.
        /// </summary>
        static ResourceMangler()
        {
            ResourceKeyProperty = DependencyProperty.Register(
                "ResourceKey",
                typeof(System.Object),
                typeof(ResourceMangler),
                new UIPropertyMetadata(
                    new PropertyChangedCallback(ParametersChanged)));

            ResourceValueProperty = DependencyProperty.Register(
                "ResourceValue",
                typeof(System.Object),
                typeof(ResourceMangler),
                new UIPropertyMetadata(
                    new PropertyChangedCallback(ParametersChanged)));

            UIElement.FocusableProperty.OverrideMetadata(
                typeof(ResourceMangler),
                new FrameworkPropertyMetadata(false));
        }

        public object ResourceKey
        {
            get { return GetValue(ResourceKeyProperty); }
            set { SetValue(ResourceKeyProperty, value); }
        }

        public object ResourceValue
        {
            get { return GetValue(ResourceValueProperty); }
            set { SetValue(ResourceValueProperty, value); }
        }

        private static void ParametersChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((ResourceMangler)d).UpdateDictionary();
        }

        private void UpdateDictionary()
        {
            // Clearing first means a changed key never leaves the old entry behind, but it also
            // drops any other entries in Resources. While only one of the two is set (for example,
            // the key is set in XAML before the value), the dictionary stays empty until the other
            // one arrives.
            Resources.Clear();

            if (ResourceKey != null && ResourceValue != null)
            {
                Resources[ResourceKey] = ResourceValue;
            }
        }
    }
}
