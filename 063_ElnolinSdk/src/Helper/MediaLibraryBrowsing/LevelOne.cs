namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// The first level below <see cref="LevelZero"/>. The values are the ones the numeric calls
    /// pass for the same steps: 2 for the browsing area, 5 for a metadata change.
    /// </summary>
    public enum LevelOne
    {
        None = 0,
        ObjectProperty = 2,
        ActionTaken = 5,
        // The callers' names below, with numbers after the last (their original values are unknown).
        PlaybackWindow = 6
    }
}
