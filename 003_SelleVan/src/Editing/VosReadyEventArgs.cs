using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The segmentation engine is ready.
    /// </summary>
    public class VosReadyEventArgs : EventArgs
    {
    }
}
