using System;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The movie settings were (or stopped being) applied to the media library.
    /// </summary>
    public class MovieOptionApplyChangedEventArgs : EventArgs
    {
        public MovieOptionApplyChangedEventArgs(bool hasApplied)
        {
            HasApplied = hasApplied;
        }

        public bool HasApplied { get; private set; }
    }
}
