using System;

namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// The project's video file was cleared.
    /// </summary>
    public class FileClearedEventArgs : EventArgs
    {
    }
}
