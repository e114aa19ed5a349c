using System;

namespace SelleVan.Preview.Interface
{
    /// <summary>
    /// A phase of a seek with the preview slider.
    /// </summary>
    public class PreviewSliderSeekEventArgs : EventArgs
    {
        public PreviewSliderSeekEventArgs(PreviewSliderSeekAction action)
        {
            Action = action;
        }

        public PreviewSliderSeekAction Action { get; private set; }
    }
}
