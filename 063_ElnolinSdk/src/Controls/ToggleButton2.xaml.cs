/*
 * A ToggleButton with five added dependency properties: four image slots for the normal, hover,
 * disabled and checked looks, plus a corner radius. None of them has a default value, a change
 * callback or layout flags. The class never reads them itself, so their effect depends entirely on
 * whatever style or template binds to them.
 */
using Ellemex.Library.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Elnolin.Sdk.Controls
{
    public class ToggleButton2 : ToggleButton
    {
        /// <summary>
        /// Registered without metadata, so each icon reads as null until it is set, and setting one
        /// triggers nothing in this class.
        /// </summary>
        public static readonly DependencyProperty ButtonIconProperty = DependencyProperty.Register("ButtonIcon", typeof(ImageSource), typeof(ToggleButton2));
        public static readonly DependencyProperty ButtonHoverIconProperty = DependencyProperty.Register("ButtonHoverIcon", typeof(ImageSource), typeof(ToggleButton2));
        public static readonly DependencyProperty ButtonDisabledIconProperty = DependencyProperty.Register("ButtonDisabledIcon", typeof(ImageSource), typeof(ToggleButton2));
        public static readonly DependencyProperty ButtonCheckedIconProperty = DependencyProperty.Register("ButtonCheckedIcon", typeof(ImageSource), typeof(ToggleButton2));
        /// <summary>
        /// CornerRadius is a struct, so an unset value reads as a zero radius on every corner
        /// rather than null.
        /// </summary>
        public static readonly DependencyProperty ButtonCornerRadiusProperty = DependencyProperty.Register("ButtonCornerRadius", typeof(CornerRadius), typeof(ToggleButton2));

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
