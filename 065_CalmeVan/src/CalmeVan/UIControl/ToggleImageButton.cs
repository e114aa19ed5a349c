/*
 * A radio button that carries four state images and a corner radius as dependency properties, plus
 * a one-way converter that turns a comma-separated string into a CornerRadius.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalmeVan.UIControl {
    public class ToggleImageButton : RadioButton {
        public ImageSource ImageNormal {
            get {
                return (ImageSource)GetValue(NormalProperty);
            }
            set {
                SetValue(NormalProperty, value);
            }
        }

        public ImageSource ImageHover {
            get {
                return (ImageSource)GetValue(HoverProperty);
            }
            set {
                SetValue(HoverProperty, value);
            }
        }

        public ImageSource ImageChecked {
            get {
                return (ImageSource)GetValue(CheckedProperty);
            }
            set {
                SetValue(CheckedProperty, value);
            }
        }

        public ImageSource ImagePressed {
            get {
                return (ImageSource)GetValue(PressedProperty);
            }
            set {
                SetValue(PressedProperty, value);
            }
        }

        public CornerRadius BorderRadius {
            get {
                return (CornerRadius)GetValue(BorderRadiusProperty);
            }
            set {
                SetValue(BorderRadiusProperty, value);
            }
        }

        /// <summary>
        /// The property fields are private, but registration under the public wrapper names still
        /// lets XAML set and bind ImageNormal and the others. None has metadata, so each image
        /// defaults to null and BorderRadius to a zero CornerRadius.
        /// </summary>
        private static readonly DependencyProperty NormalProperty
            = DependencyProperty.Register("ImageNormal",
                typeof(ImageSource),
                typeof(ToggleImageButton));

        private static readonly DependencyProperty HoverProperty
            = DependencyProperty.Register("ImageHover",
                typeof(ImageSource),
                typeof(ToggleImageButton));

        private static readonly DependencyProperty PressedProperty
            = DependencyProperty.Register("ImagePressed",
                typeof(ImageSource),
                typeof(ToggleImageButton));

        private static readonly DependencyProperty CheckedProperty
            = DependencyProperty.Register("ImageChecked",
                typeof(ImageSource),
                typeof(ToggleImageButton));

        private static readonly DependencyProperty BorderRadiusProperty
            = DependencyProperty.Register("BorderRadius",
                typeof(CornerRadius),
                typeof(ToggleImageButton));
    }

    public class StringToRadiusConvert : System.Windows.Data.IValueConverter {
        /// <summary>
        /// One number gives a uniform radius, and four give top-left, top-right, bottom-right and
        /// bottom-left in that order. So "4" rounds every corner by 4, and "4,0,0,4" rounds only
        /// the left ones. double.Parse uses the current culture, not the culture argument, and
        /// throws on a non-numeric part.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string str = value.ToString();
            var vals = str.Split(',');
            if (vals.Length == 1) {
                return new CornerRadius(double.Parse(str));
            } else if (vals.Length == 4) {
                return new CornerRadius(double.Parse(vals[0]),
                    double.Parse(vals[1]),
                    double.Parse(vals[2]),
                    double.Parse(vals[3]));
            }
            return vals;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Only string-to-radius conversion is supported, so bindings that use this converter
            // must be one-way.
            throw new NotSupportedException();
        }
    }
}
