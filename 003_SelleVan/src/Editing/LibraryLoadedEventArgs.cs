using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The asset categories finished loading.
    /// </summary>
    public class LibraryLoadedEventArgs : EventArgs
    {
    }
}
