/*
 * Slider with an extra bindable integer, SpecificValue, registered as a dependency property with
 * default 0; nothing in this class ties it to Value.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelleVan
{
    public class ExtendedSlider:Slider
    {
        public static readonly DependencyProperty SpecificValueProperty = DependencyProperty.Register(
            "SpecificValue",
            typeof(int),
            typeof(ExtendedSlider),
            new PropertyMetadata(0)
        );

        public int SpecificValue
        {
            get
            {
                // The cast holds because the registration fixes the property type to int.
                return (int)GetValue(SpecificValueProperty);
            }
            set
            {
                SetValue(SpecificValueProperty, value);
            }
        }
    }
}
