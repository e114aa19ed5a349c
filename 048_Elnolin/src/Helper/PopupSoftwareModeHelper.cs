/*
 * Declares an attached property named Mode, of type PopupRenderMode, that XAML or code can set on
 * any DependencyObject through the static GetMode and SetMode accessors, both of which reject a
 * null target.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;

namespace Elnolin.Helper
{
    public static class PopupSoftwareModeHelper
    {
        /// <summary>
        /// The metadata gives no explicit default value and routes every change of the value to
        /// ModeChanged.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.RegisterAttached("Mode", typeof(PopupRenderMode), typeof(PopupSoftwareModeHelper),
                new UIPropertyMetadata(ModeChanged));

        public static PopupRenderMode GetMode(DependencyObject obj)
        {
            // Checking first means a null target raises ArgumentNullException rather than failing
            // inside GetValue.
            if (obj == null) throw new ArgumentNullException("obj");

            // The cast holds because the property was registered with type PopupRenderMode.
            return (PopupRenderMode)obj.GetValue(ModeProperty);
        }

        public static void SetMode(DependencyObject obj, PopupRenderMode value)
        {
            if (obj == null) throw new ArgumentNullException("obj");

            obj.SetValue(ModeProperty, value);
        }

        private static void ModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void popup_Opened(object sender, EventArgs e)
        {
            var popup = sender as Popup;
            if (popup != null)
            {
                var hwndSrc = PresentationSource.FromVisual((Visual)popup.Child) as HwndSource;
                hwndSrc.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
        }
    }
}
