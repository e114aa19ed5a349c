namespace Elnolin.Sdk.Helper.MediaLibraryBrowsing
{
    /// <summary>
    /// The error value of a guide step (passed as the context error); 0 means no error.
    /// </summary>
    public enum LevelSix
    {
        Default = 0
    }
}
