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
        Disc = 6
    }
}
