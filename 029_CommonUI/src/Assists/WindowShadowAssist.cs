/*
 * Turns a window's shadow and rounded corners on or off through an attached IsEnabled flag on a
 * Window. If the window already has a native handle, the change is applied at once; otherwise it
 * waits for SourceInitialized. Applying it sets the WindowChrome glass frame and asks DWM for
 * round or unrounded corners.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;

namespace CommonUI.Assists
{
    public static class WindowShadowAssist
    {
        private const int DwmwaWindowCornerPreference = 33;
        private const int DwmwcpDoNotRound = 1;
        private const int DwmwcpRound = 2;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        /// <summary>
        /// A one-unit bottom glass frame is used when enabled; disabling sets every side to 0.
        /// </summary>
        private static readonly Thickness GlassFrame = new Thickness(0, 0, 0, 1);

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(WindowShadowAssist),
                new PropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Window window))
            {
                return;
            }

            // A nonzero handle means SourceInitialized has already passed and will not fire again,
            // so the change is applied directly.
            if (new WindowInteropHelper(window).Handle != IntPtr.Zero)
            {
                Apply(window, (bool)e.NewValue);
                return;
            }

            // Removing and then adding keeps one subscription however often the flag flips before
            // the handle exists; the handler reads the current value, so the last setting wins.
            window.SourceInitialized -= OnHostSourceInitialized;
            window.SourceInitialized += OnHostSourceInitialized;
        }

        private static void OnHostSourceInitialized(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.SourceInitialized -= OnHostSourceInitialized;
            Apply(window, GetIsEnabled(window));
        }

        private static void Apply(Window window, bool enabled)
        {
            var chrome = WindowChrome.GetWindowChrome(window);
            if (chrome != null)
            {
                // Windows with no WindowChrome attached skip this step and still get the corner
                // preference.
                chrome.GlassFrameThickness = enabled ? GlassFrame : new Thickness(0);
            }

            try
            {
                IntPtr hwnd = new WindowInteropHelper(window).Handle;
                if (hwnd != IntPtr.Zero)
                {
                    int pref = enabled ? DwmwcpRound : DwmwcpDoNotRound;
                    // The preference is passed as a 4-byte int; the returned status is ignored,
                    // and any exception from the call is caught and dropped, so the glass-frame
                    // change above stands either way.
                    DwmSetWindowAttribute(hwnd, DwmwaWindowCornerPreference, ref pref, 4);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
