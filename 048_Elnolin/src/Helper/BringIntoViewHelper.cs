/*
 * Defines an attached boolean property that, when it changes to true on a FrameworkElement, calls
 * the element's BringIntoView so its containers can scroll it into view. Setting the property in
 * markup or a binding is enough to trigger this; there are no other members.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Helper
{
    public static class BringIntoViewHelper
    {
        public static readonly DependencyProperty BringIntoViewProperty =
            DependencyProperty.RegisterAttached(
                "BringIntoView",
                typeof(bool),
                typeof(BringIntoViewHelper),
                new UIPropertyMetadata(false, BringIntoViewChanged)
            );

        public static bool GetBringIntoView(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return (bool)obj.GetValue(BringIntoViewProperty);
        }

        public static void SetBringIntoView(DependencyObject obj, bool value)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            obj.SetValue(BringIntoViewProperty, value);
        }

        private static void BringIntoViewChanged(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs args
        )
        {
            // The callback runs only when the value actually changes, so to scroll again the value
            // must first return to false and then become true.
            if ((bool)args.NewValue == true)
            {
                if (obj is FrameworkElement frameworkElement)
                    frameworkElement.BringIntoView();
            }
        }
    }
}
