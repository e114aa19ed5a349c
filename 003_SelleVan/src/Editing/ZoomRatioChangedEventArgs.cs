using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// A clip's zoom (speed) ratio changed; the new duration is known only after the change.
    /// </summary>
    public class ZoomRatioChangedEventArgs : EventArgs
    {
        public ZoomRatioChangedType Type { get; set; }

        public double OldZoomRatio { get; set; }

        public double NewZoomRatio { get; set; }

        public long? OldDuration { get; set; }

        public long? NewDuration { get; set; }
    }
}
