/*
 * A RadioButton that carries five image sources, for the normal, hover, gray, pressed and checked
 * looks, as dependency properties that a style can bind to. The class itself picks no image and
 * reacts to no state change. The static constructor points the default style key at this type.
 */
namespace SelleVan.Common
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;

    public class ImageRadioButton : RadioButton
    {
        //set default style key 
        static ImageRadioButton()
        {
            // WPF looks up a style keyed by ImageRadioButton, not the plain RadioButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageRadioButton),
                new FrameworkPropertyMetadata(typeof(ImageRadioButton)));
        }

        /// <summary>
        /// These five registrations pass no metadata, so each property defaults to null and has no
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty SourceNormalProperty =
            DependencyProperty.Register("SourceNormal", typeof(ImageSource), typeof(ImageRadioButton));

        public static readonly DependencyProperty SourceHoverProperty =
            DependencyProperty.Register("SourceHover", typeof(ImageSource), typeof(ImageRadioButton));

        public static readonly DependencyProperty SourceGrayProperty =
            DependencyProperty.Register("SourceGray", typeof(ImageSource), typeof(ImageRadioButton));

        public static readonly DependencyProperty SourcePressedProperty =
            DependencyProperty.Register("SourcePressed", typeof(ImageSource), typeof(ImageRadioButton));

        public static readonly DependencyProperty SourceCheckedProperty =
            DependencyProperty.Register("SourceChecked", typeof(ImageSource), typeof(ImageRadioButton));

        public ImageSource SourceNormal
        {
            get
            {
                // The "as" cast returns null while the property is unset.
                return GetValue(SourceNormalProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceNormalProperty, value);
            }
        }

        public ImageSource SourceHover
        {
            get
            {
                // Like SourceNormal, this reads null while unset.
                return GetValue(SourceHoverProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceHoverProperty, value);
            }
        }

        public ImageSource SourceGray
        {
            get
            {
                // Null until set, like the other image properties.
                return GetValue(SourceGrayProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceGrayProperty, value);
            }
        }

        public ImageSource SourcePressed
        {
            get
            {
                // Null until set, like the other image properties.
                return GetValue(SourcePressedProperty) as ImageSource;
            }
            set
            {
                SetValue(SourcePressedProperty, value);
            }
        }

        public ImageSource SourceChecked
        {
            get
            {
                // Null until set, like the other image properties.
                return GetValue(SourceCheckedProperty) as ImageSource;
            }
            set
            {
                SetValue(SourceCheckedProperty, value);
            }
        }
    }
}
