using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The imported file is ready on the timeline.
    /// </summary>
    public class FileReadyEventArgs : EventArgs
    {
    }
}
