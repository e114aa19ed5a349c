/*
 * Defines an attached, inheritable ImageSource property, so a default image set on one element
 * flows down to its descendants and is read back through the static accessors.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace CalmeVan.UIControl
{
    public class ImageButton
    {
        public static readonly DependencyProperty DefaultImageProperty =
               DependencyProperty.RegisterAttached(
              "DefaultImage", typeof(ImageSource), typeof(ImageButton),
              new FrameworkPropertyMetadata() { Inherits = true });

        /// <summary>
        /// Throws ArgumentNullException for a null element instead of reading the value.
        /// </summary>
        public static ImageSource GetDefaultImage(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            return (ImageSource)obj.GetValue(DefaultImageProperty) ;
        }

        /// <summary>
        /// Null elements are rejected in the same way as in the getter.
        /// </summary>
        public static void SetDefaultImage(DependencyObject obj, ImageSource value)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            obj.SetValue(DefaultImageProperty, value);
        }     
    }
}
