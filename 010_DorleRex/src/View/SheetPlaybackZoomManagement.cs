using System.Windows;

namespace DorleRex.View
{
    /// <summary>
    /// Attaches the playback zoom manager of the shown sheet to a position slider.
    /// </summary>
    public static class SheetPlaybackZoomManagement
    {
        public static readonly DependencyProperty PlaybackZoomManagerProperty =
            DependencyProperty.RegisterAttached("PlaybackZoomManager", typeof(object), typeof(SheetPlaybackZoomManagement), new PropertyMetadata(null));

        public static object GetPlaybackZoomManager(DependencyObject element)
        {
            return element.GetValue(PlaybackZoomManagerProperty);
        }

        public static void SetPlaybackZoomManager(DependencyObject element, object value)
        {
            element.SetValue(PlaybackZoomManagerProperty, value);
        }
    }
}
