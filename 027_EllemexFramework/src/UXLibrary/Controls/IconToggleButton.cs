/*
 * A ToggleButton that adds five plain dependency properties: an image each for the normal,
 * hovered, disabled and checked looks, plus a corner radius. The class registers no callbacks and
 * never reads these values itself, so they take effect only where a style or template binds to
 * them.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Controls
{
    public class IconToggleButton : ToggleButton
    {
        /// <summary>
        /// The image properties read as null until set.
        /// </summary>
        public static readonly DependencyProperty ButtonIconProperty =
            DependencyProperty.Register("ButtonIcon", typeof(ImageSource), typeof(IconToggleButton));

        public static readonly DependencyProperty ButtonHoverIconProperty =
            DependencyProperty.Register("ButtonHoverIcon", typeof(ImageSource), typeof(IconToggleButton));

        public static readonly DependencyProperty ButtonDisabledIconProperty =
            DependencyProperty.Register("ButtonDisabledIcon", typeof(ImageSource), typeof(IconToggleButton));

        public static readonly DependencyProperty ButtonCheckedIconProperty =
            DependencyProperty.Register("ButtonCheckedIcon", typeof(ImageSource), typeof(IconToggleButton));

        /// <summary>
        /// Defaults to zero on every corner. It is this class's own property rather than one
        /// inherited from Control, so a template has to bind to it explicitly.
        /// </summary>
        public static readonly DependencyProperty ButtonCornerRadiusProperty =
            DependencyProperty.Register("ButtonCornerRadius", typeof(CornerRadius), typeof(IconToggleButton));


        /// <summary>
        /// Each wrapper only forwards to GetValue and SetValue, so bindings and styles that set the
        /// property directly bypass it.
        /// </summary>
        public ImageSource ButtonIcon
        {
            get { return (ImageSource)GetValue(ButtonIconProperty); }
            set { SetValue(ButtonIconProperty, value); }
        }

        public ImageSource ButtonHoverIcon
        {
            get { return (ImageSource)GetValue(ButtonHoverIconProperty); }
            set { SetValue(ButtonHoverIconProperty, value); }
        }

        public ImageSource ButtonDisabledIcon
        {
            get { return (ImageSource)GetValue(ButtonDisabledIconProperty); }
            set { SetValue(ButtonDisabledIconProperty, value); }
        }

        public ImageSource ButtonCheckedIcon
        {
            get { return (ImageSource)GetValue(ButtonCheckedIconProperty); }
            set { SetValue(ButtonCheckedIconProperty, value); }
        }

        public CornerRadius ButtonCornerRadius
        {
            get { return (CornerRadius)GetValue(ButtonCornerRadiusProperty); }
            set { SetValue(ButtonCornerRadiusProperty, value); }
        }
    }
}
