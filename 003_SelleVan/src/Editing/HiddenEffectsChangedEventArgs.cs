using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The hidden effects a tracker laid over the video changed.
    /// </summary>
    public class HiddenEffectsChangedEventArgs : EventArgs
    {
    }
}
