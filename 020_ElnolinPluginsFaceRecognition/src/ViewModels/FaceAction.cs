namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// What the user did with a face in a view.
    /// </summary>
    public enum FaceAction
    {
        Confirmed,
        Ignored,
        Removed,
        Canceled
    }
}
