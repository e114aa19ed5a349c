/*
 * Defines a WPF attached property, Mode, of type PopupRenderMode, which can be set on any
 * DependencyObject through GetMode and SetMode. The change callback takes no action, so setting
 * the property only stores the value.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Ellemex.Duplicate.Helper
{
    public static class PopupSoftwareModeHelper
    {
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.RegisterAttached("Mode",
                typeof(PopupRenderMode),
                typeof(PopupSoftwareModeHelper),
                new UIPropertyMetadata(ModeChanged));
        public static PopupRenderMode GetMode(DependencyObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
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

        /// <summary>
        /// For a Popup sender, finds the HwndSource hosting its Child and switches that window's
        /// composition target to software-only rendering. Any other sender, or a child not yet
        /// hosted in an HwndSource, is left unchanged.
        /// </summary>
        private static void popup_Opened(object sender, EventArgs e)
        {
            var popup = sender as Popup;
            if (popup != null)
            {
                var hwndsr = PresentationSource.FromVisual(popup.Child) as HwndSource;
                if (hwndsr != null)
                {
                    var hwndTarget = hwndsr.CompositionTarget;
                    hwndTarget.RenderMode = RenderMode.SoftwareOnly;
                }
            }
        }
    }
}
