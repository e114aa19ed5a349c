namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Which faces of a person a view shows: all, the confirmed or the suggested ones.
    /// </summary>
    public enum FaceItemFilterMode
    {
        All,
        Confirmed,
        Suggested
    }
}
