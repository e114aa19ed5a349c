/*
 * Serializable plain record of a zoom item: start and end times as long values, zoom-in and
 * zoom-out times, zoom level, current and original mouse points, and the end zoom-out scale and
 * point.
 */
using System;
using System.Windows;

namespace DorleRex.Timeline.ViewModels
{
    [Serializable]
    public class SerializableZoomItem
    {
        public long StartTime { get; set; }

        public long EndTime { get; set; }

        public long StartZoomInTime { get; set; }

        public long EndZoomOutTime { get; set; }

        public int ZoomLevel { get; set; }

        public System.Windows.Point MousePosition { get; set; }

        public System.Windows.Point OriginalMousePosition { get; set; }

        public bool IsManualZoom { get; set; }

        public double EndZoomOutScale { get; set; }

        public System.Windows.Point EndZoomOutpoint { get; set; }
    }
}
