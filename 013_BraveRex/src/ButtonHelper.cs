/*
 * Declares two attached properties, LeftImage and IsShowImage, that XAML can set on any element,
 * with static Get/Set accessors that throw on a null target. IsShowImage defaults to false and is
 * registered with the Inherits option. Setting it on a container therefore passes the value down
 * to descendants that do not set it themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BraveRex
{
    public class ButtonHelper
    {
        // Using a DependencyProperty as the backing store for LeftImage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LeftImageProperty =
            DependencyProperty.RegisterAttached("LeftImage", typeof(ImageSource), typeof(ButtonHelper));

        // Using a DependencyProperty as the backing store for IsShowImage.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsShowImageProperty =
            DependencyProperty.RegisterAttached("IsShowImage", typeof(bool), typeof(ButtonHelper), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Returns null when no image was set, because LeftImage is registered without metadata and
        /// its default for a reference type is null.
        /// </summary>
        public static ImageSource GetLeftImage(DependencyObject obj)
        {
            if (obj == null)
            {
               throw new ArgumentNullException("obj");
            }
            return (ImageSource)obj.GetValue(ButtonHelper.LeftImageProperty);
        }

        public static void SetLeftImage(DependencyObject obj, ImageSource value)
        {
            if (obj == null)
            {
               throw new ArgumentNullException("obj");
            }
            obj.SetValue(ButtonHelper.LeftImageProperty, value);
        }

        public static bool GetIsShowImage(DependencyObject obj)
        {
            if (obj == null)
            {
               throw new ArgumentNullException("obj");
            }
            return (bool)obj.GetValue(ButtonHelper.IsShowImageProperty);
        }

        public static void SetIsShowImage(DependencyObject obj, bool value)
        {
            if (obj == null)
            {
               throw new ArgumentNullException("obj");
            }
            obj.SetValue(ButtonHelper.IsShowImageProperty, value);
        }


    }
}
