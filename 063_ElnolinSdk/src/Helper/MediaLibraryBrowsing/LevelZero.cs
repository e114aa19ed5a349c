namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// The area that a browsing step of the guide belongs to (passed as the first guide level).
    /// The value is the one the numeric calls pass for media library browsing
    /// (<see cref="Elnolin.Sdk.Helper.LevelOne.MediaLibraryBrowsing"/>).
    /// </summary>
    public enum LevelZero
    {
        None = 0,
        Mediabrowsing = 2
    }
}
