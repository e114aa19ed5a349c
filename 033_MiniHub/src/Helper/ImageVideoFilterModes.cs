using System;

namespace MiniHub.Helper
{
    /// <summary>
    /// Which items an image and video view lists.
    /// </summary>
    [Flags]
    public enum ImageVideoFilterModes
    {
        Photos = 1,
        Videos = 2,
        All = Photos | Videos,
    }
}
