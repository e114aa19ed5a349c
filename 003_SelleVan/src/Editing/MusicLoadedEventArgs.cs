using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// The sample music finished loading.
    /// </summary>
    public class MusicLoadedEventArgs : EventArgs
    {
    }
}
