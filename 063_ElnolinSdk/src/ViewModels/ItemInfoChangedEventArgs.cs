using System;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Which field of the item information changed (e.g. "Faces", "Tags"), and whether it was
    /// deleted.
    /// </summary>
    public class ItemInfoChangedEventArgs : EventArgs
    {
        public string MediaInfoField { get; set; }

        public bool Deleted { get; set; }
    }
}
