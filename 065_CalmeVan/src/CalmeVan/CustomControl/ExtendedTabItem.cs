/*
 * Defines a tab item that carries two image properties, Icon and IconSelected, both null by
 * default, for a template to show. The static constructor makes WPF look up a default style keyed
 * by this type rather than by TabItem.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalmeVan.CustomControl
{
    public class ExtendedTabItem : TabItem
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(ImageSource), typeof(ExtendedTabItem), new PropertyMetadata(null));

        public static readonly DependencyProperty IconSelectedProperty =
            DependencyProperty.Register("IconSelected", typeof(ImageSource), typeof(ExtendedTabItem), new PropertyMetadata(null));

        static ExtendedTabItem()
        {
            // Without this override the control would use the TabItem style and its template would
            // never refer to the icon properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedTabItem), new FrameworkPropertyMetadata(typeof(ExtendedTabItem)));
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public ImageSource IconSelected
        {
            get { return (ImageSource)GetValue(IconSelectedProperty); }
            set { SetValue(IconSelectedProperty, value); }
        }
    }
}
