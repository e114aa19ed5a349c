using System;

namespace MiniHub
{
    /// <summary>
    /// The kinds of media the media browser (MiniHub) offers for picking.
    /// </summary>
    [Flags]
    public enum MediaCategories
    {
        None = 0,
        Picture = 1,
        Video = 2,
        Music = 4
    }
}
