namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Top-level area for tracked actions; 0 means no area is set.
    /// </summary>
    public enum LevelOne
    {
        None = 0,
        General = 1,
        MediaLibraryBrowsing = 2,
        Editing = 3,
        Burning = 4,
        Devices = 5,
        Disc = 6,
        // The callers' names below, with numbers after the last (their original values are unknown).
        TraditionalBrowsing = 7,
        Movie = 8
    }
}
